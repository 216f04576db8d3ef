// Lobby tests (quests, attendance, stage choice, lobby items, catalogue, ranking name, ads, notices, Google Play),
// played through the lobby the example builds, and the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using NetworkModule;
using UnityEngine;
using Xunit;
using S = PlayerStatusManager.PlayerStatus;
using State = UIPanelOpenManager.panelOpenState;

/// <summary>
/// Each test enters the lobby from a saved status through the start scene and drives panels by
/// tapping named objects; server answers are fed straight to the packet handler where a test needs
/// them.
/// </summary>
public class LobbyExtrasTests : GameTest
{
	/// <summary>
	/// Returns the first object of that type in the loaded scenes.
	/// </summary>
	static T Get<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	// Saves what the start scene reads, taps Start and lands in the lobby.
	static void Enter(int gold, int ap = 5)
	{
		// AP was last used at the current UTC+9 time, so no time has passed since then when the
		// lobby reads it.
		M.setValue(S.gold, gold); M.setValue(S.ap, ap); M.setValue(S.apLastUseTime, KoreaNow());
		StartFromSave();
	}

	static void Reply(PacketInfo packet, string key, object value)
	{
		// Hands the handler a reply body with a single key, as if the server had answered that
		// packet.
		PacketHandler.Instance.handling(packet, new Dictionary<string, object> { { key, value } });
	}

	[Fact]
	public void QuestProgressListedAndRewardReceived()
	{
		Enter(0);
		Recorder.In.UpdateQuest(100001, 1);	// a finished stage, as the reward settlement reports it
		UIAchievementCompleteBox box = Get<UIAchievementCompleteBox>();
		// The completion box shows at once, with the quest's title.
		Assert.True(box.IsShow());
		Assert.Equal("Stage Runner", box.titleLabel.text);
		Tap("QuestButton");
		Assert.Equal("Finish stages.(1/1)", Text("QuestItem.conditionLabel"));
		// Receiving pays 1000 gold and saves it, so a reload reads 1000; the quest moves to step 2
		// with a target of 10, and ReceiveButton hides until that is reached.
		Tap("ReceiveButton");
		Assert.Equal(1000, P.gold);
		M.LoadData();
		Assert.Equal(1000, M.getValue<int>(S.gold));
		Assert.Equal(2, M.getValue<Dictionary<int, UserQuest>>(S.quests)[100001].currentStep);
		Assert.Equal("Finish stages.(1/10)", Text("QuestItem.conditionLabel"));
		Assert.False(On("ReceiveButton"));
	}

	[Fact]
	public void QuestStepsAnnouncedOnceAndSaved()
	{
		Enter(0);
		UIAchievementCompleteBox box = Get<UIAchievementCompleteBox>();
		Recorder.In.UpdateQuest(100002, 600);
		Recorder.In.UpdateQuest(100002, 9400);	// the total reaches steps 1 and 2 at once: two announcements
		// Adding 0 reaches no new step and announces nothing.
		Recorder.In.UpdateQuest(100002, 0);
		Assert.Equal(2, box.informations.Count);
		Recorder.In.UpdateQuest(100002, 200000);	// step 3, the value clamped to its target
		// A repeat once the last target is reached adds no third announcement.
		Recorder.In.UpdateQuest(100002, 200000);
		Assert.Equal(3, box.informations.Count);
		M.LoadData();
		// The stored value is the last step's target, 100000, not the 400000 that was sent.
		Assert.Equal(100000, M.getValue<Dictionary<int, UserQuest>>(S.quests)[100002].questValue);
		Assert.Equal(UIQuestState.State.rewardReady, UIAchievementListManager.CheckUIQuestState(100002));
		// Quest 100003 was never updated, so it is only ready.
		Assert.Equal(UIQuestState.State.ready, UIAchievementListManager.CheckUIQuestState(100003));
	}

	[Fact]
	public void AttendanceBoardShowsTheDaysItems()
	{
		Enter(0);
		UIAttendanceBoardListBox board = Get<UIAttendanceBoardListBox>();
		board.transform.localScale = new Vector3(0.002f, 0.002f, 1f);	// a UI root's scale
		board.day = 30;	// the second round's last day
		Tap("AttendanceButton");
		// Day 30 is shown as day 15 of the second round, with 15 day slots below.
		Assert.Equal("Attendance day 15", Text("AttendanceTitle"));
		Assert.Equal(new Vector3(0f, 30f, 0f), board.prefabParent.transform.GetChild(7).localPosition);	// column 2, row 1
		string[] counts = EngineHost.AllObjects.Where(g => g.name == "DayCount" && g.activeInHierarchy).Select(g => g.GetComponent<UILabel>().text).ToArray();
		Assert.Equal(15, counts.Length);
		// Amounts are written with a thousands separator, as in "x 1,000".
		Assert.Equal(new[] { "x 1,000", "x 2,000", "x 50", "x 150" }, new[] { counts[0], counts[1], counts[4], counts[14] });
		Tap("AttendanceCloseButton");
		Assert.False(On("AttendanceTitle"));
		Assert.DoesNotContain(EngineHost.AllObjects, g => g.name == "DayCount" && g.activeInHierarchy);
	}

	[Fact]
	public void AttendanceBoardOpensOnANewDay()
	{
		Enter(0);
		Assert.False(On("AttendanceTitle"));
		Reply(PacketInfo.load_event, "day", 2);	// the server's day, after the lobby's Start sent load_event
		Assert.True(Until(() => On("AttendanceTitle")));	// decided by the chain's last packet
		Assert.Equal("Attendance day 2", Text("AttendanceTitle"));
		// The server's day is saved to attendanceDay.
		Assert.Equal(2, M.getValue<int>(S.attendanceDay));
	}

	[Fact]
	public void StageChoiceAndStart()
	{
		Enter(0);
		Tap("ScenarioButton");
		Assert.Equal(State.gameReady, UIPanelOpenManager.getPanelOpenState());
		Assert.Equal("Stage", Text("ReadyTitle"));
		Tap("EasyButton");
		// Normal easy costs 1 AP, 5 down to 4, and the new value is already in PlayerPrefs before
		// the frame that changes scene.
		Assert.Equal(4, P.AP);
		Assert.Equal("4", PlayerPrefs.GetString("ap"));	// saved before the scene change
		StageLevelInfo s = SceneManager.getStageLevelInfo();
		Assert.True(s._type == StageType.normal && s._difficulty == StageDifficulty.easy && s._level == 0);
		EngineHost.Frame();
		// The first play goes to the Tutorial, with LoadPage saved as where it leads next.
		Assert.Equal("Tutorial", Application.loadedLevelName);	// the first play
		Assert.Equal(SceneNames.LoadPage, M.getValue<SceneNames>(S.afterTutorialScene));
		// a special dungeon from the server's list: its difficulty costs its AP
		Load("Lobby");
		// The reply lists a single special stage, so only BossRaid0 shows.
		Reply(PacketInfo.load_play_info, "special_stage", new[] { "2_0_9999999999" });
		Tap("SpecialDungeonButton");
		Assert.True(On("BossRaid0") && !On("BossRaid1"));
		Tap("BossRaid0");
		Assert.Equal("Special Dungeon", Text("ReadyTitle"));
		// The hard button shows its AP cost, 3, instead of a best score, and paying it takes AP
		// from 4 to 1.
		Assert.True(On("HardButton.needApLabel") && !On("HardButton.stageBestScoreValueLabel"));
		Assert.Equal("3", Text("HardButton.needApLabel"));
		Assert.Contains(Find("HardButton").GetComponentsInChildren<UIEquipmentIcon>(), i => i.leftLabel.text == "Lv.1");	// its rewards
		Tap("HardButton");
		Assert.Equal(1, P.AP);
		s = SceneManager.getStageLevelInfo();
		Assert.True(s._type == StageType.special && s._difficulty == StageDifficulty.hard && s._level == 2);
		EngineHost.Frame();
		Assert.Equal("InGame", Application.loadedLevelName);
	}

	[Fact]
	public void StageNeedsApAndShowsItsLock()
	{
		Enter(0, 0);
		Tap("ScenarioButton");
		// Hard stays locked until Normal has been cleared.
		Assert.True(On("HardButton.stageLock") && !On("EasyButton.stageLock"));
		Assert.Equal("Clear Normal first.", Text("HardButton.stageLockNoticeLabel"));
		Tap("HardButton");	// the lock takes the tap
		// The tap on a locked button brings up no message box.
		Assert.False(UIMessageBox.IsShow());
		Tap("EasyButton");
		// With 0 AP, Easy shows the out-of-AP message instead of starting.
		Assert.Equal("Out of AP.", Text("messageLabel"));
		Tap("MsgOk");	// to the shop
		Assert.Equal(State.shop, UIPanelOpenManager.getPanelOpenState());
		Assert.Equal("Lobby", Application.loadedLevelName);
		Assert.Equal(0, P.AP);
		// Raising the cleared difficulty to 2 unlocks Hard the next time the panel opens.
		P.maxNormalStageDifficulty = 2;
		Tap("HomeButton"); Tap("ScenarioButton");
		Assert.False(On("HardButton.stageLock"));
	}

	[Fact]
	public void LobbyItemsSelectedAndPaidAndRandomItemBought()
	{
		// Two of item 0 are owned and none of the rest; with 1600 gold below.
		M.setValue(S.lobbyItems, new Dictionary<int, int> { { 0, 2 }, { 1, 0 }, { 2, 0 }, { 3, 0 }, { 4, 0 } });
		Enter(1600);
		Tap("ScenarioButton");
		Tap("LobbyItem0");	// owned: used, one fewer shown
		Assert.Equal("x1", Find("LobbyItem0").GetComponentInChildren<UILobbyItemListItem>().countLabel.text);
		Tap("LobbyItem2");	// none owned: bought with gold
		// Item 2 costs 1000 gold, 1600 down to 600, and the amount is kept in
		// usedGoldToBuyLobbyItem.
		Assert.Equal(600, P.gold);
		Assert.Equal(1000, M.usedGoldToBuyLobbyItem);
		Assert.True(M.purchasedLobbyItems[0] && M.purchasedLobbyItems[2]);
		Tap("LobbyItem1");	// 2000 gold missing: the add-gold box, not chosen
		Assert.False(M.purchasedLobbyItems[1]);
		Assert.True(UIMessageBox.IsShow());
		Tap("MsgCancel");
		// A tap on a chosen, bought item unchooses it and refunds the 1000: 600 back to 1600.
		Tap("LobbyItem2");	// given back
		Assert.Equal(1600, P.gold);
		Tap("RandomLobbyItem");
		// The random item costs 500, 1600 down to 1100, and its label shows the item drawn instead
		// of "Random Item".
		Assert.Equal(1100, P.gold);
		Assert.InRange(M.randomLobbyItemIndex, 0, 3);
		Assert.NotEqual("Random Item", Text("RandomLobbyItem.selectedItemNameLabel"));
	}

	[Fact]
	public void CatalogueListsItemsByTypeAndOpensTheItemMenu()
	{
		Enter(0);
		Tap("CatalogueButton");
		Tap("WeaponTab");
		// The weapon tab lists 15 items and the artifact tab 2, and each tab's marker sprite
		// differs.
		Assert.Equal(15, EngineHost.AllObjects.Count(g => g.activeInHierarchy && g.GetComponent<UIItemCatalogueListItem>() != null));
		Tap("CatalogueItem");
		Assert.Equal("Blaster", Text("Menu.nameLabel"));
		Tap("MenuCloseButton");
		Tap("ArtifactTab");
		Assert.Equal(2, EngineHost.AllObjects.Count(g => g.activeInHierarchy && g.GetComponent<UIItemCatalogueListItem>() != null));
		Assert.NotEqual(Find("WeaponTab").GetComponent<UISpriteItemCatalogueOpenMarker>().target.spriteName,
			Find("ArtifactTab").GetComponent<UISpriteItemCatalogueOpenMarker>().target.spriteName);
	}

	[Fact]
	public void NewBestScoreAsksForARankingName()
	{
		Enter(0);
		SceneManager.LoadStageInfo(new StageLevelInfo { _level = 1 });
		// A score of 1000 in the first slot, with the reward state, makes the lobby treat it as a
		// new best and ask for a name.
		M.setValue(S.gameScore, new[] { 1000f, 0f, 0f });
		M.setValue(S.sceneLobbyLoadState, LobbyScene.LoadState.reward);
		Load("Lobby");
		Assert.True(Until(() => On("RankingNameInput"), 1f));
		Program.Run(new[] { "type", "RankingNameInput", "   " });	// too short: the last name comes back, the box stays
		Tap("RankingNameOk");
		Assert.True(On("RankingNameInput"));
		Program.Run(new[] { "type", "RankingNameInput", "Ace" });
		Tap("RankingNameOk");
		Assert.False(On("RankingNameInput"));
		// The accepted name is stored in the ranking list and the last ranking info for index 0,
		// and as the last nickname.
		Assert.Equal("Ace", M.getValue<Dictionary<int, List<UIRankingInfo>>>(S.rankingInfos)[0].Single().name);
		Assert.Equal("Ace", M.getValue<Dictionary<int, UIRankingInfo>>(S.myLastRankingInfos)[0].name);
		Assert.Equal("Ace", M.getValue<string>(S.lastRankingNickName));
	}

	[Fact]
	public void AdRewardsAndCooldown()
	{
		Enter(0);
		Assert.True(On("AdRubyButton") && !On("AdRubyWait"));
		Tap("AdRubyButton");
		// The ad pays 3 ruby, which is saved, so a reload reads 3.
		Assert.Equal(3, P.cash);
		M.LoadData();
		Assert.Equal(3, M.getValue<int>(S.cash));
		Assert.True(!On("AdRubyButton") && On("AdRubyWait"));
		Dictionary<int, DateTime> times = M.getValue<Dictionary<int, DateTime>>(S.viewAdTimeInfos);
		// The next allowed view is about 600 s after now, on the UTC+9 clock.
		Assert.InRange((times[0] - DateTime.UtcNow.AddHours(9)).TotalSeconds, 590, 600);
		times[0] = DateTime.UtcNow.AddHours(9).AddSeconds(-1);	// the wait is over
		M.setValue(S.viewAdTimeInfos, times);
		// 1.1 s of frames is enough for the button to come back once the saved time has passed.
		EngineHost.Wait(1.1f);
		Assert.True(On("AdRubyButton"));
		Tap("ScenarioButton");
		Tap("AdLobbyItemButton");	// a random lobby item, free
		// The lobby item ad gives a random item without spending gold.
		Assert.Equal(0, P.gold);
		Assert.InRange(M.randomLobbyItemIndex, 0, 3);
		Assert.True(On("AdLobbyItemWait"));
		foreach (AdsBaseMgr net in new AdsBaseMgr[] { Get<AdMobMgr>(), Get<AdColonyAdsMgr>(), Get<VungleAdsMgr>() }) net.infoList = Get<AdvertisementManager>().infoList;	// networks that hold the reward slots too
		Load("Lobby");	// a new lobby: the last one's networks no longer answer
		int cash = P.cash;
		foreach (AdsBaseMgr net in new AdsBaseMgr[] { Get<AdMobMgr>(), Get<AdMobMgr>(), Get<AdColonyAdsMgr>(), Get<VungleAdsMgr>() }) net.ShowAdvertisement();
		Assert.Equal(cash + 12, P.cash);	// 3 ruby a view, each once; AdMob loads a new video after each
	}

	[Fact]
	public void NoticesFromPlayInfoOnTheBoard()
	{
		Enter(0);
		Reply(PacketInfo.load_play_info, "notice", new[] { "Old news\\nsecond line", "New event" });	// the lobby chain's reply
		Assert.Equal(new[] { "New event", "", "     ----------------------------------------------------     ", "", "Old news\nsecond line" },
			Get<LobbyScene>().noticeTextList.lines);
	}

	[Fact]
	public void GooglePlayMenuAchievementsAndLeaderboards()
	{
		Enter(0);
		LobbyScene lobby = Get<LobbyScene>();
		Assert.False(lobby.gpgMenuGroup.activeSelf);
		Tap("GooglePlayButton");
		Assert.True(PlayGamesPlatform.Instance.IsAuthenticated() && lobby.gpgMenuGroup.activeSelf);
		TextWriter old = Console.Out;
		StringWriter log = new StringWriter();
		// Debug output goes to Console and is caught; Console.Out is put back in finally, so a
		// failing tap does not leave it redirected.
		PlayGamesPlatform.DebugLogEnabled = true;
		Console.SetOut(log);
		try { Tap("GpgAchievementsButton"); Tap("GpgLeaderBoardButton"); }
		finally { Console.SetOut(old); }
		Assert.Contains("achievements UI", log.ToString());
		Assert.Contains("leaderboard UI", log.ToString());
		// A second tap on the same button closes the menu.
		Tap("GooglePlayButton");
		Assert.False(lobby.gpgMenuGroup.activeSelf);
	}
}
