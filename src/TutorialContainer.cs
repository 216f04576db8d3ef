using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>One tutorial page: its 1-based step, image, image x offset and text.</summary>
public class TutorialElement
{
	public int step;
	public int imageIndex;
	public float imageOffsetX;
	public LocalizationTag descLocalTag;
}

/// <summary>
/// Tutorial pages from AssetDatas/TutorialContainer, loaded on first use of Instance.
/// </summary>
public class TutorialContainer
{
	private static TutorialContainer instance;
	public static TutorialContainer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new TutorialContainer();
			}
			return instance;
		}
	}

	private List<TutorialElement> _list = new List<TutorialElement>();

	private TutorialContainer()
	{
		foreach (XmlElement row in AssetDataXml.Rows("TutorialContainer"))
		{
			TutorialElement e = new TutorialElement();
			e.step = row.Int("step");
			e.imageIndex = row.Int("image");
			e.imageOffsetX = row.Float("offset_x");
			e.descLocalTag = row.Enum<LocalizationTag>("desc");
			_list.Add(e);
		}
	}

	public List<TutorialElement> GetList()
	{
		return _list;
	}
}
