/*
 * The first Get loads the English key=value lines once into a dictionary and answers every later
 * lookup from it; a key with no line comes back unchanged as its own text. Numbers are always
 * formatted for en-US.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace RR_SnowboardGame
{
	/// <summary>The strings of the current language, from the key=value lines of Resources/Language.</summary>
	public static class Language
	{
		static Dictionary<string, string> strings;

		public static string Get(string key)
		{
			if (strings == null)
			{
				strings = new Dictionary<string, string>();
				foreach (string line in Resources.Load<TextAsset>("Language/English").text.Split('\n'))
				{
					int at = line.IndexOf('=');
					// at > 0 skips lines with no '=' and lines starting with '=', whose key would
					// be empty; a repeated key keeps its last value.
					if (at > 0)
					{
						strings[line.Substring(0, at).Trim()] = line.Substring(at + 1).TrimEnd('\r');
					}
				}
			}
			return strings.TryGetValue(key, out string value) ? value : key;
		}

		public static CultureInfo GetCultureForCurrentLanguage()
		{
			return CultureInfo.GetCultureInfo("en-US");
		}
	}
}
