// Stand-in for NGUI 2.x Localization (project-modified: LoadFromServer): key -> text of the current language.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class Localization
{
	static Localization mInstance;

	public static Localization instance
	{
		get
		{
			if (mInstance == null) mInstance = new Localization();
			return mInstance;
		}
	}

	string mLanguage;
	// Texts of the current language: the Resources file named after it, then what the server sent.
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	// Texts from the server: one table per language name, and its top-level string fields.
	Dictionary<string, Dictionary<string, string>> mServer = new Dictionary<string, Dictionary<string, string>>();
	Dictionary<string, string> mServerTop = new Dictionary<string, string>();

	// Bumped on each change, so that UILocalize labels refresh.
	internal int version = 0;

	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;
			mLanguage = value;
			Rebuild();
		}
	}

	// The text of key in the current language; the key itself where there is none.
	public string Get(string key)
	{
		string val;
		if (key != null && mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}

	// Loads the server's reply (any object whose ToString() prints it as JSON): one object of key -> text per
	// language name, or plain string fields at the top.
	public void LoadFromServer(object data)
	{
		if (data == null) return;
		mServer.Clear();
		mServerTop.Clear();
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(data.ToString()))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object) return;
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					if (p.Value.ValueKind == JsonValueKind.String)
					{
						mServerTop[p.Name] = Unescape(p.Value.GetString());
					}
					else if (p.Value.ValueKind == JsonValueKind.Object)
					{
						Dictionary<string, string> table = new Dictionary<string, string>();
						foreach (JsonProperty e in p.Value.EnumerateObject())
							table[e.Name] = e.Value.ValueKind == JsonValueKind.String ? Unescape(e.Value.GetString()) : e.Value.GetRawText();
						mServer[p.Name] = table;
					}
				}
			}
		}
		catch (JsonException ex)
		{
			Debug.LogError("Localization: bad server data: " + ex.Message);
		}
		Rebuild();
	}

	void Rebuild()
	{
		mDictionary.Clear();
		if (!string.IsNullOrEmpty(mLanguage))
		{
			TextAsset txt = Resources.Load(mLanguage) as TextAsset;
			if (txt != null) ReadDictionary(txt.text);
		}
		Dictionary<string, string> table;
		if (mLanguage == null || !mServer.TryGetValue(mLanguage, out table)) table = mServerTop;
		foreach (KeyValuePair<string, string> kv in table) mDictionary[kv.Key] = kv.Value;
		version++;
		UILocalize.LocalizeAll(this);
	}

	// NGUI's language file: "key = value" lines, "//" comments, "\n" for a line break.
	void ReadDictionary(string text)
	{
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			mDictionary[line.Substring(0, eq).Trim()] = Unescape(line.Substring(eq + 1).Trim());
		}
	}

	static string Unescape(string s) { return s.Replace("\\n", "\n"); }
}
