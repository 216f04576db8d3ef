/*
 * Plain data holders for player, friend and mail records: inventory entries copied from game
 * items, a user summary with fixed-size weapon and artifact slot arrays, a character level, and
 * postal items. They hold no logic beyond constructors that copy fields.
 */
using UnityEngine;

[System.Serializable]
public	class PlayerInventory {
	public	int		uid;
	public	int		index;
	public	int		equipmentGrade;
	public	int		exp				= 0;

	public PlayerInventory() {

	}

	/// <summary>
	/// A null item leaves every field at its default, so uid, index and grade are 0 and exp stays
	/// 0, rather than throwing.
	/// </summary>
	public PlayerInventory(InventoryGameItem item) {
		if (item ==	null) {
			return;
		}
		uid				= item.uid;
		index			= item.index;
		equipmentGrade	= item.grade;
		exp				= item.exp;
	}
}

public	class FrontUserInfo {
	public	string				user_name		= string.Empty;
	public	int					user_id;
	public	int					exp;
	public	PlayerCharacter		characInfo;
	/// <summary>
	/// Both slot arrays are created at their fixed counts, but every entry starts out null until
	/// something assigns it.
	/// </summary>
	public	PlayerInventory[]	weaponInfo		= new PlayerInventory[Constants.WEAPON_SLOT_COUNT];
	public	PlayerInventory[]	artifactInfo	= new PlayerInventory[Constants.ARTIFACT_SLOT_COUNT];
}

[System.Serializable]
public	class PlayerCharacter {
	public	int		index;
	public	short	level	= 1;
}

public	class FriendInformation {		// Friend information to server.
	public	FrontUserInfo	userInfo;
	public	bool			IsRecommended;
}

[System.Serializable]
public class Postal {
	public	int stringIndex;
	public	int item_type;
	public	int item_index;
	public	int item_grade;
	public	int item_count;
	public	int deleteTime;

	public Postal()
	{

	}

	public Postal(int stringIndex, int itemType, int itemIndex, int itemGrade, int itemCount, int deleteTime)
	{
		this.stringIndex = stringIndex;
		this.item_type = itemType;
		this.item_index = itemIndex;
		this.item_grade = itemGrade;
		this.item_count = itemCount;
		this.deleteTime = deleteTime;
	}
}
