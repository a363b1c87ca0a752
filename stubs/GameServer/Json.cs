// Stand-in for the game server's message helpers: reading request fields and shaping replies as the client's Prot classes read them.
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Json
	{
		// A number, a numeric string or a bool as a number; 0 otherwise.
		public static double Dbl(JsonNode n)
		{
			JsonValue v = n as JsonValue;
			if(v == null)
				return 0;
			long l;
			double d;
			string s;
			bool b;
			if(v.TryGetValue(out l))
				return l;
			if(v.TryGetValue(out d))
				return d;
			int i;
			if(v.TryGetValue(out i))
				return i;
			if(v.TryGetValue(out s) && double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return d;
			if(v.TryGetValue(out b))
				return b ? 1 : 0;
			return 0;
		}

		public static long Num(JsonNode n)
		{
			return (long)Dbl(n);
		}

		public static int Int(JsonNode o, string field)
		{
			return (int)Num(o == null ? null : o[field]);
		}

		public static long Long(JsonNode o, string field)
		{
			return Num(o == null ? null : o[field]);
		}

		public static string Str(JsonNode o, string field)
		{
			JsonValue v = (o == null ? null : o[field]) as JsonValue;
			if(v == null)
				return "";
			string s;
			return v.TryGetValue(out s) ? s : v.ToJsonString();
		}

		public static bool Has(JsonNode o, string field)
		{
			return o is JsonObject && ((JsonObject)o).ContainsKey(field);
		}

		// A new object with just the fields of spec ("name:type ...", type n = int, ln = long, d = double,
		// s = string, a = array): taken from src where it has them, else the type's zero.
		public static JsonObject Shape(JsonNode src, string spec)
		{
			JsonObject o = new JsonObject();
			foreach(string f in spec.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)) {
				int colon = f.IndexOf(':');
				string name = f.Substring(0, colon);
				switch(f.Substring(colon + 1)) {
				case "n": o[name] = Int(src, name); break;
				case "ln": o[name] = Long(src, name); break;
				case "d": o[name] = Dbl(src == null ? null : src[name]); break;
				case "s": o[name] = Str(src, name); break;
				default:
					JsonArray a = (src == null ? null : src[name]) as JsonArray;
					o[name] = a == null ? new JsonArray() : a.DeepClone();
					break;
				}
			}
			return o;
		}
	}
}
