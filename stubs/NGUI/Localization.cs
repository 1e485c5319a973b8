// Stand-in for NGUI (the UI plug-in): Localization, the text table by language; not NGUI's own code.
// Written from the game's calls. The game's localization file is not here, so the table starts empty and a key
// stands for its own text; Set loads one language's texts.
using System.Collections.Generic;

public static class Localization
{
	private static readonly Dictionary<string, Dictionary<string, string>> mLanguages = new Dictionary<string, Dictionary<string, string>>();
	private static readonly List<string> mOrder = new List<string>();
	private static string mLanguage = "English";

	/// <summary>The loaded languages in load order; with none loaded, only the current one.</summary>
	public static string[] knownLanguages
	{
		get { return mOrder.Count > 0 ? mOrder.ToArray() : new string[] { mLanguage }; }
	}

	public static string language
	{
		get { return mLanguage; }
		set
		{
			if (!string.IsNullOrEmpty(value))
			{
				mLanguage = value;
			}
		}
	}

	/// <summary>Loads (or replaces) the texts of one language.</summary>
	public static void Set(string languageName, Dictionary<string, string> dictionary)
	{
		if (!mLanguages.ContainsKey(languageName))
		{
			mOrder.Add(languageName);
		}
		mLanguages[languageName] = new Dictionary<string, string>(dictionary);
	}

	/// <summary>The key's text in the current language, or the key itself when there is none.</summary>
	public static string Get(string key)
	{
		string text;
		if (key != null && mLanguages.TryGetValue(mLanguage, out Dictionary<string, string> texts) && texts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}
}
