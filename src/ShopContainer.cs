using System;
using System.Collections.Generic;
using System.Xml;

public enum ShopCategory
{
	etc = 0,
	equipment,
	cash,
}

/// <summary>
/// One shop row. index is the shop index (in-app products use the InAppProductId value); the price
/// is price_value of price_type, the goods are item_count of item_type/item_index/item_grade.
/// limit_purchase above 0 marks a limited purchase.
/// </summary>
public class ShopElement
{
	public int index;
	public ShopCategory category;
	public PriceType price_type;
	public int price_value;
	public ItemType item_type;
	public int item_index;
	public int item_grade;
	public int item_count;
	public int limit_purchase;
}

/// <summary>
/// Shop table from AssetDatas/ShopContainer, loaded on first use of Instance.
/// </summary>
public class ShopContainer
{
	private static ShopContainer instance;
	public static ShopContainer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ShopContainer();
			}
			return instance;
		}
	}

	private Dictionary<int, ShopElement> _table = new Dictionary<int, ShopElement>();

	private ShopContainer()
	{
		foreach (XmlElement row in AssetDataXml.Rows("ShopContainer"))
		{
			ShopElement e = new ShopElement();
			e.index = row.Int("index");
			e.category = row.Enum<ShopCategory>("category");
			e.price_type = row.Enum<PriceType>("price_type");
			e.price_value = row.Int("price_value");
			e.item_type = row.Enum<ItemType>("item_type");
			e.item_index = row.Int("item_index");
			e.item_grade = row.Int("item_grade");
			e.item_count = row.Int("item_count");
			e.limit_purchase = row.Int("limit_purchase");
			_table[e.index] = e;
		}
	}

	/// <summary>Null for an unknown index.</summary>
	public ShopElement GetElement(int index)
	{
		ShopElement e;
		_table.TryGetValue(index, out e);
		return e;
	}
}
