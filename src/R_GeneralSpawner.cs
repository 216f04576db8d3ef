using UnityEngine;
using System.Collections;

/// <summary>
/// Spawns spawnCount NPCs of npcPrefab as its children, spawnInterval seconds apart, then waits
/// until they are all gone and goes back to its pool. setSpawnEngine(true) stops the spawning.
/// </summary>
public class R_GeneralSpawner : BaseSpawner
{
	public R_NpcStatus npcPrefab;
	public int spawnCount = 1;
	public float spawnInterval = 0;

	bool stopSpawn = false;

	protected override void OnEnable()
	{
		base.OnEnable();
		stopSpawn = false;
		StartCoroutine(spawnProc());
	}

	public void setSpawnEngine(bool stop)
	{
		stopSpawn = stop;
	}

	IEnumerator spawnProc()
	{
		for(int i = 0; i < spawnCount && npcPrefab != null; i++)
		{
			if(i > 0)
			{
				yield return new WaitForSeconds(spawnInterval);
			}
			if(stopSpawn)
			{
				break;
			}
			R_NpcStatus npc = npcPrefab.Spawn(transform.position);
			npc.transform.parent = transform;
		}
		yield return StartCoroutine(CheckChildCountZero(gameObject));
		this.Recycle();
	}
}
