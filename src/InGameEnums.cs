// Enums of the in-game stage, bullets and quests.

/// <summary>Bullet shapes: Circle to Type5, then the Double names (npcBulletPoolManager caches their clips in this order).</summary>
public enum NpcBulletNames
{
	Circle,
	Bar,
	Type3,
	Type4,
	Type5,
	DoubleNormal,
	DoubleNway,
	DoubleCircle,
}

/// <summary>Bullet colours, counted from Blue to Yellow for the clip cache.</summary>
public enum NpcBulletColor
{
	Blue,
	Green,
	Red,
	Purple,
	Yellow,
}

public enum NpcBulletSize
{
	S,
	M,
	L,
	L2,
}

/// <summary>NONE fires straight down, AIMING aims every wave at the player, FIRST_AIMING aims once and keeps that direction.</summary>
public enum DIRECTION_STYLE
{
	NONE,
	AIMING,
	FIRST_AIMING,
}

public enum ColliderType
{
	Circle,
	Box,
}

/// <summary>Shape of a bullet acceleration over its time.</summary>
public enum curveType
{
	linear,
	easeIn,
	easeOut,
}

/// <summary>Kill quest conditions; the name is the quest's condition text.</summary>
public enum QuestKillType
{
	NONE,
	BOSS,
}

public class CartonActionEnums
{
	/// <summary>delay: the speed is added at once after the time; during: added gradually over the time.</summary>
	public enum ApplyTimeType
	{
		delay,
		during,
	}

	public enum ActionCheckCondition
	{
		position_Y,
		landform_Position_Y,
		time,
	}
}
