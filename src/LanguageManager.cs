using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads the texts of the selected language once the splash script has set GUISettingss. The names come
/// from GUISettingss.langsVersions ("Name,version" lines); the texts from Resources/Languages/Name, one
/// key=text line each. A language with no file loads English.
/// </summary>
[System.Serializable]
public class LanguageManager : MonoBehaviour
{
	static public string[] langNames;
	static public int loadedLang;
	static public bool allDone;

	static Dictionary<string, string> texts = new Dictionary<string, string>();

	IEnumerator Start()
	{
		allDone = false;
		while (string.IsNullOrEmpty(GUISettingss.langsVersions))
			yield return null;

		string[] lines = GUISettingss.langsVersions.Split('\n');
		langNames = new string[lines.Length];
		for (int i = 0; i < lines.Length; i++)
			langNames[i] = lines[i].Split(',')[0].Trim();

		int lang = GUISettingss.defaultLanguage;
		TextAsset file = Resources.Load("Languages/" + langNames[lang]) as TextAsset;
		if (file == null)
		{
			lang = System.Array.IndexOf(langNames, "English");
			file = Resources.Load("Languages/English") as TextAsset;
		}

		texts.Clear();
		foreach (string line in file.text.Split('\n'))
			if (line.Contains("="))
				texts[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1).TrimEnd('\r');
		loadedLang = lang;
		allDone = true;
	}

	static public string GetText(string key)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}
}
