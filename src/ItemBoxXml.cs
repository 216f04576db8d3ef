using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>One content of an item box.</summary>
public class ItemBoxItemElement
{
	public ItemType type;
	public int item_index;
	public int grade;
	public int count;
}

/// <summary>
/// Item boxes from AssetDatas/ItemBoxXml (one row per content, box_index names its box), loaded on
/// first use. A box gives all its contents.
/// </summary>
public static class ItemBoxXml
{
	private static Dictionary<int, List<ItemBoxItemElement>> _table;

	/// <summary>Empty for an unknown box index.</summary>
	public static List<ItemBoxItemElement> GetItemBoxItems(int index)
	{
		if (_table == null)
		{
			_table = new Dictionary<int, List<ItemBoxItemElement>>();
			foreach (XmlElement row in AssetDataXml.Rows("ItemBoxXml"))
			{
				ItemBoxItemElement e = new ItemBoxItemElement();
				e.type = row.Enum<ItemType>("type");
				e.item_index = row.Int("item_index");
				e.grade = row.Int("grade");
				e.count = row.Int("count");

				List<ItemBoxItemElement> items;
				if (!_table.TryGetValue(row.Int("box_index"), out items))
				{
					items = new List<ItemBoxItemElement>();
					_table.Add(row.Int("box_index"), items);
				}
				items.Add(e);
			}
		}

		List<ItemBoxItemElement> list;
		return _table.TryGetValue(index, out list) ? list : new List<ItemBoxItemElement>();
	}
}
