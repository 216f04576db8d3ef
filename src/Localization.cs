using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Languages the game has text for; the name is the PlayerPrefs "Language" value and the text
/// table's file name.
/// </summary>
public enum ApplyLocalization {
	Korean,
	English,
}

/// <summary>
/// Texts by key from Resources/Localization/&lt;Language&gt;.xml:
/// &lt;Localization&gt;&lt;text key="UI_MENU_OK"&gt;OK&lt;/text&gt;...&lt;/Localization&gt;.
/// A key missing from the current language's table is taken from English, else the key itself.
/// </summary>
public static class Localization {
	static	string							_language;
	static	Dictionary<string, string>		_table;
	static	Dictionary<string, string>		_english;

	public static string Get(LocalizationTag tag) {
		return Get(tag.ToString());
	}

	public static string Get(string key) {
		string language	= CartonUnityHelper.LanguageSetting();
		if (_table == null || _language != language) {
			_language	= language;
			_table		= load(language);
		}

		string value;
		if (_table.TryGetValue(key, out value)) {
			return value;
		}
		if (_english == null) {
			_english	= load(ApplyLocalization.English.ToString());
		}
		if (_english.TryGetValue(key, out value)) {
			return value;
		}
		return key;
	}

	static Dictionary<string, string> load(string language) {
		Dictionary<string, string> table	= new Dictionary<string, string>();
		TextAsset asset	= Resources.Load("Localization/" + language) as TextAsset;
		if (asset == null) {
			return table;
		}

		XmlDocument doc	= new XmlDocument();
		doc.LoadXml(asset.text);
		foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
			XmlElement text	= node as XmlElement;
			if (text != null) {
				table[text.GetAttribute("key")]	= text.InnerText;
			}
		}
		return table;
	}
}
