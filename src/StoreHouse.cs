using UnityEngine;

/// <summary>
/// Keeps the in-game bullet house: vacateBulletHouse recycles every live NPC bullet and beam.
/// </summary>
public class StoreHouse : MonoBehaviour
{
	static StoreHouse instance;

	public static StoreHouse In
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(StoreHouse)) as StoreHouse;
			}
			if(instance == null)
			{
				instance = new GameObject("StoreHouse").AddComponent<StoreHouse>();
			}
			return instance;
		}
	}

	public void vacateBulletHouse()
	{
		foreach(R_Bullet bullet in FindObjectsOfType<R_Bullet>())
		{
			bullet.Recycle();
		}
		foreach(R_BulletBeam beam in FindObjectsOfType<R_BulletBeam>())
		{
			beam.Recycle();
		}
	}
}
