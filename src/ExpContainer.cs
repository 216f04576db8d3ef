using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// User level table from AssetDatas/ExpContainer, loaded on first use of Instance. Each row gives the
/// total exp at which a level starts (level 1 starts at 0); the last row is the highest level.
/// </summary>
public class ExpContainer
{
	private static ExpContainer instance;
	public static ExpContainer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ExpContainer();
			}
			return instance;
		}
	}

	/// <summary>_levelExp[i] is the total exp where level i + 1 starts.</summary>
	private List<int> _levelExp = new List<int>();

	private ExpContainer()
	{
		foreach (XmlElement row in AssetDataXml.Rows("ExpContainer"))
		{
			_levelExp.Add(row.Int("exp"));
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
	public int GetUserLevel(int exp)
	{
		int level = 1;
		while (level < _levelExp.Count && _levelExp[level] <= exp)
		{
			level++;
		}
		return level;
	}

	public int GetMyUserLevel()
	{
		return GetUserLevel(PlayerBaseInformationManager.Instance.exp);
	}

	/// <summary>Exp into the level reached with exp, and the exp that level spans.</summary>
	public void GetPureExpInfo(int exp, out int cur, out int max)
	{
		GetPureExpInfo(GetUserLevel(exp), exp, out cur, out max);
	}

	/// <summary>
	/// Exp into the given level (0 to its span) and the exp that level spans; the last level spans 0.
	/// </summary>
	public void GetPureExpInfo(int level, int exp, out int cur, out int max)
	{
		int start = GetExp(level);
		max = level < _levelExp.Count ? GetExp(level + 1) - start : 0;
		cur = Math.Max(0, Math.Min(exp - start, max));
	}
}
