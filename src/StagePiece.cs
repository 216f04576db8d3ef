using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One piece of a stage. Proc starts the spawners its StagePieceData lists, each at its meter
/// into the piece and its x, waits until everything it spawned is gone, then closes. The piece
/// that ends a batch of the stage (length 0 or 1) asks the stage for the next batch first.
/// </summary>
public class StagePiece : BaseSpawner
{
	[HideInInspector]public Stage manager;
	/// <summary>The spawners a piece can start, found by the spawn's spawnerName.</summary>
	public R_GeneralSpawner[] spawnerPrefabs;

	StagePieceData data;
	int sequence;

	public void Load(StagePieceData pieceData, int _sequence)
	{
		data = pieceData;
		sequence = _sequence;
	}

	public void Proc()
	{
		execProc = true;
		StartCoroutine(spawnProc());
	}

	IEnumerator spawnProc()
	{
		List<StagePieceSpawnElement> spawns = new List<StagePieceSpawnElement>();
		if(data != null)
		{
			spawns.AddRange(data.spawnList);
		}
		spawns.Sort((a, b) => a.meter.CompareTo(b.meter));

		float time = 0;
		foreach(StagePieceSpawnElement spawn in spawns)
		{
			float at = convertMeterToTime(spawn.meter);
			if(at > time)
			{
				yield return new WaitForSeconds(at - time);
				time = at;
			}
			R_GeneralSpawner prefab = findSpawner(spawn.spawnerName);
			if(prefab == null)
			{
				Debug.LogError("StagePiece " + name + ": no spawner " + spawn.spawnerName);
				continue;
			}
			R_GeneralSpawner spawner = prefab.Spawn(new Vector3(spawn.x, transform.position.y, 0));
			spawner.transform.parent = transform;
		}

		yield return StartCoroutine(CheckChildCountZero(gameObject));

		StageElement element = manager.loadData.elementList[sequence];
		if(element.lengthMeter == 0 || element.lengthMeter == 1)
		{
			manager.loadStagePiece();
		}
		Close();
	}

	R_GeneralSpawner findSpawner(string spawnerName)
	{
		if(spawnerPrefabs != null)
		{
			foreach(R_GeneralSpawner prefab in spawnerPrefabs)
			{
				if(prefab != null && prefab.name == spawnerName)
				{
					return prefab;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Stops the piece: its NPCs and spawners go back to their pools, then the piece itself.
	/// </summary>
	public void Close()
	{
		foreach(R_NpcStatus npc in GetComponentsInChildren<R_NpcStatus>(true))
		{
			npc.Recycle();
		}
		foreach(R_GeneralSpawner spawner in GetComponentsInChildren<R_GeneralSpawner>(true))
		{
			spawner.Recycle();
		}
		this.Recycle();
	}
}
