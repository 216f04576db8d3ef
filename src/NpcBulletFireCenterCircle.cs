using UnityEngine;

/// <summary>
/// Fires a ring: bulletCount bullets spread evenly over 360 degrees.
/// </summary>
public class NpcBulletFireCenterCircle : R_BulletManager
{
	public void Load(R_BulletCircleData data, Vector3 position)
	{
		StartCoroutine(waves(data, () => 0, start =>
		{
			for(int b = 0; b < data.bulletCount; b++)
			{
				fire(data, position, start + 360f * b / data.bulletCount);
			}
		}));
	}
}
