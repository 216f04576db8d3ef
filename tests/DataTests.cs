// Asset bundles, server replies, player data from the replies, the UI effects.
using System;
using System.Collections.Generic;
using System.IO;
using NetworkModule;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives the game through the host's frames, calls packet handlers or load methods
/// directly, and then checks the data and UI that result; tests that change shared static state put
/// it back in a finally block.
/// </summary>
public class DataTests : GameTest
{
	// A new account through the start scene, ending in the Lobby.
	static void Login()
	{
		Load("CARTONScene");
		// The name is D followed by the first eight hex digits of a new Guid, so each call signs
		// up under a fresh name; the Welcome check in AccountChainAndLobbyChainFillPlayerData
		// depends on that D.
		SendName("D" + Guid.NewGuid().ToString("N").Substring(0, 8));
		Assert.True(Until(() => Application.loadedLevelName == "Lobby", 10f));
		EngineHost.Frame();
	}

	/// <summary>
	/// Runs sendData as a coroutine on NetworkManager.Instance, then waits up to ten seconds for
	/// done and fails the test if it never turns true. done should test an effect of the reply, as
	/// in ReceivedPostalInsertsItsItem, where gold rises from a new account's 1000 to 1100.
	/// </summary>
	static void Send(PacketInfo packet, Dictionary<string, object> data, Func<bool> done)
	{
		NetworkManager.Instance.StartCoroutine(NetworkManager.Instance.sendData(packet, data));
		Assert.True(Until(done, 10f));
	}

	[Fact]
	public void RegisteredBundlesLoadFromCacheAndAreCleared()
	{
		string dir = Path.Combine(Application.dataPath, "bundles-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "Card"));
		File.WriteAllText(Path.Combine(dir, "Card", "card_9_1.txt"), "card nine");
		try {
			AssetBundleManager.ClearAssetBundleData();
			// AssetBundleRef gets the folder relative to Application.dataPath: Substring cuts off
			// the dataPath prefix, which leaves a separator, bundles-<hex> and /Card, the folder
			// that holds card_9_1.txt.
			AssetBundleManager.AddAssetBundle(new AssetBundleRef("Card", 1, dir.Substring(Application.dataPath.Length) + "/Card", 0));
			AssetBundleManager.AddAssetInBundle("Card", new List<AssetInfo> { new AssetInfo { name = "card_9_1", type = objectType.Text } });
			Load("Lobby");
			EngineHost.Wait(0.1f);
			Assert.Equal("card nine", ((TextAsset)ManagedAssetManager.getAsset("card_9_1")).text);
			Assert.Null(AssetBundleManager.getCachedAssetBundle("Card"));
		}
		finally {
			// Both the bundle registry and ManagedAssetManager's cache are cleared, so this test's
			// bundle and asset do not stay in the static managers for later tests.
			AssetBundleManager.ClearAssetBundleData();
			ManagedAssetManager.CachingClear();
			Directory.Delete(dir, true);
		}
	}

	[Fact]
	public void ReceivedPostalInsertsItsItem()
	{
		Login();
		Send(PacketInfo.receive_postal, new Dictionary<string, object> { { "postal", 1000 } }, () => P.gold == 1100);
		Assert.Equal("1,100", Text("Gold"));
		Assert.True(Find("ReceiveItemBox").GetComponent<UIReceiveItemBox>().IsShow());
	}

	[Fact]
	public void AccountChainAndLobbyChainFillPlayerData()
	{
		Login();
		Assert.Equal(new[] { 100, 1000, Constants.COUNT_AP_MAX, 20, 0 }, new[] { P.cash, P.gold, P.AP, (int)P.inventorySize, P.exp });
		Assert.Equal("1 LV.1", Text("Character.selectedCharacterLabel"));	// the starting character, owned
		Assert.Equal(new[] { 0, 0, 0 }, P.weaponList);
		Assert.Equal(new[] { 0, -1, -1 }, P.artifactList);
		Assert.Equal(5, P.lobbyItem.Count);
		Assert.Equal(new[] { 0, 0, 0 }, P.maxScores);
		Send(PacketInfo.load_event, null, () => P.postalList.Count == 1);
		Assert.Equal(100, P.postalList[1000].item_count);
		Assert.Single(P.specialDungeonInfoList);
		Assert.StartsWith("Welcome, D", Find("noticeTextList").GetComponent<UITextList>().lines[0]);
		Assert.Equal("1", Text("PostCountLabel"));
	}

	[Fact]
	public void ReplyItemListsInsertThenRemoveForEveryPacket()
	{
		Load("Lobby");
		int gold = P.gold, cash = P.cash, weapons = P.inventory.Count;
		P.lobbyItem[0] = 1;
		// Inserts run before deletes, and the checks below rely on that order. Rows led by 6 with
		// third value 1 change gold: +50 then -20 gives the +30 checked. With third value 2 they
		// add 3 cash. The row led by 1 adds 2 to lobbyItem[0], so 1 + 2 = 3. Of the rows led by 2,
		// uid 77 is added then deleted, uid 12345 was never there, and the 9999 row adds nothing,
		// so 1002 is the one new entry. The string entry is passed over.
		PacketHandler.Instance.handling(PacketInfo.load_ranking, new Dictionary<string, object> {
			{ "insert_item_list", new object[] { new[] { 6, 0, 1, 0, 50 }, new[] { 6, 0, 2, 0, 3 }, "skipped", new[] { 2, 77, 1001, 2, 1 }, new[] { 2, 0, 1002, 1, 1 }, new[] { 1, 0, 0, 0, 2 }, new[] { 2, 0, 9999, 1, 1 } } },
			{ "delete_item_list", new object[] { new[] { 6, 0, 1, 0, 20 }, new[] { 2, 77, 1001, 2, 1 }, new[] { 2, 12345, 1001, 2, 1 } } } });
		Assert.Equal(gold + 30, P.gold);
		Assert.Equal(cash + 3, P.cash);
		Assert.Equal(3, P.lobbyItem[0]);
		Assert.Equal(weapons + 1, P.inventory.Count);
		Assert.Null(P.getPlayerInventoryItemByUid(77));
		Assert.Equal(1002, P.inventory[P.inventory.Count - 1].index);
	}

	[Fact]
	public void QuestsUpdateOnlyForPacketsAfterTheSuddenPacket()
	{
		Load("Lobby");
		var reply = new Dictionary<string, object> { { "update_quest", new object[] { new[] { 100001, 5 }, new[] { 100002 } } } };
		PacketHandler.Instance.handling(PacketInfo.request_payload, reply);
		Assert.False(P.questList.ContainsKey(100001));
		// update_quest and exit_game each apply the same entry of 5, so quest 100001 reaches 5 + 5
		// = 10 in both P.questList and Recorder.In. The 100002 entry has no value and is never
		// added.
		PacketHandler.Instance.handling(PacketInfo.update_quest, reply);
		PacketHandler.Instance.handling(PacketInfo.exit_game, reply);
		Assert.Equal(10, P.questList[100001].questValue);
		Assert.Equal(10, Recorder.In.ProgressQuestList[100001].value);
		Assert.False(P.questList.ContainsKey(100002));
	}

	[Fact]
	public void ReplyOfWrongShapeStopsTheChainWithTheErrorBox()
	{
		Load("CARTONScene");
		PacketHandler.Instance.handling(PacketInfo.load_user_info, new Dictionary<string, object> { { "user_id", 4 }, { "exp", 9 } });
		Assert.Equal(9, P.exp);
		Assert.Equal(0, P.cash);
		Assert.True(UIMessageBox.IsShow());
		// The box is closed first, so the IsShow check after load_inventory proves that this
		// second bad reply opened it again.
		Tap("MsgCancel");
		PacketHandler.Instance.handling(PacketInfo.load_inventory, new Dictionary<string, object> { { "data", new object[] { new object[0], new[] { 0, 0, 0 } } } });
		Assert.True(UIMessageBox.IsShow());
		Assert.True(P.loadInventory(new object[] { new[] { 5, 1001, 2, 0 }, new[] { 6, 2001, 1, 30 } }));
		// This call fails on the string row but keeps the row before it, and the first call's rows
		// stay, giving uids 5, 6 and 7 in order. A row's fourth value is its exp, 30 for uid 6.
		Assert.False(P.loadInventory(new object[] { new[] { 7, 1002, 1, 0 }, "bad" }));
		Assert.Equal(new[] { 5, 6, 7 }, P.inventory.ConvertAll(i => i.uid));
		Assert.Equal(30, P.inventory[1].exp);
		// Two weapon slots, or two stage records, are refused, where the account data above holds
		// three of each.
		Assert.False(P.loadWeaponList(new[] { 5, 0 }));
		Assert.False(P.loadStageRecord(new Dictionary<string, object> { { "record", new[] { 1, 2 } } }));
	}

	[Fact]
	public void FriendsGuildAndStageRecordLoadFromReplies()
	{
		var friend = new Dictionary<string, object> { { "user_id", 5 }, { "user_name", "Fox" }, { "exp", 10 }, { "charac_id", 2 }, { "charac_level", 3 } };
		Assert.True(P.loadFriend(new Dictionary<string, object> { { "data", new object[] { new[] { friend }, new[] { friend }, new object[0] } } }));
		Assert.Equal("Fox", P.userFriendList[0].userInfo.user_name);
		Assert.False(P.userFriendList[0].IsRecommended);
		Assert.True(P.userFriendRequestList[0].IsRecommended);
		Assert.Equal(3, P.userFriendRequestList[0].userInfo.characInfo.level);
		// An index given as the string "3" is refused, while the same kind of reply with the int 3
		// and the other fields is accepted below.
		Assert.False(P.loadGuildInfo(new Dictionary<string, object> { { "index", "3" } }));
		var member = new Dictionary<string, object> { { "user_id", 5 }, { "user_name", "Fox" }, { "member_grade", 1 } };
		Assert.True(P.loadGuildInfo(new Dictionary<string, object> { { "index", 3 }, { "name", "Owls" }, { "grade", 2 }, { "master", 5 }, { "member", new[] { member } } }));
		Assert.Equal("Owls", P.guildInfo.guildName);
		Assert.Equal((GuildMemberGrade)1, P.guildInfo.memberList[0].memberGrade);
		Assert.True(P.loadStageRecord(new Dictionary<string, object> { { "record", new[] { 10, 20, 30 } }, { "purchase_info", new[] { 7 } } }));
		Assert.Equal(30, P.maxScores[2]);
		Assert.Contains(7, P.limitPurchaseList);
	}

	[Fact]
	public void WidgetEffectsRunOverFrames()
	{
		Load("Effects");	// a bare scene: the message boxes and the loading overlay
		GameObject go = Scenes.Obj("Fade");
		UISprite sprite = go.AddComponent<UISprite>();
		UIWidgetFade fade = go.AddComponent<UIWidgetFade>();
		bool faded = false;
		fade.AfterFadeInEvent += () => faded = true;
		// Alpha rises to 0.5 over about a second: it is 0.2 to 0.3 at 0.5 s, then 0.5 with
		// AfterFadeInEvent raised by 1.1 s. Show(false) takes it back to 0 within another 1.1 s.
		fade.Show(true);
		EngineHost.Wait(0.5f);
		Assert.InRange(sprite.alpha, 0.2f, 0.3f);
		EngineHost.Wait(0.6f);
		Assert.True(faded);
		Assert.Equal(0.5f, sprite.alpha);
		fade.Show(false);
		EngineHost.Wait(1.1f);
		Assert.Equal(0f, sprite.alpha);

		GameObject row = Scenes.Obj("Flow", null, false);
		UIWidgetFlow flow = row.AddComponent<UIWidgetFlow>();
		flow.prefab = Scenes.Obj("Item", null, false);
		flow.itemCount = 3;
		flow.speed = 30f;
		row.SetActive(true);
		Transform first = row.transform.GetChild(0);
		Assert.Equal(new[] { 270f, 170f, 70f }, new[] { first.localPosition.x, row.transform.GetChild(1).localPosition.x, row.transform.GetChild(2).localPosition.x });
		EngineHost.Wait(4f / 30f);
		Assert.Equal(90f, first.localPosition.x);

		UIRotation spin = Scenes.Obj("Spin").AddComponent<UIRotation>();
		EngineHost.Frame();
		float angle = spin.transform.eulerAngles.z;
		EngineHost.Wait(0.1f);
		// Adding 360 before % keeps the gap positive across the wrap at 0: an angle going from 10
		// to 334 gives (10 - 334 + 360) % 360 = 36, a tenth of a lap.
		Assert.InRange((angle - spin.transform.eulerAngles.z + 360f) % 360f, 35.9f, 36.1f);	// 1 lap a second, backwards
	}

	[Fact]
	public void OverlaysTweensAndPortraitAnswerTapsAndTime()
	{
		Load("Effects");
		int done = 0, opened = 0, closed = 0, doubled = 0;
		UILoading.Show("Saving", 0.5f, () => done++);
		// Show(false) straight after the timed Show leaves the overlay up. It hides only once its
		// 0.5 s are over, calls the callback once and sets the label back to the connecting text.
		UILoading.Show(false);
		UILabel message = Find("Loading").GetComponent<UILoading>().messageLabel;
		Assert.True(UILoading.IsShow());
		Assert.Equal("Saving", message.text);
		EngineHost.Wait(0.6f);
		Assert.False(UILoading.IsShow());
		Assert.Equal(Localization.Get(LocalizationTag.UI_MESSAGE_CONNECTING_SERVER), message.text);
		Assert.Equal(1, done);

		UIUserLevelUpBox box = Scenes.Add<UIUserLevelUpBox>("LevelUp");
		box.Show(7, "ATK +5");
		Assert.Equal(new[] { "7", "Level 7! Gold and score bonus up.", "ATK +5" }, new[] { box.rankLabel.text, box.bonusLabel.text, box.changesLabel.text });
		Assert.True(box.CheckAndHide());
		Assert.False(box.CheckAndHide());

		UITweenGroupList list = Scenes.Add<UITweenGroupList>("Tweens");
		list.targets = new[] { Scenes.Add<UITweenGroup>("A", list.gameObject), null, Scenes.Add<UITweenGroup>("B", list.gameObject) };	// an empty slot
		// With B at 0.6 s, opened is still 0 at 0.4 s and 1 by 0.7 s, and the null slot between A
		// and B is passed over.
		list.targets[2].duration = 0.6f;
		list.onFinishedEnableEvent.Add(new EventDelegate(() => opened++));
		list.onFinishedDisableEvent.Add(new EventDelegate(() => closed++));
		list.gameObject.AddComponent<UIOnDoubleClick>().onDoubleClick.Add(new EventDelegate(() => doubled++));
		list.gameObject.SendMessage("OnDoubleClick");
		EngineHost.Frame();
		list.Open();
		EngineHost.Wait(0.4f);
		Assert.Equal(0, opened);
		EngineHost.Wait(0.3f);
		list.Close();
		EngineHost.Wait(0.7f);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { opened, closed, doubled });
		Assert.False(list.gameObject.activeSelf);

		UIWeaponPortraitControl portrait = Scenes.Add<UIWeaponPortraitControl>("Portrait", null, false);
		portrait.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "open", length = 0.5f };
		portrait.targetPanel.depth = 3;
		portrait.targetDepth = 10;
		portrait.gameObject.SetActive(true);
		// The first tap raises targetPanel to targetDepth during the 0.5 s clip. A tap after the
		// clip ends leaves the depth at 10 at first and restores the starting 3 only after another
		// clip length.
		portrait.gameObject.SendMessage("OnClick");
		Assert.Equal(10, portrait.targetPanel.depth);
		portrait.gameObject.SendMessage("OnClick");	// ignored while the clip plays
		EngineHost.Wait(0.6f);
		portrait.gameObject.SendMessage("OnClick");
		Assert.Equal(10, portrait.targetPanel.depth);
		EngineHost.Wait(0.6f);
		Assert.Equal(3, portrait.targetPanel.depth);
	}

	[Fact]
	public void KeepAspectRatioFitsCamerasAgainAfterALoad()
	{
		Load("Effects");
		tk2dCamera cam = Scenes.Obj("Cam").AddComponent<tk2dCamera>();
		UnityEngine.Object.DontDestroyOnLoad(cam.gameObject);
		Scenes.Obj("Keeper").AddComponent<UIKeepAspectRatioTk2dCamera>();
		// The kept aspect is 3:4. On 720 x 1280 the view is 720 wide and 0.75 × 1280 = 960 high,
		// leaving 0.125 bars at top and bottom. On 1280 x 720 it is 0.421875 × 1280 = 540 wide by
		// 720 high, offset (1 - 0.421875) / 2 = 0.2890625.
		Assert.Equal(new Rect(0f, 0.125f, 1f, 0.75f), cam.CameraSettings.rect);	// 720 x 1280: bars top and bottom
		Assert.Equal(0.75f, cam.transform.localScale.y);
		try {
			Screen.width = 1280;
			Screen.height = 720;
			Load("Effects");
			Assert.Equal(new Rect(0.2890625f, 0f, 0.421875f, 1f), cam.CameraSettings.rect);
		}
		finally {
			// Screen is static, so the defaults are put back for the tests that follow.
			Screen.width = 720;
			Screen.height = 1280;
		}
	}
}
