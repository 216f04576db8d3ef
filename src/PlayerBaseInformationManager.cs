/*
 * Holds the local player's account state (currencies, AP, characters, equipment slots, inventory,
 * friends, postals, quests, guild and shop purchase records) in one lazily created shared
 * instance. The load* methods fill that state from dictionaries and object arrays; most return
 * false at the first missing or mistyped field and do not undo fields already written. InsertItem,
 * RemoveItem and InsertRemoveItemList apply item changes as five-int records [type, uid, index,
 * grade, count], which getItemInserts builds for shop purchases and postal rewards. BuyItemProc
 * and BuyItemAddCashProc chain these steps, write the results through PlayerStatusManager and
 * refresh open UI. The Load*LastUid methods must run before the matching New*Uid calls so that new
 * ids continue from the stored counters.
 */
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System;
using UnityEngine;

/// <summary>
/// A plain class, not a MonoBehaviour, so Unity never calls Start or Update on it; callers must
/// invoke them.
/// </summary>
public class PlayerBaseInformationManager {
	/// <summary>
	/// The instance is created on first access. Methods in this class that go through Instance
	/// rather than this reach the same object.
	/// </summary>
	public static PlayerBaseInformationManager Instance {
		get {
			if (instance == null) {
				instance = new PlayerBaseInformationManager();
			}

			return instance;
		}
	}

	/// <summary>
	/// Callback that BuyItemAddCashProc invokes after the products that add a postal entry. If it
	/// is null, that step is skipped.
	/// </summary>
	public Action loadPostalUIAction;

	/// <summary>
	/// Counters for locally issued ids. Each starts at 0 until the matching Load*LastUid call reads
	/// the stored value, and each New*Uid call pre-increments it.
	/// </summary>
	private int _itemLastUniqueId;
	private int _postalLastUniqueId;
	private int _rankingLastUniqueId;

	private int user_id;
	private string user_name;
	public int exp;
	public int cash;
	public int gold;
	public int friendPoint;
	private int ap;
	/// <summary>
	/// Absolute Unix-time timestamp at which AP charging completes. loadUserInfo sets it only when
	/// the server sends a positive remaining time.
	/// </summary>
	private double apChargeTime = 0;
	public int maxNormalStageDifficulty = 0;
	public int adCount = 0;
	/// <summary>
	/// AP value captured just before InsertItem adds AP, so callers can compare the old and new
	/// amounts.
	/// </summary>
	public int preApVal = 0;
	public int normalStageNewRankingUid = 0;
	
	public List< PlayerCharacter > playerCharacList = new List<PlayerCharacter> ();
	/// <summary>
	/// Each slot holds an inventory uid. GetEquipedWeapons treats any value of 0 or less as an
	/// empty slot.
	/// </summary>
	public int[] weaponList = new int[Constants.WEAPON_SLOT_COUNT];
	public int[] artifactList = new int[Constants.ARTIFACT_SLOT_COUNT];
	public short inventorySize = 0;
	public List< PlayerInventory > inventory = new List<PlayerInventory>();
	public List< FriendInformation > userFriendList = new List< FriendInformation >();
	public List< FriendInformation > userFriendRequestList = new List< FriendInformation >();
	/// <summary>
	/// Keyed by the item's position in the received array (0, 1, 2, ...). InsertItem and RemoveItem
	/// only change counts for keys that already exist.
	/// </summary>
	public Dictionary<int, int> lobbyItem = new Dictionary<int, int> ();
	/// <summary>
	/// Keyed by postal id. loadPostal replaces the whole dictionary, while BuyItemAddCashProc adds
	/// entries under locally issued ids.
	/// </summary>
	public Dictionary<int, Postal> postalList = new Dictionary<int, Postal> ();
	public Dictionary<int, UserQuest> questList = new Dictionary<int, UserQuest>();
	public UserGuild guildInfo = new UserGuild ();
    public PlayerStageInfo currentStageInfo = new PlayerStageInfo();

    public int stageRewardGold;
    public int stageRewardExp;

    /// <summary>
    /// Three stage records. loadStageRecord replaces this array with the received one only when its
    /// length is exactly 3.
    /// </summary>
    public int[] maxScores = new int[3];
    /// <summary>
    /// Indices of shop elements that have a purchase limit and have already been bought.
    /// CheckLimitPurchase adds each index at most once.
    /// </summary>
    public List<int> limitPurchaseList = new List<int>();

    /// <summary>
    /// Per shop element index, the date stored by CheckLimitedPurchase at its latest purchase.
    /// reset() does not clear this dictionary.
    /// </summary>
    public Dictionary<int, DateTime> lastLimitedPurchaseTimeInfos = new Dictionary<int, System.DateTime>();

    public List<SpecialDungeonInfo> specialDungeonInfoList = new List<SpecialDungeonInfo>();

    public List<int> stageRewardItemList = new List<int>();

	public void Start()
	{
		// Start only clears state; the actual data arrives later through the load* methods.
		reset ();
	}
	
	public void Update()
	{
		
	}

	/// <summary>
	/// Returns every value to its empty state while keeping the same collection objects, so
	/// references held elsewhere still point at live lists. The uid counters,
	/// lastLimitedPurchaseTimeInfos and loadPostalUIAction are not touched here.
	/// </summary>
	public void reset()
	{
		user_id = 0;
		user_name = string.Empty;
		ap = 0;
		apChargeTime = 0;
		exp = 0;
		cash = 0;
		gold = 0;
		friendPoint = 0;
		inventorySize = 0;
		maxNormalStageDifficulty = 0;
		adCount = 0;
		preApVal = 0;
		normalStageNewRankingUid = 0;

		playerCharacList.Clear ();
		// Zeroing marks every slot empty, because the equip lookups skip values of 0 or less.
		Array.Clear (weaponList, 0, Constants.WEAPON_SLOT_COUNT);
		Array.Clear (artifactList, 0, Constants.ARTIFACT_SLOT_COUNT);
		inventory.Clear ();
		userFriendList.Clear ();
		userFriendRequestList.Clear();
		lobbyItem.Clear ();
		postalList.Clear ();
		questList.Clear ();
		guildInfo.reset ();
		currentStageInfo.reset ();
        Array.Clear(maxScores, 0, 3);
        limitPurchaseList.Clear();

        specialDungeonInfoList.Clear();

        // Stage reward totals are cleared through the same method callers use between stages.
        ResetStageReward();
	}

    /// <summary>
    /// Clears the gold, exp and item rewards accumulated for the current stage.
    /// </summary>
    public void ResetStageReward() {
        stageRewardGold = 0;
        stageRewardExp = 0;

        stageRewardItemList.Clear();
    }

	public int AP {
		get { return ap; }
		set { ap = value; }
	}

	public int USER_ID {
		get { return user_id; }
		set { user_id = value; }
	}

	public string USER_NAME {
		get { return user_name; }
		set { user_name = value; }
	}

	public double ApChargeTime
	{
		get { return apChargeTime; }
		set { apChargeTime = value; }
	}

	static PlayerBaseInformationManager instance;
	
	/// <summary>
	/// Reads the account fields in a fixed order and stops with false at the first missing key;
	/// fields read before that point keep their new values. Numeric fields go through ToString and
	/// Parse, so boxed numbers and numeric strings both work, but non-numeric text throws.
	/// user_name and friendPoint are not set here.
	/// </summary>
	public bool loadUserInfo( Dictionary<string, object> data )
	{
		object d = null;
		data.TryGetValue ("user_id", out d);
		if (d == null) {
			return false;
		}
		user_id = int.Parse (d.ToString ());

		data.TryGetValue ("exp", out d);
		if( d == null )
		{
			return false;
		}
		exp = int.Parse( d.ToString() );

		data.TryGetValue ("cash", out d);
		if (d == null) {
			return false;
		}
		cash = int.Parse (d.ToString ());

		data.TryGetValue ("gold", out d);
		if (d == null) {
			return false;
		}
		gold = int.Parse (d.ToString ());

		data.TryGetValue ("inventory_size", out d);
		if (d == null) {
			return false;
		}
		inventorySize = short.Parse( d.ToString() );
		
		data.TryGetValue ("max_stage_difficulty", out d);
		if (d == null) {
			return false;
		}
		maxNormalStageDifficulty = int.Parse( d.ToString() );

		data.TryGetValue ("ap", out d);
		if (d == null) {
			return false;
		}
		ap = int.Parse (d.ToString ());

		data.TryGetValue ("remain_second", out d);
		if (d == null) {
			return false;
		}
		// remain_second is relative, so it is turned into an absolute time. Example: if now is
		// 1,000,000 and v is 300, ApChargeTime becomes 1,000,300. When v is 0 or less, the
		// previous ApChargeTime is kept.
		double v = double.Parse (d.ToString ());
		if (v > 0)
		{
			ApChargeTime = CartonUnityHelper.ConvertToUnixTimeStamp(System.DateTime.Now) + v;
		}

		data.TryGetValue ("charac_count", out d);
		if (d == null) {
			return false;
		}
		// A direct unboxing cast, so the value must be a boxed int exactly; a string or long here
		// throws InvalidCastException.
		int characCount = (int)d;

		data.TryGetValue ("charac_info", out d);
		// Characters are appended to playerCharacList without clearing it first, so reloading
		// without reset() produces duplicates.
		if (!loadCharacter (characCount, (Dictionary<string, object>[])d)) {
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Loops characCount times rather than over the array length, so the array must hold at least
	/// characCount entries. On failure, characters already appended stay in the list.
	/// </summary>
	public bool loadCharacter( int characCount, Dictionary<string, object>[] characList )
	{
		if( playerCharacList == null )
		{
			return false;
		}
		
		Dictionary<string, object> charac = null;
		object value = null;
		for (int i = 0; i < characCount; i++) 
		{
			PlayerCharacter newData = new PlayerCharacter();
			if( newData == null )
			{
				return false;
			}

			charac	= characList[i];

			charac.TryGetValue ("charac_id", out value);
			if (value == null) {
				return false;
			}
			newData.index = int.Parse (value.ToString ());

			charac.TryGetValue ("charac_level", out value);
			if (value == null) {
				return false;
			}
			newData.level = short.Parse (value.ToString ());

			playerCharacList.Add (newData);
		}
		
		return true;
	}

	/// <summary>
	/// Expects "data" to be an object[] with exactly three elements; only elements 0 and 1 are
	/// read. Element 0 fills the friend list with IsRecommended false, and element 1 fills the
	/// request list with IsRecommended true. A sub-list that is not an object[] is skipped, and
	/// both lists are appended to, not replaced.
	/// </summary>
	public bool loadFriend( Dictionary<string, object> recvFriendData )
	{
		if (userFriendList == null) {
			return false;
		}

		object value = null;
		recvFriendData.TryGetValue ("data", out value);
		if (value == null) {
			return false;
		}

		object[] dList = value as object[];
		if (dList == null) {
			return false;
		}

		if (dList.Length != 3) {
			return false;
		}

		FriendInformation friendInfo = null;
		
		object[] friendList = dList[0] as object[];
		if (friendList != null) {
			foreach (object d in friendList) {
				friendInfo = new FriendInformation ();
				CartonUnityHelper.GetFrontUserInfo (out friendInfo.userInfo, d);
				friendInfo.IsRecommended = false;
				userFriendList.Add (friendInfo);
			}
		}

		object[] requestList = dList[1] as object[];
		if (requestList != null) {
			foreach (object d in requestList) {
				friendInfo = new FriendInformation ();
				CartonUnityHelper.GetFrontUserInfo (out friendInfo.userInfo, d);
				friendInfo.IsRecommended = true;
				userFriendRequestList.Add(friendInfo);
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Each entry must be an int[] of at least four values: uid, item index, equipment grade and
	/// exp. For example, [101, 5, 2, 30] adds the item with uid 101, index 5, grade 2 and exp 30.
	/// Entries are appended, and entries before a malformed one stay in the list.
	/// </summary>
	public bool loadInventory( object recvInventoryData )
	{
		if (recvInventoryData == null) {
			return false;
		}
		
		object[] inventoryList = recvInventoryData as object[];
		if (inventoryList == null) {
			return false;
		}
		
		for (int i = 0; i < inventoryList.Length; i++) 
		{
			int[] item = inventoryList[i] as int[];
			if( item == null )
			{
				return false;
			}

			PlayerInventory playerInventory = new PlayerInventory();
			if( playerInventory == null )
			{
				return false;
			}
			
			playerInventory.uid				= item[0];
			playerInventory.index			= item[1];
			playerInventory.equipmentGrade	= item[2];
			playerInventory.exp				= item[3];

			inventory.Add (playerInventory);
		}
		
		return true;
	}

	/// <summary>
	/// Accepts only an int[] whose length equals the slot count. When rejected, weaponList keeps
	/// its previous contents.
	/// </summary>
	public bool loadWeaponList( object recvWeaponListData )
	{
		if (recvWeaponListData == null) {
			return false;
		}
		
		int[] weaponIndexList = recvWeaponListData as int[];

		if (weaponIndexList == null) {
			return false;
		}
		
		if (weaponIndexList.Length != Constants.WEAPON_SLOT_COUNT) {
			return false;
		}
		
		for (int i = 0; i < Constants.WEAPON_SLOT_COUNT; i++) {
			weaponList[i] = weaponIndexList[i];
		}
		
		return true;
	}

	/// <summary>
	/// Same rule as loadWeaponList: the length must match exactly, and weaponList-style slot values
	/// are copied in place.
	/// </summary>
	public bool loadArtifactList( object recvArtifactListData )
	{
		if (recvArtifactListData == null) {
			return false;
		}
		
		int[] artifactUidList = recvArtifactListData as int[];
		if( artifactUidList == null )
		{
			return false;
		}
		
		if( artifactUidList.Length != Constants.ARTIFACT_SLOT_COUNT )
		{
			return false;
		}
		
		for( int i=0; i < Constants.ARTIFACT_SLOT_COUNT; i++ )
		{
			artifactList[i] = artifactUidList[i];
		}
		
		return true;
	}


	/// <summary>
	/// Dictionary.Add throws if a key already exists, so lobbyItem must be empty (for example after
	/// reset()) before this runs.
	/// </summary>
	public bool loadLobbyItem( object recvLobbyItemData )
	{
		if( recvLobbyItemData == null )
		{
			return false;
		}
		
		int[] items = recvLobbyItemData as int[];
		if( items == null )
		{
			return false;
		}
		
		for( int i=0; i < items.Length; i++ )
		{
			lobbyItem.Add( i, items[i] );
		}
		return true;
	}
	
	/// <summary>
	/// Replaces all postals. Each entry must be an object[] of seven values in this order: id,
	/// string index, item type, item index, grade, count and delete time. A non-array entry throws
	/// on the cast, and a repeated id throws on Add.
	/// </summary>
	public bool loadPostal( IEnumerable recvPostalData )
	{
		postalList.Clear ();
		
		foreach (object data in recvPostalData) {
			
			object[] postalData = (object[])data;
			
			Postal postal = new Postal ();
			if (postal == null) { 
				return false;
			}
			
			int count = 0;
			
			int blockPostalId = int.Parse(postalData [count++].ToString());
			postal.stringIndex = int.Parse(postalData [count++].ToString());
			postal.item_type = int.Parse(postalData [count++].ToString());
			postal.item_index = int.Parse(postalData [count++].ToString());
			postal.item_grade = int.Parse(postalData [count++].ToString());
			postal.item_count = int.Parse(postalData [count++].ToString());
			postal.deleteTime = int.Parse(postalData [count++].ToString());
			
			postalList.Add (blockPostalId, postal);
		}
		
		return true;
	}

	public bool loadQuest(IEnumerable recvQuestData)
	{
		// The recorder is reset before loading, so its quest progress mirrors exactly what this
		// call adds.
		Recorder.In.Reset ();
		foreach (object data in recvQuestData) 
		{
			Dictionary<string, object> questData	= data as Dictionary<string, object> ;
			if( questData == null )
			{
				return false;
			}

			object value;
			questData.TryGetValue("quest_id", out value);
			int questId				= int.Parse( value.ToString() );
			UserQuest questInfo		= new UserQuest();
			if(questInfo == null)
			{
				return false;
			}

			questData.TryGetValue("quest_value", out value);
			questInfo.questValue = int.Parse (value.ToString ());
			questData.TryGetValue("current_step", out value);
			questInfo.currentStep = int.Parse (value.ToString ());
			
			// questList is not cleared here, so a quest id that is already present makes Add
			// throw.
			questList.Add (questId, questInfo);

			Recorder.In.loadProgressQuest(questId, questInfo.currentStep, questInfo.questValue, false);
		}
		
		return true;
	}

    /// <summary>
    /// Only the first element of the received array is used, converted to text as the stage key.
    /// </summary>
    public void loadStageInfo(object recvData)
	{
        object[] recvArray = (object[])recvData;
        string stageKey = recvArray[0].ToString();
        currentStageInfo.stageKey = stageKey;
	}

    /// <summary>
    /// Rebuilds the list from strings of the form "id_x_y". For example, "3_1.5_2" becomes
    /// SpecialDungeonInfo(3, 1.5, 2.0). A null or empty input leaves the list empty, strings that
    /// do not split into exactly three parts are skipped, and non-numeric parts throw.
    /// </summary>
    public void loadSpecialDungeonInfo(object recvData)
    {
        specialDungeonInfoList.Clear();

        if (recvData == null)
        {
            return;
        }

        string[] recvArray = recvData as string[];
        if (recvArray == null || recvArray.Length <= 0)
        {
            return;
        }
 
        foreach (var data in recvArray)
        {
            var d = data.Split('_');
            
            if (d == null || d.Length != 3)
            {
                continue;
            }

            specialDungeonInfoList.Add(new SpecialDungeonInfo(int.Parse(d[0].ToString()), double.Parse(d[1].ToString()), double.Parse(d[2].ToString())));
        }
    }

	/// <summary>
	/// Each numeric field is checked with an as int? test, so it must be a boxed int; a numeric
	/// string is rejected. A guildIndex of 0 or less means no guild, and the remaining fields are
	/// not read. Members are appended to the existing member list.
	/// </summary>
	public bool loadGuildInfo( Dictionary<string, object> guildData )
	{
		object value = null;
		guildData.TryGetValue ("index", out value);
		if (value as int? == null)
		{
			return false;
		}
		guildInfo.guildIndex = int.Parse (value.ToString());

		if (guildInfo.guildIndex > 0)
		{
			guildData.TryGetValue("name", out value);
			guildInfo.guildName = value as string;
			if (guildInfo.guildName == null)
			{
				return false;
			}

			guildData.TryGetValue("grade", out value);
			if (value as int? == null)
			{
				return false;
			}
			guildInfo.guildGrade = int.Parse (value.ToString());

			guildData.TryGetValue("master", out value);
			if (value as int? == null)
			{
				return false;
			}
			guildInfo.master = int.Parse (value.ToString());

			guildData.TryGetValue("member", out value);
			if ((value is object[]) == false)
			{
				return false;
			}

			object[] memberList = value as object[];
			for (int i=0; i<memberList.Length; ++i)
			{
				object v = memberList[i];
				// Entries that are not dictionaries are skipped silently, while a dictionary with
				// a missing or mistyped field makes the whole load return false.
				Dictionary<string, object> member = (v as Dictionary<string, object>);
				if (member == null)
				{
					continue;
				}

				GuildMember sMember = new GuildMember();
				if (sMember == null)
				{
					return false;
				}

				object value2 = null;

				member.TryGetValue("user_id", out value2);
				if (value2 as int? == null)
				{
					return false;
				}
				int user_id = int.Parse(value2.ToString());

				member.TryGetValue("user_name", out value2);
				if (value2 is string ==  false)
				{
					return false;
				}
				string user_name = value2 as string;

				member.TryGetValue("member_grade", out value2);
				if (value2 as int? == null)
				{
					return false;
				}
				GuildMemberGrade member_grade = (GuildMemberGrade)(int.Parse(value2.ToString()));

				if (addGuildMember(user_id, user_name, member_grade) == false)
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Sets up a newly created guild from the server reply, making the current player both master
	/// and the first member, using USER_ID and USER_NAME.
	/// </summary>
	public bool createGuild( Dictionary<string, object> guildData )
	{
		object value = null;
		guildData.TryGetValue ("guild_id", out value);
		if (value as int? == null)
		{
			return false;
		}
		guildInfo.guildIndex = int.Parse (value.ToString());

		guildData.TryGetValue("guild_name", out value);
		if (value is string == false)
		{
			return false;
		}
		guildInfo.guildName = value.ToString();

		guildInfo.master = USER_ID;

		if (addGuildMember(USER_ID, USER_NAME, GuildMemberGrade.master) == false)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Appends a member without checking for an existing entry with the same user_id.
	/// </summary>
	public bool addGuildMember(int user_id, string userName, GuildMemberGrade memberGrade)
	{
		GuildMember addMember = new GuildMember();
		if (addMember == null)
		{
			return false;
		}
		
		addMember.frontInfo.user_id = user_id;
		addMember.frontInfo.user_name = userName;
		addMember.memberGrade = memberGrade;

		guildInfo.memberList.Add(addMember);

		return true;
	}

    /// <summary>
    /// "record" must be an int[] of length 3 and is stored by reference as maxScores.
    /// "purchase_info" must be present; if it is not an int[], nothing is added, but the call still
    /// succeeds. Purchase indices are appended to limitPurchaseList.
    /// </summary>
    public bool loadStageRecord(Dictionary<string, object> resultData)
    {
        object v;
        resultData.TryGetValue("record", out v);
        if(v == null)
        {
            return false;
        }

        int[] arrRecord = v as int[];
        if(arrRecord == null || arrRecord.Length != 3)
        {
            return false;
        }
        maxScores = arrRecord;

        resultData.TryGetValue("purchase_info", out v);
        if (v == null)
        {
            return false;
        }

        int[] purchaseInfo = v as int[];
        if (purchaseInfo != null)
        {
            for(int i=0;i<purchaseInfo.Length;i++)
            {
                limitPurchaseList.Add(purchaseInfo[i]);
            }
        }
        return true;
    }

	public bool removePlayerInventoryItemByUid(int uid)
	{
        // Only the first item with a matching uid is removed.
        int index = inventory.FindIndex(x => x.uid == uid);
        if (index < 0)
        {
            return false;
        }

        inventory.RemoveAt(index);

        return true;
	}

	public PlayerInventory getPlayerInventoryItemByUid(int uid)
	{
        // Returns null when no item has the given uid.
        return inventory.Find(x => x.uid == uid);
	}

	/// <summary>
	/// Returns 0 when the player does not own a character with this id.
	/// </summary>
	public int getCharacterLevelByChararcterId( int id )
	{
		foreach( PlayerCharacter playerChar in playerCharacList )
		{
			if( playerChar.index == id )
			{
				return playerChar.level;
			}
		}
		
		return 0;
	}

    public void UpdateCharacterLevel(int id, short lv)
    {
        int index = playerCharacList.FindIndex(x => x.index == id);
        if (index < 0)
        {
            return;
        }

        // The previous level is read before the overwrite, because the achievement check compares
        // the old and new values.
        int prevLv = playerCharacList[index].level;
        int currentLv = lv;

        playerCharacList[index].level = lv;

        int charMaxLv = 60;
        // Fires only on the step from 59 to exactly 60. A jump such as 58 to 60, or setting 60
        // again, does not count.
        if (prevLv == (charMaxLv - 1) && currentLv == charMaxLv)
        {
            GameAchievementType achiveType = GameAchievementType.None;

            // Ids 2 and 4 share one achievement, and ids 3 and 5 share another; any other id
            // leaves the type as None, so nothing is sent.
            switch (id)
            {
                case 2: 
                case 4:
                   achiveType = GameAchievementType.Nana_Mai_MaxLevel;
                    break;
                case 3:
				case 5:
                    achiveType = GameAchievementType.Mari_Nut_MaxLevel;
                    break;
            }

            if (achiveType != GameAchievementType.None)
            {
                CartonGpgHelper.IncrementingAchievement(achiveType, 1, false);
            }
        }
    }

	/// <summary>
	/// For etc items, index selects a currency through PresentType, and unknown indices are
	/// ignored. Weapons and artifacts need a base item from UIInventory, otherwise nothing is
	/// added. Lobby items only increase counts for keys that already exist.
	/// </summary>
	public void InsertItem(ItemType type, int uid, int index, int grade, int count, bool inventoryRefesh = true)
	{
		switch( type )
		{
			case ItemType.etc:
			switch(index)
			{
				case (int)PresentType.ap:
				preApVal = ap;
				ap += count;
				UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.ap);
				break;
				case (int)PresentType.friendPoint:
				friendPoint += count;
				break;
				case (int)PresentType.cash:
				cash += count;
				UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.cash);
				break;
				case (int)PresentType.gold:
				gold += count;
				UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.gold);
				break;
			}
			break;
			
			case ItemType.weapon:
			case ItemType.artifact:
			if( type == ItemType.artifact ) {
				// An artifact's grade comes from its base data when that container exists, and
				// overrides the grade passed in.
				grade = ArtifactBaseInfoContainer.Instance != null ? ArtifactBaseInfoContainer.Instance.getGrade(index) : grade;
			}
			InventoryBaseItem baseItem = UIInventory.Instance.GetBaseItem( index );
			if( baseItem == null )
			{
				return;
			}
			InventoryGameItem newItem = new InventoryGameItem( baseItem, type, uid, index, grade, count );
			if( newItem == null )
			{
				return;
			}
			
			PlayerInventory item 	= new PlayerInventory();
            // A uid of 0 or less means the caller supplied none, so a fresh one is issued and the
            // counter is saved right away.
            item.uid				= (uid > 0 ? uid : NewItemUid(true) );
			item.index				= index;
			item.equipmentGrade		= grade;
			item.exp				= 0;
			inventory.Add( item );
			
			// Batch callers pass false and refresh once at the end instead of after every item.
			if( inventoryRefesh && UIInventory.Instance != null) {
				UIInventory.Instance.Refresh(false);
			}
			break;
			
			case ItemType.lobby_item:
			if( lobbyItem.ContainsKey( index ) )
			{
				lobbyItem[ index ] += count;
			}
			break;
		}
	}
	
	/// <summary>
	/// The mirror of InsertItem. AP is not handled among the etc cases, and currencies are
	/// decreased without a lower bound. Weapons and artifacts are removed by uid alone, and the UI
	/// is refreshed only if the removal found the item.
	/// </summary>
	public void RemoveItem(ItemType type, int uid, int index, int grade, int count, bool inventoryRefesh = true)
	{
		switch( type )
		{
			case ItemType.etc:
			switch(index)
			{
				case (int)PresentType.friendPoint:
				friendPoint -= count;
				break;
				case (int)PresentType.cash:
				cash -= count;
				UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.cash);
				break;
				case (int)PresentType.gold:
				gold -= count;
				UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.gold);
				break;
				default:
				break;
			}
			break;
			
			case ItemType.weapon:
			case ItemType.artifact:
			if( removePlayerInventoryItemByUid(uid) == false )
			{
				break;
			}
			
			if( inventoryRefesh && UIInventory.Instance != null)
			{
				UIInventory.Instance.Refresh(false);
			}
			break;
			
			case ItemType.lobby_item:
			if( lobbyItem.ContainsKey( index ) )
			{
				lobbyItem[ index ] -= count;
			}
			break;
		}
	}

	/// <summary>
	/// Each entry must be an int[] of five values: type, uid, index, grade, count. Non-array
	/// entries are skipped. Per-item refresh is turned off and the inventory UI refreshes once
	/// after the loop; a null or non-array input does nothing at all.
	/// </summary>
	public void InsertRemoveItemList( object itemList, bool insertFlag )
	{
		object[] updateDataList = itemList as object[];
		
		if( updateDataList != null ) 
		{
			for( int i=0; i < updateDataList.Length; ++i )
			{
				int[] updateData = updateDataList[i] as int[];
				if( updateData != null ) 
				{
					ItemType type = (ItemType)updateData[0];
					int uid = updateData[1];
					int index	= updateData[2];
					int grade	= updateData[3];
					int count	= updateData[4];
					
					if( insertFlag )
					{
						InsertItem( type, uid, index, grade, count, false );
					}
					else
					{
						RemoveItem( type, uid, index, grade, count, false );
					}
				}
			}
			
			if( UIInventory.Instance != null)
			{
				UIInventory.Instance.Refresh(false);
			}
		}
	}

	/// <summary>
	/// The result has one element per slot, which is null where the slot is empty or its uid is not
	/// in the inventory.
	/// </summary>
	public PlayerInventory[] GetEquipedWeapons()
	{
		if( weaponList == null )
		{
			return null;
		}
		
		PlayerInventory[] itemList = new PlayerInventory[ Constants.WEAPON_SLOT_COUNT ];
		
		for( int i=0 ; i < Constants.WEAPON_SLOT_COUNT; ++i)
		{
			if( weaponList[i] <= 0 )
			{
				continue;
			}
			
			itemList[i]	= getPlayerInventoryItemByUid( weaponList[i] );
		}
		
		return itemList;
	}

	public PlayerInventory[] GetEquipedArtifacts()
	{
		if( artifactList == null )
		{
			return null;
		}
		
		PlayerInventory[] itemList = new PlayerInventory[ Constants.ARTIFACT_SLOT_COUNT ];
		
		for( int i=0 ; i < Constants.ARTIFACT_SLOT_COUNT; ++i)
		{
			if( artifactList[i] <= 0 )
			{
				continue;
			}
			
			itemList[i]	= getPlayerInventoryItemByUid( artifactList[i] );
		}
		return itemList;
	}

	/// <summary>
	/// Continues if the element is in the equipment category, or, for other categories, if the
	/// result popup exists and reports a cash draw for it. Each insert with a known base item is
	/// shown in the popup; entries that are not int[] or have no base item are skipped.
	/// </summary>
	public bool CheckShopRandomEquipResult( int shopIndex, object inserts )
	{
        if(ShopContainer.Instance == null)
        {
            return false;
        }
		ShopElement shopResult 	= ShopContainer.Instance.GetElement( shopIndex );
		UIShopRandomEquipResult resultPopup 	= (UIShopRandomEquipResult)GameObject.FindObjectOfType(typeof(UIShopRandomEquipResult)) as UIShopRandomEquipResult;
        if (shopResult == null || shopResult.category != ShopCategory.equipment)
        {
            if (shopResult == null || resultPopup == null || resultPopup.IsCashDraw(shopResult.index) == false)
            {
                return false;
            }
        }

		object[] updateDataList = inserts as object[];
		if( updateDataList == null )
		{
			return false;
		}
		
		for( int i=0; i < updateDataList.Length; ++i )
		{
			int[] updateData = updateDataList[i] as int[];
			if( updateData == null )
			{
				continue;
			}
			
			ItemType type	= (ItemType)updateData[0];
			int uid			= updateData[1];
			int index		= updateData[2];
			int grade		= updateData[3];
			int count		= updateData[4];
			InventoryBaseItem baseItem	= (UIInventory.Instance != null) ? UIInventory.Instance.GetBaseItem( index ) : null;
			if( baseItem == null )
			{
				continue;
			}
			
			InventoryGameItem newItem = new InventoryGameItem( baseItem, type, uid, index, grade, count );
			if( resultPopup != null )
			{
				resultPopup.Show( newItem, shopResult.index );
			}
		}
		
		return true;
	}

    /// <summary>
    /// Records a limited element's index once, then refreshes the shop list if one is on screen.
    /// </summary>
    public void CheckLimitPurchase(int shopIdx)
    {
        ShopElement element = ShopContainer.Instance.GetElement(shopIdx);
        if (element == null)
        {
            return;
        }

        if (element.limit_purchase > 0 && Instance.limitPurchaseList.FindIndex(x => x == element.index) < 0)
        {
            Instance.limitPurchaseList.Add(element.index);

            UIShopListManager shopList = GameObject.FindObjectOfType(typeof(UIShopListManager)) as UIShopListManager;
            if (shopList == null)
            {
                return;
            }

            shopList.Refresh();
        }
    }

    public void CheckLimitedPurchase(int shopIdx)
    {
        ShopElement element = ShopContainer.Instance.GetElement(shopIdx);
        if (element == null)
        {
            return;
        }

        if (element.limit_purchase <= 0)
        {
            return;
        }

        // The current UTC time is shifted nine hours, moved one month ahead and truncated to
        // midnight. For example, 22:00 on the 15th of a month gives midnight on the 15th of the
        // next month; AddMonths clamps days that do not exist, so the 31st can become the 30th or
        // earlier.
        var time = System.DateTime.UtcNow.AddHours(9).AddMonths(1);
        var baseTime = new System.DateTime(time.Year, time.Month, time.Day);

        if (!Instance.lastLimitedPurchaseTimeInfos.ContainsKey(element.index))
        {
            Instance.lastLimitedPurchaseTimeInfos.Add(element.index, baseTime);
        }
        else
        {
            Instance.lastLimitedPurchaseTimeInfos[element.index] = baseTime;
        }

        // The whole dictionary is stored and saved on each limited purchase.
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lastLimitedPurchaseTimeInfos, Instance.lastLimitedPurchaseTimeInfos);
        PlayerStatusManager.Instance.SaveData();

        UIShopListManager shopList = GameObject.FindObjectOfType(typeof(UIShopListManager)) as UIShopListManager;
        if (shopList == null)
        {
            return;
        }

        shopList.Refresh();
    }

    /// <summary>
    /// Must run before NewItemUid; otherwise the counter is still 0 and the next uid is 1.
    /// </summary>
    public void LoadItemLastUid()
    {
        _itemLastUniqueId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.itemLastUniqueId);
        PlayerStatusManager.Instance.SaveData();
    }

    /// <summary>
    /// Pre-increments the counter, so a stored value of 41 yields 42. With saveFlag false the value
    /// is only set in PlayerStatusManager, and writing it to storage waits for a later SaveData.
    /// </summary>
    public int NewItemUid(bool saveFlag = true)
    {
        int newUid = ++_itemLastUniqueId;
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.itemLastUniqueId, newUid);

        if (saveFlag)
        {
            PlayerStatusManager.Instance.SaveData();
        }
        return newUid;
    }

    /// <summary>
    /// Loads the postal counter the same way LoadItemLastUid loads the item counter.
    /// </summary>
    public void LoadPostalLastUid()
    {
        _postalLastUniqueId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.postalLastUniqueId);
        PlayerStatusManager.Instance.SaveData();
    }

    /// <summary>
    /// Issues postal ids; BuyItemAddCashProc uses them as postalList keys.
    /// </summary>
    public int NewPostalUid(bool saveFlag = true)
    {
        int newUid = ++_postalLastUniqueId;
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.postalLastUniqueId, newUid);

        if (saveFlag)
        {
            PlayerStatusManager.Instance.SaveData();
        }
        return newUid;
    }

    /// <summary>
    /// Loads the ranking counter from PlayerStatusManager.
    /// </summary>
    public void LoadRankingLastUid()
    {
        _rankingLastUniqueId = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.rankingLastUniqueId);
        PlayerStatusManager.Instance.SaveData();
    }

    /// <summary>
    /// Issues ranking ids from the counter loaded by LoadRankingLastUid.
    /// </summary>
    public int NewRankingUid(bool saveFlag = true)
    {
        int newUid = ++_rankingLastUniqueId;
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rankingLastUniqueId, newUid);

        if (saveFlag)
        {
            PlayerStatusManager.Instance.SaveData();
        }
        return newUid;
    }

    /// <summary>
    /// Builds cost records and reward records, checks inventory space for equipment, applies
    /// rewards first and then costs, saves gold, cash and inventory, updates the relevant UI, and
    /// records the limited purchase. With freeFlag true, no cost record is built.
    /// </summary>
    public void BuyItemProc(int index, bool freeFlag = false)
    {
        if (index <= 0)
        {
            return;
        }

        ShopElement element = ShopContainer.Instance.GetElement(index);
        if (element == null)
        {
            return;
        }

        List<object> insertList = new List<object>();
        List<object> removeList = new List<object>();

        if (!freeFlag)
        {
            switch ((PriceType)element.price_type)
            {
                case PriceType.gold:
                    // The etc index values 1 and 2 are matched in RemoveItem's etc switch against
                    // PresentType members, selecting which currency is reduced.
                    removeList.Add(new int[] { (int)ItemType.etc, 0, 1, 0, element.price_value });
                    break;

                case PriceType.cash:
                    removeList.Add(new int[] { (int)ItemType.etc, 0, 2, 0, element.price_value });
                    break;

                default:
                    return; // 未定義の購入タイプ
            }
        }

        insertList = getBuyItemInserts(element);

        int equipItemCount = 0;
        // Only weapons and artifacts take inventory slots, so only they count against the free
        // space.
        foreach (var data in insertList)
        {
            int[] d = data as int[];
            if (d == null)
            {
                continue;
            }

            switch ((ItemType)d[0])
            {
                case ItemType.weapon:
                case ItemType.artifact:
                    equipItemCount++;
                    break;
            }

        }

        // インベントリの空き数を取得
        if (equipItemCount > UIInventory.Instance.GetEmptySlotCount())
        {
            UIMessageBox.showAddInvenSlot();
            return;
        }

        // マスターデータ更新
        InsertRemoveItemList(insertList.ToArray(), true);
        InsertRemoveItemList(removeList.ToArray(), false);

        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gold, Instance.gold);
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.cash, Instance.cash);
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.inventory, Instance.inventory);
        PlayerStatusManager.Instance.SaveData();

        // ローカル通知
        if (index == Constants.INDEX_SHOP_XML_BUY_RANDOMLOBBYITEM)
        {
            UIRandomLobbyItem lobbyItem = GameObject.FindObjectOfType(typeof(UIRandomLobbyItem)) as UIRandomLobbyItem;
            if( lobbyItem != null)
            {
                lobbyItem.UpdateRandomLobbyItemInformation();
            }
        }
        else if(!Instance.CheckShopRandomEquipResult(index, insertList.ToArray()))
        {
            //何もしない
        }

        CheckLimitedPurchase(element.index);
    }

    /// <summary>
    /// Returns an empty list for an unknown postal id. Equipment rewards are issued new item uids
    /// when this runs.
    /// </summary>
    public List<object> GetPostalItemInserts(int postalId)
    {
        Postal postal;
        if (!postalList.TryGetValue(postalId, out postal))
        {
            return new List<object>();
        }

        return getItemInserts(postal.item_type, postal.item_index, postal.item_grade, postal.item_count);
    }

    private List<object> getBuyItemInserts(ShopElement element)
    {
        return getItemInserts((int)element.item_type, element.item_index, element.item_grade, element.item_count);
    }

    /// <summary>
    /// Turns one reward description into five-int insert records. Random boxes give at most one
    /// record, item boxes give one per contained item, weapons and artifacts give one with a new
    /// uid, and anything else gives a plain count record.
    /// </summary>
    private List<object> getItemInserts(int itemType, int itemIndex, int itemGrade, int itemCount)
    {
        List<object> insertList = new List<object>();

        switch (itemType)
        {
            case (int)ItemType.random_box:
                // ランダムボックス
                RandomBoxItemElement randomBoxItemListElement = RandomBoxItemXml.GetRandomBoxItem(itemIndex);
                if ( randomBoxItemListElement == null)
                {
                    return insertList;
                }

                // The roll is compared against cumulative probability bands. With probs 300000,
                // 500000 and 200000, the bands are [0,300000), [300000,800000) and
                // [800000,1000000), so a roll of 650000 picks the second item. If the probs sum to
                // less than the roll, nothing is added.
                int probIndex = UnityEngine.Random.Range(0, 1000000);
                int probMin = 0;
                int probMax = 0;

                foreach (var item in randomBoxItemListElement.items)
                {
                    probMin = probMax;
                    probMax += item.prob;

                    if (probIndex >= probMin && probIndex < probMax)
                    {
                        int newUid = Instance.NewItemUid(true);
                        insertList.Add(new int[] { (int)item.type, newUid, item.item_index, item.grade, item.count });
                        break;

                    }
                }

                break;

            case (int)ItemType.item_box:
                // アイテムボックス
                List<ItemBoxItemElement> itemBoxItemList = ItemBoxXml.GetItemBoxItems(itemIndex);
                foreach (var item in itemBoxItemList)
                {
                    switch (item.type)
                    {
                        case ItemType.weapon:
                        case ItemType.artifact:
                            int newBoxUid = NewItemUid(true);
                            insertList.Add(new int[] { (int)item.type, newBoxUid, item.item_index, item.grade, item.count });
                            break;

                        // Non-equipment box contents carry uid 0 and grade 0 and are applied by
                        // count.
                        default:                    
                            insertList.Add(new int[] { (int)item.type, 0, item.item_index, 0, item.count });
                            break;
                    }
                }
                break;

            case (int)ItemType.artifact:
            case (int)ItemType.weapon:
                // インベントリ追加アイテム
                int newItemUid = NewItemUid(true);
                // The count slot is 0 because each equipment insert creates a single inventory
                // record regardless of count.
                insertList.Add(new int[] { itemType, newItemUid, itemIndex, itemGrade, 0 });
                break;

            default:
                // 通常アイテム
                insertList.Add(new int[] { itemType, 0, itemIndex, 0, itemCount });
                break;
        }

        return insertList;
    }

    /// <summary>
    /// The SKU string must exactly match an InAppProductId member name, and that member's numeric
    /// value is used as the shop element index. No cost is removed here; the rewards are applied,
    /// certain products also add a postal entry, and the state is saved before the postal UI
    /// callback runs.
    /// </summary>
    public void BuyItemAddCashProc(string strSkuId)
    {
        if (!Enum.IsDefined(typeof(InAppProductId), strSkuId))
        {
            return;
        }

        InAppProductId sku_name = (InAppProductId)Enum.Parse(typeof(InAppProductId), strSkuId);
        ShopElement element = ShopContainer.Instance.GetElement((int)sku_name);
        if (element == null)
        {
            return;
        }

        List<object> insertList = getBuyItemInserts(element);

        // マスターデータ更新
        InsertRemoveItemList(insertList.ToArray(), true);

        // 指定のProductの時の特殊処理 
        switch (sku_name)
        {
            case InAppProductId.event_ruby_700_g15:
            case InAppProductId.event2_ruby_650_g19:
                // The new postal goes under a freshly issued and saved postal id, so it cannot
                // clash with the ids issued earlier by NewPostalUid.
                postalList.Add(NewPostalUid(), new Postal(20078, (int)ItemType.random_box, 100018, 0, 1, 0));

                break;
            case InAppProductId.event_ruby_1450_g30:
			case InAppProductId.event2_ruby_1370_g39:
                postalList.Add(NewPostalUid(), new Postal(20079, (int)ItemType.random_box, 100016, 0, 1, 0));
                break;
        }


        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gold, Instance.gold);
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.cash, Instance.cash);
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.inventory, Instance.inventory);
        // Unlike BuyItemProc, the postal list is also saved, because the switch above may have
        // added an entry.
        PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.postals, Instance.postalList);

        PlayerStatusManager.Instance.SaveData();


        // Covers the same four products that received a postal entry, so the postal UI reloads
        // only when the list has changed.
        switch ((InAppProductId)sku_name)
        {
            case InAppProductId.event_ruby_700_g15:
            case InAppProductId.event_ruby_1450_g30:
            case InAppProductId.event2_ruby_650_g19:
			case InAppProductId.event2_ruby_1370_g39:
                // ポスタルUIのロードを呼ぶ
                if(loadPostalUIAction != null )
                {
                    loadPostalUIAction();
                }
                break;
        }

        // The enum value doubles as the shop index, matching the lookup above.
        CheckLimitedPurchase((int)sku_name);
    }
}
