using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads a data table shipped as Resources/AssetDatas/&lt;name&gt;.xml: each child of the root is one row,
/// its values are attributes. A missing file gives no rows; a missing attribute reads as 0 or empty.
/// </summary>
public static class AssetDataXml
{
	public static List<XmlElement> Rows(string name)
	{
		TextAsset asset = Resources.Load("AssetDatas/" + name) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("AssetDatas/" + name + " not found");
			return new List<XmlElement>();
		}

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(asset.text);
		return Children(doc.DocumentElement);
	}

	public static List<XmlElement> Children(XmlElement row)
	{
		List<XmlElement> rows = new List<XmlElement>();
		foreach (XmlNode node in row.ChildNodes)
		{
			if (node is XmlElement)
			{
				rows.Add((XmlElement)node);
			}
		}
		return rows;
	}

	public static int Int(this XmlElement row, string name)
	{
		string s = row.GetAttribute(name);
		return s.Length == 0 ? 0 : int.Parse(s, CultureInfo.InvariantCulture);
	}

	public static float Float(this XmlElement row, string name)
	{
		string s = row.GetAttribute(name);
		return s.Length == 0 ? 0f : float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>An enum value written by name (or number); empty or unknown gives the enum's default.</summary>
	public static T Enum<T>(this XmlElement row, string name) where T : struct
	{
		T value;
		System.Enum.TryParse<T>(row.GetAttribute(name), out value);
		return value;
	}
}
