using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>The reward of one attendance day.</summary>
public class AttendanceElement
{
	public int day;
	public ItemType item_type;
	public int item_index;
	public int item_grade;
	public int item_count;
}

/// <summary>
/// Attendance rewards from AssetDatas/AttendanceEventXml, one row per day in day order.
/// </summary>
public static class AttendanceEventXml
{
	private static List<AttendanceElement> _list;

	/// <summary>Loads the table if it is not loaded yet.</summary>
	public static void Check()
	{
		if (_list != null)
		{
			return;
		}

		_list = new List<AttendanceElement>();
		foreach (XmlElement row in AssetDataXml.Rows("AttendanceEventXml"))
		{
			AttendanceElement e = new AttendanceElement();
			e.day = row.Int("day");
			e.item_type = row.Enum<ItemType>("item_type");
			e.item_index = row.Int("item_index");
			e.item_grade = row.Int("item_grade");
			e.item_count = row.Int("item_count");
			_list.Add(e);
		}
		_list.Sort((a, b) => a.day.CompareTo(b.day));
	}

	public static List<AttendanceElement> GetList()
	{
		Check();
		return _list;
	}
}
