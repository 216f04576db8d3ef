/*
 * Extension methods that forward to ObjectPool, so a prefab component can be pooled, spawned and
 * recycled by calling methods on it directly. Pooling pre-warms a new pool by spawning and then
 * recycling a batch of instances.
 */
using UnityEngine;

public static class ObjectPoolExtensions 
{
	public static void   CreatePool<T> (this T  prefab) where T : Component
	{
		ObjectPool.CreatePool<T>(prefab);
	}

	public static void   Pooling<T>(this T prefab, int max) where T : Component
	{
		// An existing pool returns early, so max only takes effect on the first call for a prefab.
		if(ObjectPool.isCreatedPool<T>(prefab))		return;

		prefab.CreatePool();
		
		System.Collections.Generic.List<T> li = new System.Collections.Generic.List<T>();
		// All max instances are spawned before any is recycled, so no spawn here can reuse an
		// instance recycled in this same pass.
		for(int i = 0 ; i < max ; ++i)
		{
			T instance = prefab.Spawn();
			li.Add (instance);
		}
		for(int i = 0 ; i < li.Count ; ++i)
			li[i].Recycle();
	}
	
	public static T  Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		return ObjectPool.Spawn<T>(prefab, position, rotation);
	}
	
	public static T  Spawn<T>(this T prefab, Vector3 position) where T : Component
	{
		return ObjectPool.Spawn<T>(prefab, position, Quaternion.identity);
	}
	
	/// <summary>
	/// Spawns at the world origin with no rotation.
	/// </summary>
	public static T  Spawn<T>(this T prefab) where T : Component	
	{
		return ObjectPool.Spawn<T>(prefab, Vector3.zero, Quaternion.identity);
	}
	
	public static void   Recycle<T>(this T obj) where T : Component	
	{
		ObjectPool.Recycle<T>(obj);
   }

    public static int Count<T>(T prefab) where T : Component
    {
        return ObjectPool.Count(prefab);
    }

}
