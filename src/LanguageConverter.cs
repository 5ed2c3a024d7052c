using System.Collections.Generic;

/// <summary>
/// Turns Unity's system language name, in lower case, into the language node of content.xml:
/// "german" gives "de". A name it does not know is handed back unchanged; Main falls back to "en"
/// when content.xml has no node for it.
/// </summary>
public class LanguageConverter
{
	static Dictionary<string, string> codes = new Dictionary<string, string> {
		{"english", "en"}, {"german", "de"}, {"french", "fr"}, {"spanish", "es"}, {"italian", "it"},
		{"dutch", "nl"}, {"danish", "da"}, {"swedish", "sv"}, {"norwegian", "no"}, {"finnish", "fi"},
		{"portuguese", "pt"}, {"russian", "ru"}, {"polish", "pl"}, {"turkish", "tr"}, {"japanese", "ja"},
		{"chinese", "zh"}, {"korean", "ko"}
	};

	public static string convertLan(string language){
		string code;
		if (codes.TryGetValue(language, out code))
			return code;
		return language;
	}
}
