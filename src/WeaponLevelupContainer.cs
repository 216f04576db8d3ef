using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Weapon level table from AssetDatas/WeaponLevelupContainer, loaded on first use of Instance. Each
/// row gives the total exp at which a level starts (level 1 starts at 0) and the gold paid per
/// material to level up from that level.
/// </summary>
public class WeaponLevelupContainer
{
	private static WeaponLevelupContainer instance;
	public static WeaponLevelupContainer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new WeaponLevelupContainer();
			}
			return instance;
		}
	}

	private List<int> _levelExp = new List<int>();
	private List<int> _price = new List<int>();

	private WeaponLevelupContainer()
	{
		foreach (XmlElement row in AssetDataXml.Rows("WeaponLevelupContainer"))
		{
			_levelExp.Add(row.Int("exp"));
			_price.Add(row.Int("price"));
		}
	}

	/// <summary>Total exp where the level starts; past the last level, the last level's start.</summary>
	public int GetExp(int level)
	{
		if (_levelExp.Count == 0 || level <= 1)
		{
			return 0;
		}
		return _levelExp[Math.Min(level, _levelExp.Count) - 1];
	}

	/// <summary>The highest level whose start is at or below exp; at least 1.</summary>
	public int GetLevel(int exp)
	{
		int level = 1;
		while (level < _levelExp.Count && _levelExp[level] <= exp)
		{
			level++;
		}
		return level;
	}

	/// <summary>Gold per material at the level reached with exp.</summary>
	public int GetLevelupPrice(int exp)
	{
		return _price.Count > 0 ? _price[GetLevel(exp) - 1] : 0;
	}

	/// <summary>
	/// Exp into the current level and the exp that level spans, with the level capped at the
	/// grade's highest level; at that level both are its span from the level before.
	/// </summary>
	public void GetExpInfo(ItemType type, int grade, int exp, out int cur, out int max)
	{
		int level = GetLevel(exp);
		int levelMax = EquipStoreContainer.Instance.getLevelupMax(type, grade);
		if (level >= levelMax && levelMax > 1)
		{
			max = GetExp(levelMax) - GetExp(levelMax - 1);
			cur = max;
			return;
		}
		int start = GetExp(level);
		max = GetExp(level + 1) - start;
		cur = Math.Max(0, Math.Min(exp - start, max));
	}
}
