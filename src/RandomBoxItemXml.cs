using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>One possible content of a random box; prob is its chance out of 1000000.</summary>
public class RandomBoxItemInfoElement
{
	public ItemType type;
	public int item_index;
	public int grade;
	public int count;
	public int prob;
}

/// <summary>A random box: its index and the contents one of which it gives.</summary>
public class RandomBoxItemElement
{
	public int index;
	public List<RandomBoxItemInfoElement> items = new List<RandomBoxItemInfoElement>();
}

/// <summary>
/// Random boxes from AssetDatas/RandomBoxItemXml (a Box row per box with an Item row per content),
/// loaded on first use.
/// </summary>
public static class RandomBoxItemXml
{
	private static Dictionary<int, RandomBoxItemElement> _table;

	/// <summary>Null for an unknown box index.</summary>
	public static RandomBoxItemElement GetRandomBoxItem(int index)
	{
		if (_table == null)
		{
			_table = new Dictionary<int, RandomBoxItemElement>();
			foreach (XmlElement row in AssetDataXml.Rows("RandomBoxItemXml"))
			{
				RandomBoxItemElement box = new RandomBoxItemElement();
				box.index = row.Int("index");
				foreach (XmlElement itemRow in AssetDataXml.Children(row))
				{
					RandomBoxItemInfoElement item = new RandomBoxItemInfoElement();
					item.type = itemRow.Enum<ItemType>("type");
					item.item_index = itemRow.Int("item_index");
					item.grade = itemRow.Int("grade");
					item.count = itemRow.Int("count");
					item.prob = itemRow.Int("prob");
					box.items.Add(item);
				}
				_table[box.index] = box;
			}
		}

		RandomBoxItemElement e;
		_table.TryGetValue(index, out e);
		return e;
	}
}
