// Stand-in for NGUI (the UI plug-in): Localization, the text table by language; not NGUI's own code.
// Written from the game's calls. The game's localization file is not here, so the table is empty and a key
// stands for its own text.
public static class Localization
{
	private static string mLanguage = "English";

	/// <summary>With no language loaded, only the current one.</summary>
	public static string[] knownLanguages
	{
		get { return new string[] { mLanguage }; }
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

	/// <summary>The key itself: the table has no texts.</summary>
	public static string Get(string key)
	{
		return key;
	}
}
