// Stand-in for NGUI's Localization: texts read from Resources/Localization.csv beside the build.
using System;
using System.Collections.Generic;
using System.IO;

public static class Localization
{
	static Dictionary<string, string> texts;

	public static string Get(string key)
	{
		if (texts == null)
		{
			texts = new Dictionary<string, string>();
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/Localization.csv"));
			for (int i = 1; i < lines.Length; i++)
			{
				int comma = lines[i].IndexOf(',');
				// The text is everything after the first comma, while NGUI has one column per
				// language.
				texts[lines[i].Substring(0, comma)] = lines[i].Substring(comma + 1);
			}
		}
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}
}
