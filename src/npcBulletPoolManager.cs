/*
 * Scene singleton that spawns pooled NPC bullets and beams and sets them up for the current stage.
 * OnEnable loads the shared prefabs, reads the stage info, caches animation clips by color and
 * bullet name, and builds the double-bullet pattern data. R_bulletInstantiate spawns from the
 * single shared bullet prefab, applies scale and collider, clip, explosion, damage and any
 * double-bullet reservation, then parents the bullet under this object. The order matters: clip
 * caching needs the prefab loaded, and both the pattern data and the damage need the stage info.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;


/// <summary>
/// Collider settings for one bullet name. R_bulletCollider is indexed by (int)NpcBulletNames, so
/// array order must follow the enum.
/// </summary>
[System.Serializable]
public class NpcBulletCollider 
{
	public NpcBulletNames name;
	public ColliderType type;
	public Vector2 center;
	public float radius;
	public Vector2 size;
}
//Out Game Scene Recourse Load

//아웃게임 리소스 로드... BulletPool Instantiate 개념.

//Singleton Class
public class npcBulletPoolManager : MonoBehaviour 
{
	private const bool onlyBlueColor = true;
	private static npcBulletPoolManager instance;

	private R_BulletBeam  r_beamBullet;
	private R_Bullet r_sharedBullet;

	private StageLevelInfo loadLevel;

	public int easyBulletDamage;
	public int normalBulletDamage;
	public int hardBulletDamage;
	public int SpecialEasyBulletDamage;
	public int SpecialNormalBulletDamage;
	public int SpecialHardBulletDamage;

	public NpcBulletCollider[] R_bulletCollider;

	/// <summary>
	/// Found with FindObjectOfType on first access and cached. It is null if the scene has none.
	/// </summary>
	public static npcBulletPoolManager In
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(npcBulletPoolManager)) as npcBulletPoolManager;
			}
			return instance;

		}
	}
	
   /// <summary>
   /// Cached transform that becomes the parent of every spawned bullet and beam.
   /// </summary>
   Transform _transform; 	
	
	void OnEnable()
	{
		_transform = transform;

		// Order matters: animationClipCaching reads the loaded prefab, and initDoubleData reads
		// loadLevel set by getStageInfo.
		LoadPrefab();
		getStageInfo();
		animationClipCaching();

		initDoubleData();
	}

    #region Doubble
    NpcBulletFireCenterCircle doubleCircle;
    R_BulletCircleData doubleCircleData;
    NpcBulletFireCenterNway doubleNway;
    R_BulletNWayData doubleNwayData;
    R_BulletNWayData doubleNormalData;

    /// <summary>
    /// Builds the pattern settings used by R_DoubleBulletFire. All three use Blue, and only counts,
    /// spread, aiming and repeats vary by difficulty. An unlisted difficulty leaves counts at their
    /// defaults and adds no repeat support.
    /// </summary>
    void initDoubleData()
    {
        // Both fire components must sit on this same object, because R_DoubleBulletFire and
        // allDoubleBulletExplosion call them without null checks.
        doubleCircle = GetComponent<NpcBulletFireCenterCircle>();
        doubleNway = GetComponent<NpcBulletFireCenterNway>();

        doubleCircleData = new R_BulletCircleData();
        doubleCircleData.bulletColor = NpcBulletColor.Blue;
        doubleCircleData.bulletSize = NpcBulletSize.M;
        doubleCircleData.bulletName = NpcBulletNames.Circle;

        doubleNwayData = new R_BulletNWayData();
        doubleNwayData.bulletColor = NpcBulletColor.Blue;
        doubleNwayData.bulletSize = NpcBulletSize.L;
        doubleNwayData.bulletName = NpcBulletNames.Bar;

        doubleNormalData = new R_BulletNWayData();
        doubleNormalData.bulletColor = NpcBulletColor.Blue;
        doubleNormalData.bulletSize = NpcBulletSize.L;
        doubleNormalData.bulletName = NpcBulletNames.Bar;

        // loadLevel must be non-null here. It comes from SceneManager in getStageInfo.
        switch (loadLevel._difficulty)
        {
            case StageDifficulty.easy:
                {
                    doubleCircleData.bulletCount = 14;
                    doubleNwayData.bulletCount = 5;
                    doubleNwayData.bulletIntervalAngle = 15;

                    // Easy fires the N-way and the single bar with a repeat Count of 2 at 0.3 s
                    // and aims only at the first shot. The circle gets no repeat on easy.
                    doubleNwayData._refeatSupport = new R_RefeatSupport();
                    doubleNwayData._refeatSupport.Count = 2;
                    doubleNwayData._refeatSupport.Interval = 0.3f;
                    doubleNwayData.directionStyle = DIRECTION_STYLE.FIRST_AIMING;

                    doubleNormalData.bulletCount = 1;
                    doubleNormalData._refeatSupport = new R_RefeatSupport();
                    doubleNormalData._refeatSupport.Count = 2;
                    doubleNormalData._refeatSupport.Interval = 0.3f;
                    doubleNormalData.directionStyle = DIRECTION_STYLE.FIRST_AIMING;
                }
                break;

            case StageDifficulty.normal:
                {
                    doubleCircleData.bulletCount = 15;
                    // Normal and hard give the circle a repeat rotated 12 degrees. Hard shortens
                    // every interval to 0.1 s and widens the N-way interval angle to 30.
                    doubleCircleData._refeatSupport = new R_RefeatSupport();
                    doubleCircleData._refeatSupport.Count = 2;
                    doubleCircleData._refeatSupport.Interval = 0.2f;
                    doubleCircleData._refeatSupport.rotateAngle = 12f;

                    doubleNwayData.bulletCount = 5;
                    doubleNwayData.bulletIntervalAngle = 10;
                    doubleNwayData._refeatSupport = new R_RefeatSupport();
                    doubleNwayData._refeatSupport.Count = 3;
                    doubleNwayData._refeatSupport.Interval = 0.2f;
                    doubleNwayData.directionStyle = DIRECTION_STYLE.AIMING;

                    doubleNormalData.bulletCount = 1;
                    doubleNormalData._refeatSupport = new R_RefeatSupport();
                    doubleNormalData._refeatSupport.Count = 3;
                    doubleNormalData._refeatSupport.Interval = 0.2f;
                    doubleNormalData.directionStyle = DIRECTION_STYLE.AIMING;
                }
                break;

            case StageDifficulty.hard:
                {
                    doubleCircleData.bulletCount = 16;
                    doubleCircleData._refeatSupport = new R_RefeatSupport();
                    doubleCircleData._refeatSupport.Count = 2;
                    doubleCircleData._refeatSupport.Interval = 0.1f;
                    doubleCircleData._refeatSupport.rotateAngle = 12f;

                    doubleNwayData.bulletCount = 5;
                    doubleNwayData.bulletIntervalAngle = 30;
                    doubleNwayData._refeatSupport = new R_RefeatSupport();
                    doubleNwayData._refeatSupport.Count = 3;
                    doubleNwayData._refeatSupport.Interval = 0.1f;
                    doubleNwayData.directionStyle = DIRECTION_STYLE.AIMING;

                    doubleNormalData.bulletCount = 1;
                    doubleNormalData._refeatSupport = new R_RefeatSupport();
                    doubleNormalData._refeatSupport.Count = 3;
                    doubleNormalData._refeatSupport.Interval = 0.1f;
                    doubleNormalData.directionStyle = DIRECTION_STYLE.AIMING;
                }
                break;

        }
    }
    #endregion

	/// <summary>
	/// Both the outer and inner lists are emptied. The next OnEnable rebuilds them through
	/// animationClipCaching.
	/// </summary>
	void OnDisable()
	{
		if(explosionClipList != null) 
		{
			explosionClipList.Clear();
		}
		if(BulletClipList != null)
		{
			for( int i = 0; i < BulletClipList.Count; i++ )
			{
				BulletClipList[i].Clear();
			}
			
			BulletClipList.Clear();
		}
	}

    void LoadPrefab()
    {
        // Assets are fetched by name and cast with as, so a wrong asset type leaves the field
        // null.
        r_sharedBullet = ManagedAssetManager.getAsset(ManagedAssetNames.monsterBullet, typeof(R_Bullet)) as R_Bullet;

        r_beamBullet = ManagedAssetManager.getAsset(ManagedAssetNames.monsterBeam, typeof(R_BulletBeam)) as R_BulletBeam;
    }
	
	
	void getStageInfo()
	{
		loadLevel = SceneManager.getStageLevelInfo();
	}
	
	List<tk2dSpriteAnimationClip> explosionClipList;
	List<List<tk2dSpriteAnimationClip>> BulletClipList;
	StringBuilder sb = new StringBuilder();
	void animationClipCaching()
	{
		// Every clip comes from the shared bullet prefab's animator and is looked up by name.
		tk2dSpriteAnimator animator = r_sharedBullet.GetComponent<tk2dSpriteAnimator>();
		
		if( explosionClipList == null )
			explosionClipList = new List<tk2dSpriteAnimationClip>();
		explosionClipList.Clear();
		
		// One entry per color from Blue through Yellow in enum order. Example: Blue looks up
		// "Blue_Explosion".
		for( NpcBulletColor bulletColor = NpcBulletColor.Blue; bulletColor <= NpcBulletColor.Yellow; bulletColor++ )
		{
			sb.Length = 0;
			sb.AppendFormat("{0}_Explosion", bulletColor );
			explosionClipList.Add( animator.GetClipByName( sb.ToString()));
		}
		
		
		if( BulletClipList == null )
			BulletClipList = new List<List<tk2dSpriteAnimationClip>>();
		BulletClipList.Clear();
		
		
		for( NpcBulletColor bulletColor = NpcBulletColor.Blue; bulletColor <= NpcBulletColor.Yellow; bulletColor++ )
		{
			List<tk2dSpriteAnimationClip> addClipList = new List<tk2dSpriteAnimationClip>();
			// Every name gets a clip, the Double names after Type5 too, so setBulletClip can index
			// any bullet that gets spawned.
			for( NpcBulletNames bulletName = NpcBulletNames.Circle; bulletName <= NpcBulletNames.DoubleCircle; bulletName++ )
			{
				sb.Length = 0;
				// Example: Blue with Circle looks up "R_Blue_Circle". The inner index follows
				// bullet name order and the outer index follows color order.
				sb.AppendFormat("R_{0}_{1}", bulletColor, bulletName);				
				addClipList.Add( animator.GetClipByName( sb.ToString()));
			}
			BulletClipList.Add( addClipList );
		}
	}
	
	
	public R_BulletBeam R_BeamInstantiate( Vector3 position )
	{
		// Beams come from their own prefab's pool and are parented under this manager.
		R_BulletBeam _instance = r_beamBullet.Spawn( position );
		_instance.transform.parent = _transform;
		return _instance;
	}
	
	public R_Bullet R_bulletInstantiate( NpcBulletColor bulletColor, NpcBulletSize bulletSize , NpcBulletNames bulletName, Vector3 position, Quaternion rotation )
	{
		// Every bullet shares one prefab, and the calls that follow are what make each bullet look
		// and behave differently.
		R_Bullet _instance = r_sharedBullet.Spawn( position, rotation );
		setR_Collider( _instance, bulletSize, bulletName );
		setBulletClip( _instance, bulletColor, bulletName );
		setExplosion( _instance, bulletColor );
		setDamage( _instance);
		
		setDoubletBullet( _instance, bulletName );
		return setR_BulletInstantiate( _instance );
	}
	
	void setDoubletBullet( R_Bullet _instance, NpcBulletNames bulletName )
	{
		if( bulletName == NpcBulletNames.DoubleNormal ) {
			_instance.setDoubleBulletName( bulletName );
			// All three double types reserve their explosion 1.5 s after spawn.
			_instance.explosionReservation( DoubleNormalExplosionTime );

		}
		
		if( bulletName == NpcBulletNames.DoubleNway ) {
			_instance.setDoubleBulletName( bulletName );
			_instance.explosionReservation( DoubleNwayExplosionTime );
		}
		if( bulletName == NpcBulletNames.DoubleCircle ) {
			_instance.setDoubleBulletName( bulletName );
			_instance.explosionReservation( DoubleCircleExplosionTime );
		}
	}
	
	readonly float DoubleNormalExplosionTime = 1.5f;
	readonly float DoubleNwayExplosionTime = 1.5f;
	readonly float DoubleCircleExplosionTime = 1.5f;
	
    void setExplosionReservation(R_Bullet _instance)
    {
        _instance.explosionReservation(1.5f);
    }
	R_Bullet setR_BulletInstantiate(R_Bullet _instance)
	{
		_instance.transform.parent = _transform;
		return _instance;
	}
	
	void setR_Collider( R_Bullet _instance, NpcBulletSize bulletSize, NpcBulletNames bulletName )
	{
		// M scales to 0.5, L to 0.7 and L2 to 1. Any other size keeps whatever scale the instance
		// already has.
		switch( bulletSize )
		{
			case NpcBulletSize.M:
				{
					_instance.transform.localScale = Vector3.one * 0.5f;
				}
				break;
				
			case NpcBulletSize.L:
				{
					_instance.transform.localScale = Vector3.one * 0.7f;
				}
				break;
				
			case NpcBulletSize.L2:
				{
					_instance.transform.localScale = Vector3.one * 1f;
				}
				break;
		}
		
		// There must be an entry for every bullet name that gets spawned.
		NpcBulletCollider npcBulletCollider = R_bulletCollider[(int)bulletName];
		_instance.loadCollider( npcBulletCollider );
	}
	
	void setExplosion( R_Bullet _instance, NpcBulletColor color )
	{
		// The color argument is replaced with Blue, so every bullet gets the Blue explosion clip.
		color = NpcBulletColor.Blue;
		_instance.loadExplosion( explosionClipList[ (int)color] );
		
	}
	
	void setBulletClip( R_Bullet _instance, NpcBulletColor bulletColor, NpcBulletNames bulletName )
	{
		// The color is forced to Blue here too, so only the Blue clip list is ever read.
		bulletColor = NpcBulletColor.Blue;
		tk2dSpriteAnimationClip animClip = BulletClipList[ (int)bulletColor ][(int)bulletName];
		_instance.loadAnimator( animClip );
	}
	
	void setDamage(R_Bullet _instance)
	{
		// Damage comes from the difficulty and whether the stage is special. Example: hard on a
		// special stage uses SpecialHardBulletDamage. Any other difficulty leaves the bullet's
		// current damage unchanged.
		switch(loadLevel._difficulty)
		{
		case StageDifficulty.easy:
			if(loadLevel._type == StageType.special) {
				_instance._bulletDamage = SpecialEasyBulletDamage;
			}
			else {
				_instance._bulletDamage = easyBulletDamage;
			}
			break;
		case StageDifficulty.normal:
			if(loadLevel._type == StageType.special) {
				_instance._bulletDamage = SpecialNormalBulletDamage;
			}
			else {
				_instance._bulletDamage = normalBulletDamage;
			}
			break;
		case StageDifficulty.hard:
			if(loadLevel._type == StageType.special) {
				_instance._bulletDamage = SpecialHardBulletDamage;
			}
			else {
				_instance._bulletDamage = hardBulletDamage;
			}
			break;
		}
		
	}
	
	public void R_DoubleBulletFire(NpcBulletNames bulletName, Vector3 position, float speed)
	{
		// The speed is written into the shared pattern data before Load, so it stays there until
		// the next call. DoubleNormal goes through the N-way component using single-bullet data.
		if( bulletName == NpcBulletNames.DoubleNormal ) {
			doubleNormalData.bulletSpeed = speed;
			doubleNway.Load(doubleNormalData, position);
			
		}
		else if( bulletName == NpcBulletNames.DoubleNway ) {
			doubleNwayData.bulletSpeed = speed;
			doubleNway.Load(doubleNwayData, position);
		}
		else if( bulletName == NpcBulletNames.DoubleCircle) {
			doubleCircleData.bulletSpeed = speed;
			doubleCircle.Load(doubleCircleData, position);
		}
	}

    public void allDoubleBulletExplosion()
    {
        int count = 0;
        // Triggers explosions on bullets from both fire components.
        doubleNway.allBulletExplosion(out count);
        doubleCircle.allBulletExplosion(out count);
    }
}
