// Lobby tests (entry, reward settlement, equipment, inventory, weapon level-up, item menu, shop, cash purchase, message
// boxes, AP timer, panels), played through the lobby the example builds, and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using S = PlayerStatusManager.PlayerStatus;
using State = UIPanelOpenManager.panelOpenState;

/// <summary>
/// Lobby tests that need a fixed random draw swap the engine's random source, so this class also
/// re-implements IDisposable: xUnit then calls the explicit Dispose below, which restores the
/// source before the base cleanup runs.
/// </summary>
public class LobbyTests : GameTest, IDisposable
{
	/// <summary>
	/// Shorthand for the lobby's current panel state, read afresh on each use, so asserts see the
	/// state after the last tap or load.
	/// </summary>
	static State St { get { return UIPanelOpenManager.getPanelOpenState(); } }

	/// <summary>
	/// Only Next(int, int) is overridden, and it returns the stored value whatever the range, so a
	/// draw of Next(0, 1000000) with Fixed(800000) yields 800000; other Random members still draw
	/// normally.
	/// </summary>
	class Fixed : System.Random { int v; public Fixed(int v) { this.v = v; } public override int Next(int a, int b) { return v; } }
	/// <summary>
	/// Reflection writes the private static rng field of UnityEngine.Random, so every later draw in
	/// the game goes through r until it is replaced.
	/// </summary>
	static void Roll(System.Random r) { typeof(UnityEngine.Random).GetField("rng", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, r); }
	/// <summary>
	/// Restores an unseeded source first, since the static field outlives this test and would
	/// otherwise fix the draws of the next one.
	/// </summary>
	void IDisposable.Dispose() { Roll(new System.Random()); Dispose(); }

	// Saves what the start scene reads (items: index, grade, exp; uids from 1), taps Start and lands in the lobby.
	static void Enter(int cash, int gold, int exp, params int[] items)
	{
		// Items come as flat triples, so items.Length must be a multiple of three; a leftover
		// value would make items[i + 1] or items[i + 2] run past the end.
		List<PlayerInventory> inv = new List<PlayerInventory>();
		// uids run 1, 2, 3 in argument order, e.g. six values give uids 1 and 2, which tests later
		// address as Storage0 and Storage1.
		for (int i = 0; i < items.Length; i += 3) inv.Add(new PlayerInventory { uid = i / 3 + 1, index = items[i], equipmentGrade = items[i + 1], exp = items[i + 2] });
		M.setValue(S.cash, cash); M.setValue(S.gold, gold); M.setValue(S.exp, exp);
		// The last unique id is set to the item count, so the next item the game creates gets uid
		// Count + 1.
		M.setValue(S.inventory, inv); M.setValue(S.itemLastUniqueId, inv.Count);
		StartFromSave();
	}

	// Comes back from a normal easy stage with the given play values, as the game scene leaves them.
	static void Reward(int level, float score, int gold, int exp, params int[] boxes)
	{
		// The stage is loaded before the lobby so the reward screen reads this level; the stage
		// reward gold is fixed at 50 in every call.
		SceneManager.LoadStageInfo(new StageLevelInfo { _level = level });
		// Only the first of the three score slots carries the score; the clear state of 1 marks
		// the stage as cleared.
		M.setValue(S.gameScore, new[] { score, 0f, 0f }); M.setValue(S.gameGold, gold); M.setValue(S.gameStageClearState, 1);
		M.setValue(S.gameMaxCombo, 2); M.setValue(S.gameChainKill, 1);
		P.stageRewardItemList = new List<int>(boxes); P.stageRewardGold = 50; P.stageRewardExp = exp;
		// This load state makes the lobby open on the reward panel and settle the values set
		// above.
		M.setValue(S.sceneLobbyLoadState, LobbyScene.LoadState.reward);
		Load("Lobby");
	}

	[Fact]
	public void EnterByLoadState()
	{
		// AP 3, used just now, shows "3/5"; exp 150 shows "LV.2"; two items in the default 20
		// slots show "2/20".
		M.setValue(S.ap, 3); M.setValue(S.apLastUseTime, KoreaNow()); M.setValue(S.lastLoginTime, DateTime.Now);
		Enter(1234, 5678, 150, 1001, 1, 0, 2001, 1, 0);
		Assert.Equal(new[] { "1,234", "5,678", "3/5", "LV.2", "1 LV.1", "2/20" }, new[] { "Cash", "Gold", "Ap", "Level", "Character.selectedCharacterLabel", "StorageCount" }.Select(Text));
		Assert.True(St == State.lobby && On("LobbyPanel") && !On("StoragePanel") && On("ImageOk"));
		M.setValue(S.sceneLobbyLoadState, LobbyScene.LoadState.option);
		Load("Lobby");
		Assert.True(St == State.option && On("OptionPanel") && !On("LobbyPanel"));
		// Both exit states land in the plain lobby and leave the gold shown at the entered 5,678.
		foreach (LobbyScene.LoadState s in new[] { LobbyScene.LoadState.exitGame, LobbyScene.LoadState.exitFreePlay }) {
			M.setValue(S.sceneLobbyLoadState, s);
			Load("Lobby");
			Assert.True(St == State.lobby && On("LobbyPanel") && Text("Gold") == "5,678");
		}
	}

	[Fact]
	public void RewardSettlement()
	{
		M.setValue(S.ap, 2); M.setValue(S.apLastUseTime, KoreaNow());
		Enter(0, 0, 50);
		// 800000 is at or above 700000, so the box gives weapon 1001, which becomes the only item
		// and so gets uid 1.
		Roll(new Fixed(800000));	// box 100101: gold 100 below 700000, else weapon 1001
		Reward(1, 1000f, 500, 80, 100101);
		// gold 500 + 50 + ring 150 * 0.5 = 625, +1% (level 1) = 631; exp 80 + 30 * 0.5 = 95; score 1000 + 20 + 20, +1%
		Assert.Equal(new[] { 631, 145, 5, 1050 }, new[] { P.gold, P.exp, P.AP, P.maxScores[0] });
		// AP is full here although only 2 were saved: the reward settlement raises it to 5.
		Assert.Equal("5/5", Text("Ap"));
		Assert.Equal(1001, P.inventory.Single(x => x.uid == 1).index);
		Assert.Equal(1050, M.getValue<Dictionary<int, List<UIRankingInfo>>>(S.rankingInfos)[0].Single().score);
		// The shown gold label is the settled 631, not the 500 gathered in play.
		Assert.Equal(new[] { 1, 631, 1 }, new[] { 100001, 100002, 100019 }.Select(q => P.questList[q].questValue));
		Assert.True(St == State.reward && On("RewardItem"));
		Assert.Equal(new[] { "631", "95", "1,000", "1,050" }, new[] { "Reward.goldValueLabel", "Reward.expValueLabel", "Reward.scoreValueLabel", "Reward.totalScoreValueLabel" }.Select(Text));
		Find("RewardItem").SendMessage("OnPress", true);	// held: the tooltip
		EngineHost.Wait(0.5f);
		Assert.Equal("Blaster", Text("itemNameLabel"));
		UIRewardItemListManager list = Find("RewardItemList").GetComponent<UIRewardItemListManager>();
		// The recycler is added by the test so its enabled flag can be watched while the chests
		// open.
		UIScrollViewRecycle recycle = list.gameObject.AddComponent<UIScrollViewRecycle>();
		list.Refresh(); list.OpenAll();
		Assert.False(recycle.enabled);	// no recycling while the chests open
		// Deactivating and reactivating the list mid-opening must turn recycling back on, or it
		// would stay off.
		list.gameObject.SetActive(false); list.gameObject.SetActive(true);	// closed and opened again meanwhile
		Assert.True(recycle.enabled);
		Tap("RewardOkButton");
		Assert.True(St == State.lobby && On("LobbyPanel"));
	}

	[Fact]
	public void RewardCapsAndBonuses()
	{
		// Exp 177000 is level 60, so the level bonus is 50%.
		Enter(0, 0, 177000);	// level 60: the level bonus is capped at 50%
		Reward(1, 2000000f, 200000, 80);
		// Gold 200000 is cut to 100000, plus the 125 of the stage gold and ring, is 100125; times
		// 1.5 is 150187.5, kept as 150187.
		Assert.Equal(150187, P.gold);	// gold capped at 100000, + 125, + 50%
		Assert.Equal(1500000, P.maxScores[0]);	// score capped at 1000000 before the bonus
		// Gold and exp are zeroed so the second reward can be read on its own.
		P.exp = 0; P.gold = 0;
		M.randomLobbyItemIndex = (int)LobbyRandomItemType.GoldBonus;
		// Artifact slot 0 holds uid 9, which is added here as item 2001, the artifact that adds 1%
		// exp.
		P.artifactList[0] = 9; P.inventory.Add(new PlayerInventory { uid = 9, index = 2001, equipmentGrade = 1 });	// exp +1%
		Reward(1, 0f, 500, 185);
		Assert.Equal(new[] { 732, 202 }, new[] { P.gold, P.exp });	// 500 * 1.2 + 125, +1% (level); 185 + 15, +1% (artifact)
		Roll(new Fixed(800000));	// box 100101 gives weapon 1001
		int owned = P.inventory.Count;
		// A special stage with two boxes grants only one item, so the count grows by one, not two.
		SceneManager.LoadStageInfo(new StageLevelInfo { _type = StageType.special });
		P.stageRewardItemList = new List<int> { 100101, 100101 };
		M.setValue(S.sceneLobbyLoadState, LobbyScene.LoadState.reward);
		Load("Lobby");
		Assert.Equal(owned + 1, P.inventory.Count);	// a special stage grants one item
	}

	[Fact]
	public void Equipment()
	{
		// Three items give uids 1 to 3; the equip guide then asks for a weapon slot, and tapping
		// Weapon1 puts uid 1 there.
		Enter(0, 0, 0, 1001, 1, 0, 1002, 2, 0, 2001, 1, 0);
		Tap("Storage0"); Tap("EquipButton");
		Assert.True(On("EquipSlotGuide"));
		Tap("Weapon1");
		Assert.Equal(1, P.weaponList[1]);
		Assert.Equal("10", Text("Status.atkValueLabel"));
		Tap("Weapon1"); Tap("UnequipButton");
		Assert.Equal(0, P.weaponList[1]);
		Tap("ManagementButton"); Tap("AutoEquipButton");
		// The first three values are the weapon slots, the last three the artifact slots; -1 is a
		// locked artifact slot, 0 an open empty one.
		Assert.Equal(new[] { 2, 1, 0, 3, -1, -1 }, P.weaponList.Concat(P.artifactList));
		Assert.Equal("30", Text("Status.atkValueLabel"));
		Assert.Contains("[2,1,0]", PlayerPrefs.GetString("weaponSlots"));
		// After a save and a new start the attack is still 30, so the auto-equip result survives
		// the reload.
		StartFromSave();
		Assert.Equal("30", Text("Status.atkValueLabel"));
		Tap("ClearEquipButton");
		Assert.Equal(new[] { 0, 0, 0, 0, -1, -1 }, P.weaponList.Concat(P.artifactList));
		// Clearing equipment keeps all three items in storage.
		Assert.Equal("3/20", Text("StorageCount"));
	}

	[Fact]
	public void ExpandInventory()
	{
		// 15 cash less the 10 price leaves 5, and the slots grow from 20 to 25.
		Enter(15, 0, 0);
		Tap("ManagementButton"); Tap("AddStorageSlotButton");
		Assert.Equal("10", Text("priceLabel"));
		Tap("AmountOk");
		Assert.Equal(new[] { 25, 5 }, new[] { (int)P.inventorySize, P.cash });
		Assert.Equal(new[] { "25", "5" }, new[] { PlayerPrefs.GetString("inventorySize"), PlayerPrefs.GetString("cash") });
		Assert.Equal("0/25", Text("StorageCount"));
		Assert.True(On("MsgOk"));
	}

	[Fact]
	public void ExpandInventoryNotEnoughCashOrAtMax()
	{
		// With 5 cash the 10 price cannot be paid, so the size stays 20 and the add-cash box opens
		// instead.
		Enter(5, 0, 0);
		Tap("ManagementButton"); Tap("AddStorageSlotButton"); Tap("AmountOk");
		Assert.Equal(20, P.inventorySize);
		Tap("MsgOk");	// the add-cash box leads to the cash shop
		Assert.True(St == State.shop && On("ShopPanel"));
		// At the maximum size no price box opens, only the message box with the server's limit
		// message.
		P.inventorySize = Constants.COUNT_INVENSLOT_MAX;
		Load("Lobby");
		Tap("ManagementButton"); Tap("AddStorageSlotButton");
		Assert.True(On("MsgOk") && !On("AmountOk"));
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20028), Text("messageLabel"));
	}

	[Fact]
	public void WeaponLevelup()
	{
		// uid 1 is levelled with uids 2 and 3 as materials; afterwards a single item is left.
		Enter(0, 1000, 0, 1001, 1, 0, 1001, 1, 0, 1002, 2, 0);
		Tap("ManagementButton"); Tap("WeaponLevelupButton");
		Tap("Storage0"); Tap("Storage1"); Tap("Storage2");
		Assert.Equal("200", Text("weaponLevelupCostLabel"));	// level 1 price 100, two materials
		Tap("DoLevelupButton");
		Assert.Equal(800, P.gold);
		// Feed 100 for the grade-1 copy plus 200 for the grade-2 item gives exp 300, shown as
		// level 3.
		Assert.Equal(300, P.inventory.Single().exp);	// feed 100 + 200: level 3
		Assert.Equal("3", Text("weaponLevelupLevelCurrentValueLabel"));
		Assert.Contains("\"exp\":300", PlayerPrefs.GetString("inventory"));
	}

	[Fact]
	public void WeaponLevelupCapAndGold()
	{
		// 100 gold cannot pay two materials at 500 each, so tapping level-up changes nothing.
		Enter(0, 100, 0, 1001, 1, 900, 1002, 2, 0, 1001, 1, 0);
		Tap("ManagementButton"); Tap("WeaponLevelupButton");
		Tap("Storage0"); Tap("Storage1"); Tap("Storage2");
		Tap("DoLevelupButton");	// 2 x 500 gold: not enough, the button is off
		Assert.Equal(3, P.inventory.Count);
		Tap("Storage2");	// a picked material is put back
		P.gold = 500;
		Tap("Storage2"); Tap("Storage2"); Tap("DoLevelupButton");
		// The sum of 1100 is capped at 1000, grade 1's level 5; one material is consumed, leaving
		// two items.
		Assert.Equal(1000, P.inventory.Single(x => x.uid == 1).exp);	// 900 + 200 capped at grade 1's level 5
		Assert.Equal(2, P.inventory.Count);
	}

	[Fact]
	public void ItemMenuButtons()
	{
		// uid 2 has exp 1000, its level limit, which switches level-up for compound in the menu.
		Enter(0, 0, 0, 1001, 1, 0, 1001, 1, 1000);
		Tap("Storage0");
		Assert.Equal(new[] { "Blaster", "LV.1", "/ 5", "10" }, new[] { "Menu.nameLabel", "Menu.levelCurValueLabel", "Menu.levelMaxValueLabel", "Menu.atkValueLabel" }.Select(Text));
		string[] buttons = { "EquipButton", "UnequipButton", "SellButton", "LevelupButton", "CompoundButton" };
		Assert.Equal(new[] { true, false, true, true, false }, buttons.Select(On));
		Tap("Storage1");	// at its level limit: compound instead of level-up
		Assert.Equal(new[] { true, false, true, false, true }, buttons.Select(On));
		// Once uid 2 is equipped in Weapon0, its menu offers only unequip.
		Tap("EquipButton"); Tap("Weapon0"); Tap("Weapon0");
		Assert.Equal(new[] { false, true, false, false, false }, buttons.Select(On));
		Tap("MenuCloseButton");
		Assert.False(On("ItemMenuPanel"));
	}

	[Fact]
	public void ShopPurchase()
	{
		// Two slots, set before the save is read, make the inventory full after two purchases, for
		// the last check.
		M.setValue(S.inventorySize, 2);
		Enter(160, 1000, 0);
		Tap("ShopEventButton"); Tap("Shop1");
		Assert.Equal(0, P.gold);
		Assert.Equal(new[] { 1, 1001, 1 }, new[] { P.inventory[0].uid, P.inventory[0].index, P.inventory[0].equipmentGrade });
		Tap("Shop1");	// 1000 gold, none left: the add-gold box, nothing bought
		Assert.Equal("Not enough gold. Go to the shop?", Text("messageLabel"));
		Tap("MsgCancel");
		Tap("Shop3");	// item box: 5000 gold, 10 cash and a weapon
		Assert.Equal(new[] { 5000, 120, 2, 2 }, new[] { P.gold, P.cash, P.inventory.Count, P.inventory[1].uid });
		// The limited row stores its end time, midnight of the day a month later on the UTC+9
		// clock, and hides itself until then.
		Tap("AddGoldButton"); Tap("Shop4");	// limited: the time is kept, midnight of the day a month on (UTC+9), the row hidden
		DateTime t = DateTime.UtcNow.AddHours(9).AddMonths(1);
		Assert.Equal(t.Date, P.lastLimitedPurchaseTimeInfos[4]);
		Assert.Equal(new[] { 25000, 20 }, new[] { P.gold, P.cash });
		Assert.Contains("\"4\":", PlayerPrefs.GetString("lastLimitedPurchaseTimeInfos"));
		Assert.True(On("Shop3") && !On("Shop4"));
		// An end time one second in the past makes the row show again on the next refresh.
		P.lastLimitedPurchaseTimeInfos[4] = DateTime.UtcNow.AddHours(9).AddSeconds(-1);	// its time is over
		Find("ShopList").GetComponent<UIShopListManager>().Refresh();
		Assert.True(On("Shop4"));
		Tap("Shop3");	// 50 cash, 20 left: the add-cash box, nothing bought
		Assert.Equal("Not enough ruby. Go to the shop?", Text("messageLabel"));
		Assert.Equal(20, P.cash);
		Tap("MsgCancel");
		Tap("ShopEventButton"); Tap("Shop1");	// no free slot
		Assert.True(On("MsgOk") && P.inventory.Count == 2 && P.gold == 25000);
	}

	[Fact]
	public void RandomBoxBandsAndNewUids()
	{
		Enter(1000, 0, 0);
		Tap("ShopEventButton");
		// 599999 is the last roll of the first band, 600000 the first of the second, 999999 the
		// last of the third, giving 1001, 1002, 1003 in turn.
		foreach (int roll in new[] { 599999, 600000, 999999 }) {	// bands of 600000, 300000, 100000 out of 1000000
			Roll(new Fixed(roll));
			Tap("Shop2");
		}
		Assert.Equal(new[] { 1001, 1002, 1003 }, P.inventory.Select(x => x.index));
		Assert.Equal(new[] { 1, 2, 3 }, P.inventory.Select(x => x.uid));
		Assert.Equal(3, M.getValue<int>(S.itemLastUniqueId));
		Assert.True(On("RandomEquipResult.panel") && Text("Drawn2Lv") == "Lv.1");
		// An inserted item with uid 0 gets a new uid, here 4 after the last id of 3.
		P.InsertRemoveItemList(new object[] { new[] { (int)ItemType.weapon, 0, 1001, 1, 0 } }, true);
		// Removing an absent uid 99 leaves the list as it is; uid 2 is removed, so uids 1, 3, 4
		// remain.
		P.InsertRemoveItemList(new object[] { new[] { (int)ItemType.weapon, 99, 1001, 1, 0 }, new[] { (int)ItemType.weapon, 2, 1002, 2, 0 } }, false);
		Assert.Equal(new[] { 1, 3, 4 }, P.inventory.Select(x => x.uid));
		Assert.Equal("3/20", Text("StorageCount"));
	}

	[Fact]
	public void CashPurchase()
	{
		Load("CARTONScene");	// the server asks a logged-in account for the payload
		SendName("L" + Guid.NewGuid().ToString("N").Substring(0, 8));
		Assert.True(Until(() => Application.loadedLevelName == "Lobby"));
		Assert.True(Until(() => P.postalList.Count > 0));	// the lobby's chain ends with the server's welcome postal
		int cash = P.cash, posts = P.postalList.Count;
		// The payload is cleared so the wait below sees only the one requested by this purchase.
		EclipseLibManager.Instance.payload = null;
		Tap("AddCashButton"); Tap("Shop2001");
		Assert.True(Until(() => EclipseLibManager.Instance.payload != null));
		EngineHost.Wait(0.2f);
		Assert.True(P.cash == cash && P.postalList.Count == posts);	// the billing stand-in answers unpaid
		// An unknown product id changes nothing; the known one adds 700 cash and a postal.
		P.BuyItemAddCashProc("no_such_sku");
		P.BuyItemAddCashProc("event_ruby_700_g15");
		Assert.Equal(cash + 700, P.cash);
		Assert.Equal(100018, P.postalList.Values.Last().item_index);
		Assert.Equal((posts + 1).ToString(), Text("PostCountLabel"));
		Assert.True(P.lastLimitedPurchaseTimeInfos.ContainsKey(2001));
		ShopElement pack = ShopContainer.Instance.GetElement(2004);
		// ShopContainer is a singleton that NewRun does not reset, so the changed element is put
		// back in finally for later tests.
		pack.item_type = ItemType.weapon; pack.item_index = 1001;	// a cash product that holds a weapon
		try { P.BuyItemAddCashProc("event2_ruby_1370_g39"); }
		finally { pack.item_type = ItemType.etc; pack.item_index = 2; }
		// Reading the save back shows the weapon was written with the purchase, not only held in
		// memory.
		M.LoadData();
		Assert.Contains(M.getValue<List<PlayerInventory>>(S.inventory), x => x.index == 1001);	// saved with the purchase
	}

	[Fact]
	public void MessageBoxesAndArtifactSlot()
	{
		Enter(0, 15000, 0);
		Tap("Artifact1Lock");
		Assert.Equal("10,000", Text("priceLabel"));
		Tap("AmountCancel");
		Assert.Equal(-1, P.artifactList[1]);
		Tap("Artifact1Lock"); Tap("AmountOk");
		// 15000 gold less the 10,000 price leaves 5000, and the slot turns from -1 to 0.
		Assert.True(P.artifactList[1] == 0 && P.gold == 5000 && !On("Artifact1Lock"));
		Tap("Artifact2Lock");	// 50 cash, none
		Assert.Equal("50", Text("priceLabel"));
		Tap("AmountOk"); Tap("MsgCancel");
		Assert.True(P.artifactList[2] == -1 && St == State.lobby);
		Tap("Artifact2Lock"); Tap("AmountOk"); Tap("MsgOk");
		Assert.True(St == State.shop && On("ShopPanel"));

		int seen = 0;
		// The second box is opened from inside the first box's callback, so it must show after the
		// first closes.
		UIMessageBox.showOk("First", "OK", () => UIMessageBox.showOk("Second", "OK", () => seen++));
		Tap("MsgOk");
		Assert.Equal("Second", Text("messageLabel"));	// the box queued by the callback, not the one handled
		Tap("MsgOk");
		Assert.True(seen == 1 && !UIMessageBox.IsShow());
		GameObject plain = Find("MessageBox");
		plain.SetActive(false);
		// The copy becomes active after the other boxes, so the plain showOk must reach it and not
		// the price box.
		GameObject late = UnityEngine.Object.Instantiate(plain, (Transform)null);
		late.SetActive(true);	// a plain box that wakes after the price and image boxes
		UIMessageBox.showOk("Plain", "OK");
		Assert.Equal("Plain", late.GetComponent<UIMessageBox>().messageLabel.text);
		Assert.NotEqual("Plain", Find("MessageBoxIconAmount").GetComponent<UIMessageBox>().messageLabel.text);
	}

	[Fact]
	public void ApTimer()
	{
		// AP used 175 seconds ago leaves 300 - 175 = 125 seconds, shown "2:05", or "2:04" if a
		// second passes.
		M.setValue(S.ap, 1); M.setValue(S.apLastUseTime, KoreaNow() - 175);
		Enter(0, 0, 0);
		Assert.Matches("^2:0[45]$", Text("ApTimer"));
		// This charge time is on the local clock: 601 seconds past gives one charge when due and
		// two for 600 more, so 1 becomes 4.
		P.ApChargeTime = CartonUnityHelper.ConvertToUnixTimeStamp(DateTime.Now) - 601;	// due, and two intervals more
		EngineHost.Wait(2.1f);
		Assert.Equal("4/5", Text("Ap"));	// one for the due point, one per full interval after it
		// One second into the next 300 and after a 2.1-second wait, the timer reads "4:5" and a
		// digit.
		Assert.Matches("^4:5", Text("ApTimer"));
		// A charge time long past fills AP to 5, where the timer shows MAX.
		P.ApChargeTime = 1;
		EngineHost.Wait(2.1f);
		Assert.True(Text("Ap") == "5/5" && Text("ApTimer") == "MAX");
	}

	[Fact]
	public void PanelsAndBack()
	{
		Enter(0, 0, 0, 1001, 1, 0);
		Tap("ManagementButton");
		// Management shows storage beside its panel and hides the lobby; Back returns one level at
		// a time.
		Assert.True(St == State.management && On("ManagementPanel") && On("StoragePanel") && !On("LobbyPanel"));
		Tap("WeaponLevelupButton");
		Assert.True(St == State.weaponLevelup && On("LevelupPanel") && !On("ManagementPanel"));
		Tap("BackButton");
		Assert.True(St == State.management && On("ManagementPanel") && !On("LevelupPanel"));
		Tap("Storage0");
		Assert.True(St == State.equipmentItemMenu && On("ManagementPanel"));
		Tap("MenuCloseButton"); Tap("BackButton");
		Assert.True(St == State.lobby && On("LobbyPanel") && !On("StoragePanel"));
		Tap("OptionButton"); Tap("BackButton");
		Assert.True(St == State.lobby && On("LobbyPanel") && !On("OptionPanel"));
	}
}
