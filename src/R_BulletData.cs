/// <summary>
/// Repeats of a bullet pattern: Count waves, Interval seconds apart, each turned by rotateAngle.
/// </summary>
public class R_RefeatSupport
{
	public int Count = 1;
	public float Interval = 0;
	public float rotateAngle = 0;
}

/// <summary>
/// Settings of one fired pattern.
/// </summary>
public class R_BulletData
{
	public NpcBulletColor bulletColor;
	public NpcBulletSize bulletSize;
	public NpcBulletNames bulletName;
	public int bulletCount = 1;
	public float bulletSpeed;
	public R_RefeatSupport _refeatSupport;
}

/// <summary>
/// bulletCount bullets fanned bulletIntervalAngle degrees apart around the fire direction.
/// </summary>
public class R_BulletNWayData : R_BulletData
{
	public float bulletIntervalAngle;
	public DIRECTION_STYLE directionStyle = DIRECTION_STYLE.NONE;
}

/// <summary>
/// bulletCount bullets spread evenly around a full circle.
/// </summary>
public class R_BulletCircleData : R_BulletData
{
}
