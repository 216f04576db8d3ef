using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>One piece of a stage: the stage piece to spawn and the meters it lasts.</summary>
[Serializable]
public class StageElement
{
	public string stagePieceName;
	public int lengthMeter;
}

/// <summary>A stage: its name, the meter of its first piece and its pieces in order.</summary>
[Serializable]
public class StageData
{
	public string name;
	public int FirstStagePieceMeter;
	public StageElement[] elementList;
}

/// <summary>
/// Stages from AssetDatas/StageContainer (a Stage row per stage level with a Piece row per piece),
/// keyed by stage type, difficulty and level, loaded on first use of Instance.
/// </summary>
public class StageContainer
{
	private static StageContainer instance;
	public static StageContainer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new StageContainer();
			}
			return instance;
		}
	}

	private Dictionary<string, StageData> _table = new Dictionary<string, StageData>();

	private StageContainer()
	{
		foreach (XmlElement row in AssetDataXml.Rows("StageContainer"))
		{
			StageData data = new StageData();
			data.name = row.GetAttribute("name");
			data.FirstStagePieceMeter = row.Int("first_meter");
			List<StageElement> elements = new List<StageElement>();
			foreach (XmlElement pieceRow in AssetDataXml.Children(row))
			{
				StageElement e = new StageElement();
				e.stagePieceName = pieceRow.GetAttribute("piece");
				e.lengthMeter = pieceRow.Int("length");
				elements.Add(e);
			}
			data.elementList = elements.ToArray();
			_table[row.Enum<StageType>("type") + "/" + row.Enum<StageDifficulty>("difficulty") + "/" + row.Int("level")] = data;
		}
	}

	/// <summary>Null for a stage level not in the table.</summary>
	public StageData getStage(StageLevelInfo info)
	{
		StageData data;
		_table.TryGetValue(info._type + "/" + info._difficulty + "/" + info._level, out data);
		return data;
	}
}
