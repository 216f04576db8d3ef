using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>One spawn of a stage piece: the spawner to start, meters into the piece, and its x.</summary>
public class StagePieceSpawnElement
{
	public string spawnerName;
	public int meter;
	public float x;
}

/// <summary>A stage piece: its name and the spawns it makes.</summary>
public class StagePieceData
{
	public string name;
	public List<StagePieceSpawnElement> spawnList = new List<StagePieceSpawnElement>();
}

/// <summary>
/// Stage pieces from AssetDatas/StagePieceContainer (a Piece row per piece with a Spawn row per
/// spawn), keyed by piece name, loaded on first use of Instance.
/// </summary>
public class StagePieceContainer
{
	private static StagePieceContainer instance;
	public static StagePieceContainer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new StagePieceContainer();
			}
			return instance;
		}
	}

	public Dictionary<string, StagePieceData> Elements = new Dictionary<string, StagePieceData>();

	private StagePieceContainer()
	{
		foreach (XmlElement row in AssetDataXml.Rows("StagePieceContainer"))
		{
			StagePieceData data = new StagePieceData();
			data.name = row.GetAttribute("name");
			foreach (XmlElement spawnRow in AssetDataXml.Children(row))
			{
				StagePieceSpawnElement e = new StagePieceSpawnElement();
				e.spawnerName = spawnRow.GetAttribute("spawner");
				e.meter = spawnRow.Int("meter");
				e.x = spawnRow.Float("x");
				data.spawnList.Add(e);
			}
			Elements[data.name] = data;
		}
	}
}
