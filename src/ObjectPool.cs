using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps instances of each prefab for reuse. Spawn hands back a recycled instance or instantiates a
/// new one; Recycle deactivates an instance and keeps it for the next Spawn. Objects of a prefab
/// without a pool are instantiated and destroyed as usual.
/// </summary>
public static class ObjectPool
{
	class Pool
	{
		public List<Component> pooled = new List<Component>();
		public int created;
	}

	static Dictionary<Component, Pool> pools = new Dictionary<Component, Pool>();
	static Dictionary<Component, Component> spawnedFrom = new Dictionary<Component, Component>();
	// Stage key -> prefab name -> instances its pool had made by the end of that stage.
	static Dictionary<string, Dictionary<string, int>> records = new Dictionary<string, Dictionary<string, int>>();

	public static void CreatePool<T>(T prefab) where T : Component
	{
		if(prefab != null && !pools.ContainsKey(prefab))
		{
			pools.Add(prefab, new Pool());
		}
	}

	public static bool isCreatedPool<T>(T prefab) where T : Component
	{
		return prefab != null && pools.ContainsKey(prefab);
	}

	public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		Pool pool;
		if(!pools.TryGetValue(prefab, out pool))
		{
			T made = Object.Instantiate(prefab, position, rotation);
			made.gameObject.SetActive(true);
			return made;
		}

		T obj = null;
		while(obj == null && pool.pooled.Count > 0)
		{
			// A kept instance may have been destroyed with its scene.
			obj = pool.pooled[pool.pooled.Count - 1] as T;
			pool.pooled.RemoveAt(pool.pooled.Count - 1);
		}

		if(obj == null)
		{
			obj = Object.Instantiate(prefab, position, rotation);
			pool.created++;
			spawnedFrom[obj] = prefab;
		}
		else
		{
			obj.transform.position = position;
			obj.transform.rotation = rotation;
		}
		obj.gameObject.SetActive(true);
		return obj;
	}

	public static void Recycle<T>(T obj) where T : Component
	{
		Component prefab;
		if(obj == null)
		{
			return;
		}
		if(!spawnedFrom.TryGetValue(obj, out prefab) || !pools.ContainsKey(prefab))
		{
			Object.Destroy(obj.gameObject);
			return;
		}
		List<Component> pooled = pools[prefab].pooled;
		if(pooled.Contains(obj))
		{
			return;
		}
		obj.transform.parent = null;
		obj.gameObject.SetActive(false);
		pooled.Add(obj);
	}

	/// <summary>
	/// Instances of the prefab waiting in its pool.
	/// </summary>
	public static int Count<T>(T prefab) where T : Component
	{
		Pool pool;
		return pools.TryGetValue(prefab, out pool) ? pool.pooled.Count : 0;
	}

	/// <summary>
	/// Destroys every kept instance and forgets every pool.
	/// </summary>
	public static void Clear()
	{
		foreach(Pool pool in pools.Values)
		{
			foreach(Component c in pool.pooled)
			{
				if(c != null)
				{
					Object.Destroy(c.gameObject);
				}
			}
		}
		pools.Clear();
		spawnedFrom.Clear();
	}

	/// <summary>
	/// Records how many instances each pool made during this stage, so the next run of the stage
	/// can pool that many at once.
	/// </summary>
	public static void Record(StageType type, StageDifficulty difficulty, int level)
	{
		Dictionary<string, int> record = new Dictionary<string, int>();
		foreach(KeyValuePair<Component, Pool> pair in pools)
		{
			if(pair.Key != null)
			{
				record[pair.Key.name] = pair.Value.created;
			}
		}
		records[type + "_" + difficulty + "_" + level] = record;
	}

	/// <summary>
	/// Instances recorded for the prefab in the stage, or defaultCount if none were recorded.
	/// </summary>
	public static int RecordedCount(StageLevelInfo info, Component prefab, int defaultCount)
	{
		Dictionary<string, int> record;
		int count;
		if(info != null && records.TryGetValue(info._type + "_" + info._difficulty + "_" + info._level, out record)
			&& record.TryGetValue(prefab.name, out count) && count > 0)
		{
			return count;
		}
		return defaultCount;
	}
}

/// <summary>
/// Warms the in-game pools before the stage starts, one prefab per frame.
/// </summary>
public static class ObjectPoolManager
{
	const int BULLET_POOL_COUNT = 100;
	const int BEAM_POOL_COUNT = 5;

	public static IEnumerator InGamePooling()
	{
		StageLevelInfo info = SceneManager.getStageLevelInfo();

		R_Bullet bullet = ManagedAssetManager.getAsset(ManagedAssetNames.monsterBullet, typeof(R_Bullet)) as R_Bullet;
		if(bullet != null)
		{
			bullet.Pooling(ObjectPool.RecordedCount(info, bullet, BULLET_POOL_COUNT));
		}
		yield return null;

		R_BulletBeam beam = ManagedAssetManager.getAsset(ManagedAssetNames.monsterBeam, typeof(R_BulletBeam)) as R_BulletBeam;
		if(beam != null)
		{
			beam.Pooling(ObjectPool.RecordedCount(info, beam, BEAM_POOL_COUNT));
		}
		yield return null;
	}
}
