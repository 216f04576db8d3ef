using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>One item of the catalogue: its index and type.</summary>
public class ItemElement
{
	public int _index;
	public ItemType _type;
}

/// <summary>
/// Item catalogue from AssetDatas/ItemContainer, loaded on first use of Instance, keyed by item index.
/// </summary>
public class ItemContainer
{
	private static ItemContainer instance;
	public static ItemContainer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ItemContainer();
			}
			return instance;
		}
	}

	public Dictionary<int, ItemElement> itemTable = new Dictionary<int, ItemElement>();

	private ItemContainer()
	{
		foreach (XmlElement row in AssetDataXml.Rows("ItemContainer"))
		{
			ItemElement e = new ItemElement();
			e._index = row.Int("index");
			e._type = row.Enum<ItemType>("type");
			itemTable[e._index] = e;
		}
	}

	/// <summary>Indices of every item of the type, in table order.</summary>
	public List<int> GetItemIndexList(ItemType type)
	{
		List<int> list = new List<int>();
		foreach (ItemElement e in itemTable.Values)
		{
			if (e._type == type)
			{
				list.Add(e._index);
			}
		}
		return list;
	}
}
