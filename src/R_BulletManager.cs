using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fires bullet patterns through npcBulletPoolManager and keeps the bullets it fired, so they can
/// be accelerated or exploded together. StopOrder stops the waves still to come.
/// </summary>
public class R_BulletManager : MonoBehaviour
{
	protected List<R_Bullet> firedBullets = new List<R_Bullet>();

	public void StopOrder()
	{
		StopAllCoroutines();
	}

	public void setAccelData(AccelData accelData)
	{
		foreach(R_Bullet bullet in liveBullets())
		{
			bullet.accel(accelData);
		}
	}

	/// <summary>
	/// Explodes every bullet of this manager still flying; count says how many.
	/// </summary>
	public void allBulletExplosion(out int count)
	{
		List<R_Bullet> bullets = liveBullets();
		count = bullets.Count;
		foreach(R_Bullet bullet in bullets)
		{
			bullet.explosion();
		}
	}

	List<R_Bullet> liveBullets()
	{
		firedBullets.RemoveAll(b => b == null || b.owner != this || !b.gameObject.activeSelf);
		return new List<R_Bullet>(firedBullets);
	}

	/// <summary>
	/// Angle in degrees from straight down towards the player, or 0 without a player.
	/// </summary>
	protected float aimAngle(Vector3 from)
	{
		GameObject player = GameObject.FindWithTag("Player");
		if(player == null)
		{
			return 0;
		}
		Vector3 d = player.transform.position - from;
		return Mathf.Atan2(d.x, -d.y) * Mathf.Rad2Deg;
	}

	protected void fire(R_BulletData data, Vector3 position, float angle)
	{
		npcBulletPoolManager mgr = npcBulletPoolManager.In;
		R_Bullet bullet = mgr.R_bulletInstantiate(data.bulletColor, data.bulletSize, data.bulletName, position, Quaternion.Euler(0, 0, angle));
		float rad = angle * Mathf.Deg2Rad;
		bullet.Fire(new Vector3(Mathf.Sin(rad), -Mathf.Cos(rad), 0), data.bulletSpeed);
		bullet.owner = this;
		firedBullets.Add(bullet);
	}

	/// <summary>
	/// Runs the waves of a pattern: one wave, or _refeatSupport.Count waves Interval seconds apart,
	/// each turned rotateAngle further.
	/// </summary>
	protected IEnumerator waves(R_BulletData data, System.Func<float> baseAngle, System.Action<float> wave)
	{
		int count = data._refeatSupport != null ? data._refeatSupport.Count : 1;
		for(int i = 0; i < count; i++)
		{
			if(i > 0)
			{
				yield return new WaitForSeconds(data._refeatSupport.Interval);
			}
			float rotate = data._refeatSupport != null ? data._refeatSupport.rotateAngle * i : 0;
			wave(baseAngle() + rotate);
		}
	}
}
