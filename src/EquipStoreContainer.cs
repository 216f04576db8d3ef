using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Per type and grade of equipment, from AssetDatas/EquipStoreContainer (loaded on first use of
/// Instance): the highest level-up level and the exp it gives when fed as a level-up material.
/// </summary>
public class EquipStoreContainer
{
	private static EquipStoreContainer instance;
	public static EquipStoreContainer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new EquipStoreContainer();
			}
			return instance;
		}
	}

	private Dictionary<string, int[]> _table = new Dictionary<string, int[]>();

	private EquipStoreContainer()
	{
		foreach (XmlElement row in AssetDataXml.Rows("EquipStoreContainer"))
		{
			_table[row.Enum<ItemType>("type") + "/" + row.Int("grade")] = new int[] { row.Int("levelup_max"), row.Int("feed_exp") };
		}
	}

	private int[] get(ItemType type, int grade)
	{
		int[] values;
		_table.TryGetValue(type + "/" + grade, out values);
		return values;
	}

	/// <summary>0 for a type and grade not in the table.</summary>
	public int getLevelupMax(ItemType type, int grade)
	{
		int[] values = get(type, grade);
		return values != null ? values[0] : 0;
	}

	/// <summary>0 for a type and grade not in the table.</summary>
	public int getFeedExp(ItemType type, int grade)
	{
		int[] values = get(type, grade);
		return values != null ? values[1] : 0;
	}
}
