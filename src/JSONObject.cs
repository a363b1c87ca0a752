/*
 * Builds, parses and prints JSON trees with a single node class. An object node keeps names and
 * values in two parallel lists at the same index, and an array uses only the value list. Parsing
 * is recursive descent over the text with a shared position: any failure returns false, and the
 * caller resets the node. SetNumber fills the int, long and double views of a number together, and
 * Print writes compact JSON with no whitespace.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

// The project's variant of the Unity-wiki JSONObject: int n, long ln and double d for numbers, a LONG type
// for numbers beyond int, and GetField(name, type) answering an empty node of that type where the field is absent.
public class JSONObject
{
	/// <summary>
	/// LONG marks integers outside the int range; NUMBER holds int-range integers and every value
	/// parsed or added as a double.
	/// </summary>
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, LONG }

	public Type type = Type.NULL;
	public int n;
	public long ln;
	public double d;
	public string str;
	public bool b;
	/// <summary>
	/// For an object, list[i] is the value named keys[i]; duplicate names are kept, and GetField
	/// finds the first one.
	/// </summary>
	public List<JSONObject> list;
	public List<string> keys;

	public JSONObject()
	{
	}

	public JSONObject(Type t)
	{
		type = t;
		if(t == Type.OBJECT || t == Type.ARRAY) {
			list = new List<JSONObject>();
			if(t == Type.OBJECT)
				keys = new List<string>();
		}
	}

	// Parses the text as JSON; text that is no JSON at all becomes a string node (AppPurchase passes product ids).
	public JSONObject(string json)
	{
		// E.g. "abc" or "" becomes a STRING node holding that text; a null argument gives a STRING
		// node with null str, which prints as "".
		if(!Parse(json)) {
			Reset();
			type = Type.STRING;
			str = json;
		}
	}

	public void ParseJson(string json)
	{
		// Unlike the constructor, a failed parse leaves a NULL node here, not the text.
		if(!Parse(json)) {
			Debug.LogWarning("JSONObject: improper JSON: " + json);
			Reset();
		}
	}

	public JSONObject GetField(string name)
	{
		if(type != Type.OBJECT || keys == null)
			return null;
		int i = keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}

	// The field, read as the given type (NULL: any); where it is absent, an empty node of that type.
	public JSONObject GetField(string name, Type t)
	{
		JSONObject field = GetField(name);
		if(field == null) {
			JSONObject empty = new JSONObject(t);
			empty.type = t;
			empty.str = "";
			empty.list = new List<JSONObject>();
			empty.keys = new List<string>();
			return empty;
		}
		return field.GetValue(t);
	}

	// This node as the given type: a number written as a string reads as a number.
	public JSONObject GetValue(Type t)
	{
		// E.g. {"id":"42"} read as NUMBER gives a new node with n 42; "abc" does not parse, so the
		// STRING node itself is returned and its n is 0.
		if((t == Type.NUMBER || t == Type.LONG) && type == Type.STRING) {
			JSONObject num = new JSONObject();
			if(num.ParseNumber(str == null ? "" : str.Trim()))
				return num;
		}
		return this;
	}

	public void Add(JSONObject obj)
	{
		// Adding to a scalar or NULL node discards its value and makes it an array.
		if(type != Type.ARRAY && type != Type.OBJECT) {
			Reset();
			type = Type.ARRAY;
		}
		if(list == null)
			list = new List<JSONObject>();
		if(type == Type.OBJECT) {
			if(keys == null)
				keys = new List<string>();
			// Names the item after its index: with two keys already present, the new item is named
			// "2".
			keys.Add(keys.Count.ToString());
		}
		list.Add(obj);
	}

	public void AddField(string name, JSONObject obj)
	{
		if(type != Type.OBJECT) {
			Reset();
			type = Type.OBJECT;
		}
		if(list == null)
			list = new List<JSONObject>();
		if(keys == null)
			keys = new List<string>();
		keys.Add(name);
		list.Add(obj == null ? new JSONObject() : obj);
	}

	public void AddField(string name, string val)
	{
		JSONObject o = new JSONObject(Type.STRING);
		o.str = val;
		// A null string is stored as JSON null rather than as an empty string.
		if(val == null)
			o.type = Type.NULL;
		AddField(name, o);
	}

	public void AddField(string name, int val) { AddField(name, Number((long)val)); }
	public void AddField(string name, long val) { AddField(name, Number(val)); }
	/// <summary>
	/// The float is widened first, so 0.1f becomes a double slightly above 0.1 and prints with
	/// those extra digits.
	/// </summary>
	public void AddField(string name, float val) { AddField(name, Number((double)val)); }
	public void AddField(string name, double val) { AddField(name, Number(val)); }

	public void AddField(string name, bool val)
	{
		JSONObject o = new JSONObject(Type.BOOL);
		o.b = val;
		AddField(name, o);
	}

	public string print()
	{
		StringBuilder sb = new StringBuilder();
		Print(sb);
		return sb.ToString();
	}

	public override string ToString()
	{
		return print();
	}

	static JSONObject Number(long v)
	{
		JSONObject o = new JSONObject();
		o.SetNumber(v);
		return o;
	}

	static JSONObject Number(double v)
	{
		JSONObject o = new JSONObject();
		o.SetNumber(v);
		return o;
	}

	void SetNumber(long v)
	{
		ln = v;
		d = v;
		// Out of range, the cast keeps only the low 32 bits: 3000000000 gives n -1294967296 with
		// type LONG, so read ln there.
		n = (int)v;
		type = (v < int.MinValue || v > int.MaxValue) ? Type.LONG : Type.NUMBER;
	}

	void SetNumber(double v)
	{
		d = v;
		if(double.IsNaN(v) || double.IsInfinity(v)) {
			ln = 0;
			n = 0;
		} else {
			// Clamped instead of wrapped, and truncated toward zero: 1e20 gives int.MaxValue for
			// n, and -2.7 gives -2; the type stays NUMBER even beyond the int range.
			ln = v >= long.MaxValue ? long.MaxValue : (v <= long.MinValue ? long.MinValue : (long)v);
			n = v >= int.MaxValue ? int.MaxValue : (v <= int.MinValue ? int.MinValue : (int)v);
		}
		type = Type.NUMBER;
	}

	void Reset()
	{
		type = Type.NULL;
		n = 0;
		ln = 0;
		d = 0;
		str = null;
		b = false;
		list = null;
		keys = null;
	}

	bool Parse(string json)
	{
		Reset();
		if(json == null)
			return false;
		int pos = 0;
		try {
			if(!ParseValue(json, ref pos, this))
				return false;
			SkipSpace(json, ref pos);
			// Text left over after the value fails the whole parse, e.g. "1 2".
			return pos == json.Length;
		} catch(IndexOutOfRangeException) {
			return false;
		}
	}

	static void SkipSpace(string s, ref int pos)
	{
		while(pos < s.Length && char.IsWhiteSpace(s[pos]))
			pos++;
	}

	static bool ParseValue(string s, ref int pos, JSONObject into)
	{
		SkipSpace(s, ref pos);
		if(pos >= s.Length)
			return false;
		char c = s[pos];
		if(c == '{') {
			pos++;
			into.type = Type.OBJECT;
			into.list = new List<JSONObject>();
			into.keys = new List<string>();
			SkipSpace(s, ref pos);
			if(s[pos] == '}') {
				pos++;
				return true;
			}
			while(true) {
				SkipSpace(s, ref pos);
				if(s[pos] != '"')
					return false;
				string key = ParseString(s, ref pos);
				if(key == null)
					return false;
				SkipSpace(s, ref pos);
				if(s[pos] != ':')
					return false;
				pos++;
				JSONObject val = new JSONObject();
				if(!ParseValue(s, ref pos, val))
					return false;
				// The name and the value are appended together only after the value parses, which
				// keeps both lists the same length.
				into.keys.Add(key);
				into.list.Add(val);
				SkipSpace(s, ref pos);
				if(s[pos] == ',') {
					pos++;
				} else if(s[pos] == '}') {
					pos++;
					return true;
				} else {
					return false;
				}
			}
		}
		if(c == '[') {
			pos++;
			into.type = Type.ARRAY;
			into.list = new List<JSONObject>();
			SkipSpace(s, ref pos);
			if(s[pos] == ']') {
				pos++;
				return true;
			}
			while(true) {
				JSONObject val = new JSONObject();
				if(!ParseValue(s, ref pos, val))
					return false;
				into.list.Add(val);
				SkipSpace(s, ref pos);
				if(s[pos] == ',') {
					pos++;
				} else if(s[pos] == ']') {
					pos++;
					return true;
				} else {
					return false;
				}
			}
		}
		if(c == '"') {
			into.str = ParseString(s, ref pos);
			into.type = Type.STRING;
			return into.str != null;
		}
		// Word matches only a prefix, so "trueX" reads as true and then fails on the next
		// separator or trailing-text check.
		if(Word(s, ref pos, "true")) {
			into.type = Type.BOOL;
			into.b = true;
			return true;
		}
		if(Word(s, ref pos, "false")) {
			into.type = Type.BOOL;
			into.b = false;
			return true;
		}
		if(Word(s, ref pos, "null")) {
			into.type = Type.NULL;
			return true;
		}
		int start = pos;
		// Collects a run of number characters and leaves validation to ParseNumber, so "1-2" is
		// gathered and then rejected.
		while(pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
			pos++;
		return pos > start && into.ParseNumber(s.Substring(start, pos - start));
	}

	static bool Word(string s, ref int pos, string word)
	{
		if(string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
			return false;
		pos += word.Length;
		return true;
	}

	bool ParseNumber(string text)
	{
		long l;
		double v;
		// Integer text goes through long; fractions, exponents and integers too big for long go to
		// double, e.g. "1e3" becomes NUMBER 1000 and "99999999999999999999" becomes a double with
		// ln clamped.
		if(text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0
			&& long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) {
			SetNumber(l);
			return true;
		}
		if(double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) {
			SetNumber(v);
			return true;
		}
		return false;
	}

	// Reads a quoted string at pos (on the opening quote); null if it is malformed.
	static string ParseString(string s, ref int pos)
	{
		StringBuilder sb = new StringBuilder();
		pos++;
		while(pos < s.Length) {
			char c = s[pos++];
			if(c == '"')
				return sb.ToString();
			if(c != '\\') {
				sb.Append(c);
				continue;
			}
			if(pos >= s.Length)
				return null;
			char e = s[pos++];
			switch(e) {
			case '"': sb.Append('"'); break;
			case '\\': sb.Append('\\'); break;
			case '/': sb.Append('/'); break;
			case 'b': sb.Append('\b'); break;
			case 'f': sb.Append('\f'); break;
			case 'n': sb.Append('\n'); break;
			case 'r': sb.Append('\r'); break;
			case 't': sb.Append('\t'); break;
			case 'u':
				int code;
				// Exactly four hex digits are required; a surrogate pair arrives as two escapes,
				// appended one after the other.
				if(pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
					return null;
				sb.Append((char)code);
				pos += 4;
				break;
			default:
				return null;
			}
		}
		// The text ended before a closing quote.
		return null;
	}

	void Print(StringBuilder sb)
	{
		switch(type) {
		case Type.OBJECT:
			sb.Append('{');
			if(list != null) {
				for(int i = 0; i < list.Count; i++) {
					if(i > 0)
						sb.Append(',');
					// If keys is shorter than list, the item's index is printed as its name.
					PrintString(sb, keys != null && i < keys.Count ? keys[i] : i.ToString());
					sb.Append(':');
					PrintChild(sb, list[i]);
				}
			}
			sb.Append('}');
			break;
		case Type.ARRAY:
			sb.Append('[');
			if(list != null) {
				for(int i = 0; i < list.Count; i++) {
					if(i > 0)
						sb.Append(',');
					PrintChild(sb, list[i]);
				}
			}
			sb.Append(']');
			break;
		case Type.STRING:
			PrintString(sb, str == null ? "" : str);
			break;
		case Type.NUMBER:
			// Whole values print without a fraction (3.0 prints "3"), others use round-trip "R"
			// format, and NaN or Infinity print as null because JSON has no form for them.
			if(d == ln)
				sb.Append(ln.ToString(CultureInfo.InvariantCulture));
			else if(double.IsNaN(d) || double.IsInfinity(d))
				sb.Append("null");
			else
				sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
			break;
		case Type.LONG:
			sb.Append(ln.ToString(CultureInfo.InvariantCulture));
			break;
		case Type.BOOL:
			sb.Append(b ? "true" : "false");
			break;
		default:
			sb.Append("null");
			break;
		}
	}

	static void PrintChild(StringBuilder sb, JSONObject child)
	{
		if(child == null)
			sb.Append("null");
		else
			child.Print(sb);
	}

	static void PrintString(StringBuilder sb, string s)
	{
		sb.Append('"');
		foreach(char c in s) {
			switch(c) {
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			case '\b': sb.Append("\\b"); break;
			case '\f': sb.Append("\\f"); break;
			default:
				if(c < ' ')
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				else
					sb.Append(c);
				break;
			}
		}
		sb.Append('"');
	}
}
