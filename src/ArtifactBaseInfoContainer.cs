using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Artifact grades by item index, from AssetDatas/ArtifactBaseInfoContainer, loaded on first use of
/// Instance.
/// </summary>
public class ArtifactBaseInfoContainer
{
	private static ArtifactBaseInfoContainer instance;
	public static ArtifactBaseInfoContainer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ArtifactBaseInfoContainer();
			}
			return instance;
		}
	}

	private Dictionary<int, int> _grades = new Dictionary<int, int>();

	private ArtifactBaseInfoContainer()
	{
		foreach (XmlElement row in AssetDataXml.Rows("ArtifactBaseInfoContainer"))
		{
			_grades[row.Int("index")] = row.Int("grade");
		}
	}

	/// <summary>1 for an index not in the table.</summary>
	public int getGrade(int index)
	{
		int grade;
		return _grades.TryGetValue(index, out grade) ? grade : 1;
	}
}
