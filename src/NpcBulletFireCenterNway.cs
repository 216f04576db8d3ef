using UnityEngine;

/// <summary>
/// Fires an N-way fan: bulletCount bullets bulletIntervalAngle degrees apart, centred on the fire
/// direction (down, aimed at the player on every wave, or aimed on the first wave only).
/// </summary>
public class NpcBulletFireCenterNway : R_BulletManager
{
	public void Load(R_BulletNWayData data, Vector3 position)
	{
		float firstAim = aimAngle(position);
		StartCoroutine(waves(data, () =>
		{
			if(data.directionStyle == DIRECTION_STYLE.AIMING) return aimAngle(position);
			if(data.directionStyle == DIRECTION_STYLE.FIRST_AIMING) return firstAim;
			return 0;
		}, center =>
		{
			float start = center - data.bulletIntervalAngle * (data.bulletCount - 1) / 2f;
			for(int b = 0; b < data.bulletCount; b++)
			{
				fire(data, position, start + data.bulletIntervalAngle * b);
			}
		}));
	}
}
