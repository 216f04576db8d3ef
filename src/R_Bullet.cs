using UnityEngine;
using System.Collections;

/// <summary>
/// Pooled NPC bullet. npcBulletPoolManager gives it its collider, clip, explosion and damage on
/// each spawn; a fire center then sends it off with a direction and speed. It flies until it
/// leaves the camera view or explodes; a double bullet explodes into its follow-up pattern.
/// </summary>
public class R_Bullet : RecycleObject
{
	public int _bulletDamage;
	public float speed;
	public Vector3 direction = Vector3.down;
	public NpcBulletCollider bulletCollider;
	public tk2dSpriteAnimationClip bulletClip;
	public tk2dSpriteAnimationClip explosionClip;
	public bool isDoubleBullet = false;
	public NpcBulletNames doubleBulletName;
	[HideInInspector]public R_BulletManager owner;

	public void loadCollider(NpcBulletCollider collider)
	{
		bulletCollider = collider;
		if(collider != null && collider.type == ColliderType.Box)
		{
			boxColliderSize = collider.size;
		}
	}

	public void loadAnimator(tk2dSpriteAnimationClip clip)
	{
		bulletClip = clip;
	}

	public void loadExplosion(tk2dSpriteAnimationClip clip)
	{
		explosionClip = clip;
	}

	public void setDoubleBulletName(NpcBulletNames bulletName)
	{
		isDoubleBullet = true;
		doubleBulletName = bulletName;
	}

	public void explosionReservation(float time)
	{
		StartCoroutine(explosionAfter(time));
	}

	IEnumerator explosionAfter(float time)
	{
		yield return new WaitForSeconds(time);
		explosion();
	}

	public void Fire(Vector3 dir, float bulletSpeed)
	{
		direction = dir;
		speed = bulletSpeed;
	}

	/// <summary>
	/// Shows the explosion and goes back to the pool; a double bullet fires its pattern from here.
	/// </summary>
	public void explosion()
	{
		if(isDoubleBullet && npcBulletPoolManager.In != null)
		{
			npcBulletPoolManager.In.R_DoubleBulletFire(doubleBulletName, transform.position, speed);
		}
		this.Recycle();
	}

	public void accel(AccelData data)
	{
		StartCoroutine(accelProc(data.applyType, data.applyAccelType, data.applyTime, data.addSpeed));
	}

	IEnumerator accelProc(CartonActionEnums.ApplyTimeType type, curveType curve, float time, float addSpeed)
	{
		float startSpeed = speed;
		if(type == CartonActionEnums.ApplyTimeType.during)
		{
			for(float t = 0; t < time; t += Time.deltaTime)
			{
				float r = t / time;
				if(curve == curveType.easeIn) r = r * r;
				else if(curve == curveType.easeOut) r = 1f - (1f - r) * (1f - r);
				speed = startSpeed + addSpeed * r;
				yield return null;
			}
		}
		else
		{
			yield return new WaitForSeconds(time);
		}
		speed = startSpeed + addSpeed;
	}

	void Update()
	{
		transform.position += direction * speed * Time.deltaTime;

		Camera cam = Camera.main;
		if(cam != null && cam.GetComponent<tk2dCamera>() != null && !getCameraView().Contains(transform.position))
		{
			this.Recycle();
		}
	}

	public override void Clear()
	{
		isDoubleBullet = false;
		owner = null;
		speed = 0;
	}
}
