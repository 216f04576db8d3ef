// Lobby parts for quests, attendance, stage choice, lobby items, catalogue, ranking name, ads and Google Play.
// The stage type buttons sit on the lobby screen (its UIPanelOpen is the ready panel's back); popups shown
// over the lobby screen (quests, special dungeons) sit under it, so they hide with it.
using UnityEngine;
using State = UIPanelOpenManager.panelOpenState;

public static partial class Scenes
{
	static void LobbyExtras(LobbyScene lobby)
	{
		GameObject home = lobby.initPanelOpenLobby.panels[0];

		// quests: one row, copied by the recycle viewer
		GameObject quests = Obj("QuestPanel", home);
		GameObject list = Obj("QuestList", quests);
		list.AddComponent<UIAchievementListManager>();
		list.AddComponent<UIScrollViewRecycleViewer>();
		UIAchievementListItem row = Make<UIAchievementListItem>("QuestItem", list, r => r.equipmentIconPrefab = iconTpl);
		Into(row.gameObject, row.gameObject);
		Button("ReceiveButton", row, "OnReceiveButtonClick", row.ReceiveButtonGroup);
		Open("QuestButton", home, State.lobby, quests);
		Open("QuestCloseButton", quests, State.lobby, quests).doClose = true;
		quests.SetActive(false);

		// attendance board: 15 day cells made from the template under the board's panel
		UIAttendanceBoardListItem day = Make<UIAttendanceBoardListItem>("AttendanceDay", tpl, d => d.equipmentIconPrefab = iconTpl);
		day.countLabel.name = "DayCount";
		day.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "stamp" };
		UIAttendanceBoardListBox board = Make<UIAttendanceBoardListBox>("AttendanceBoard", null, b => b.prefab = day.gameObject);
		GameObject bp = board.attendanceBoardListPanel.gameObject;
		board.titleLabel.transform.parent = bp.transform;
		board.titleLabel.name = "AttendanceTitle";
		board.prefabParent.transform.parent = bp.transform;
		Button("AttendanceCloseButton", board, "Hide", bp);
		bp.SetActive(false);
		Button("AttendanceButton", lobby, "OnShowAttendanceBoardLstBoxButtonClick", home);

		// stage choice: scenario / special dungeon on the lobby screen, the ready panel with three difficulties and the lobby items
		GameObject ready = Obj("GameReadyPanel"), dungeons = Obj("SpecialDungeonPanel", home);
		UILobbyGameReady gr = Make<UILobbyGameReady>("GameReady", null, g => {
			g.stageTypeScenarioModeButton = Obj("ScenarioButton", home).AddComponent<UIButton>();
			g.stageTypeSpecialDungeonButton = Obj("SpecialDungeonButton", home).AddComponent<UIButton>();
			g.readyGameTitleLabel = Obj("ReadyTitle", ready).AddComponent<UILabel>();
			g.panelOpenGameReady = Panel("GameReadyOpen", g.gameObject, State.gameReady, ready);
			g.panelOpenGameReadyStageType = lobby.initPanelOpenLobby;
			g.panelOpenGameSpecialDungeon = Panel("SpecialDungeonOpen", g.gameObject, State.lobby, home, dungeons);
			g.panelOpenAddAp = lobby.panelOpenAddCash;
			g.uiLobbyGameStartButtons = new UILobbyGameStartButton[3];
		});
		string[] diffs = { "Easy", "Normal", "Hard" };
		for (int i = 0; i < 3; i++) {
			UILobbyGameStartButton b = gr.uiLobbyGameStartButtons[i] = Make<UILobbyGameStartButton>(diffs[i] + "Button", ready, x => {
				x.stageDiff = (StageDifficulty)i;
				x.itemIconPrefab = iconTpl;
			});
			b.gameObject.AddComponent<UIButton>();
			b.gameObject.AddComponent<Cover>().over = b.stageLock;	// the lock lies over its button, in the normal stage info
			Into(b.gameObject, b.gameObject);
			b.stageLockNoticeLabel.transform.parent = b.stageLock.transform;
			b.stageLock.transform.parent = b.stageBestScoreValueLabel.transform.parent = b.stageMultiplierNoticeLabel.transform.parent = b.normalStageInfoGroup.transform;
			b.needApLabel.transform.parent = b.itemIconParent.transform.parent = b.specialStageInfoGroup.transform;
		}
		Button("ReadyBackButton", lobby, "OnBackButtonClick", ready);
		UIBossRaidListManager raids = Make<UIBossRaidListManager>("BossRaidList", dungeons, m => m.gameReady = gr);
		raids.listItems = new UIBossRaidListItem[3];
		for (int i = 0; i < 3; i++) {
			raids.listItems[i] = Add<UIBossRaidListItem>("BossRaid" + i, raids.gameObject);
			raids.listItems[i].gameObject.AddComponent<UIButton>();
			Into(raids.listItems[i].gameObject, raids.listItems[i].gameObject);
		}
		Open("SpecialDungeonCloseButton", dungeons, State.lobby, dungeons).doClose = true;
		dungeons.SetActive(false);

		// lobby items: a copy of the template in each slot; a tap on the slot reaches the item in it
		UILobbyItemListItem itemTpl = Named<UILobbyItemListItem>("LobbyItem", tpl);
		UILobbyItemListMananger items = Make<UILobbyItemListMananger>("LobbyItems", ready, m => m.prefab = itemTpl.gameObject);
		for (int i = 0; i < 5; i++) {
			GameObject slot = Obj("LobbyItem" + i, items.gameObject);
			items.parents.Add(slot);
			Relay(slot, () => slot.transform.GetChild(0).gameObject.SendMessage("OnClick"));
		}
		UIRandomLobbyItem random = Named<UIRandomLobbyItem>("RandomLobbyItem", ready);
		Button(random.gameObject, random, "OnRandomLobbyItemButtonClick");

		// item catalogue: weapon and artifact lists (one row each, copied), tabs, over a background
		GameObject cat = Obj("CataloguePanel"), bg = Obj("CatalogueBackground", cat);
		UIPanelOpen[] opens = new UIPanelOpen[2];
		UISpriteItemCatalogueOpenMarker[] tabs = new UISpriteItemCatalogueOpenMarker[2];
		string[] kinds = { "Weapon", "Artifact" };
		for (int i = 0; i < 2; i++) {
			GameObject p = Obj(kinds[i] + "CataloguePanel", cat);
			UIItemCatalogueList l = Add<UIItemCatalogueList>(kinds[i] + "Catalogue", p);
			l.showType = (UIItemCatalogueList.ShowType)(i + 1);
			l.scrollBar.transform.parent = p.transform;	// the list's children are its rows
			l.gameObject.AddComponent<UIScrollViewRecycleViewer>();
			Make<UIItemCatalogueListItem>("CatalogueItem", l.gameObject, x => x.equipmentIconPrefab = iconTpl).gameObject.AddComponent<UIButton>();
			opens[i] = Panel(kinds[i] + "CatalogueOpen", cat, State.itemCatalogue, p);
			tabs[i] = Add<UISpriteItemCatalogueOpenMarker>(kinds[i] + "Tab", cat);
			tabs[i].showType = l.showType;
			tabs[i].gameObject.AddComponent<UIButton>();
			p.SetActive(false);
		}
		Make<UIItemCatalogueViewer>("CatalogueViewer", null, v => {
			v.markers = tabs;
			v.panelOpenWeapon = opens[0];
			v.panelOpenArtifact = opens[1];
			v.panelOpenBackground = Panel("CatalogueBackgroundOpen", cat, State.itemCatalogue, bg);
		});
		Button("CatalogueBackButton", lobby, "OnBackButtonClick", cat);
		Open("CatalogueButton", home, State.itemCatalogue, cat);
		bg.SetActive(false);

		// ranking name box: typing fills the label the box reads
		UINewRankingNameInputBox rank = Add<UINewRankingNameInputBox>("RankingNameBox");
		foreach (Component w in new Component[] { rank.okButton, rank.nameInput, rank.rankingBackgroundSprite, rank.rankLabel, rank.suffixLabel, rank.scoreLabel, rank.nameInputLabel })
			w.transform.parent = rank.panel.transform;
		rank.panel.gameObject.SetActive(false);
		rank.okButton.name = "RankingNameOk";
		rank.nameInput.name = "RankingNameInput";
		rank.nameInput.label = rank.nameInputLabel;

		// ads: the networks (Unity Ads first: it answers each show with its own callback), two reward buttons
		GameObject ads = Obj("Ads");
		AdsBaseMgr[] nets = {
			Obj("UnityAds", ads).AddComponent<UnityAdsMgr>(), Obj("AdMob", ads).AddComponent<AdMobMgr>(),
			Obj("AdColony", ads).AddComponent<AdColonyAdsMgr>(), Obj("Vungle", ads).AddComponent<VungleAdsMgr>()
		};
		foreach (AdsBaseMgr n in nets) n.infoList = new ViewAdButtonInfo[0];
		Make<AdvertisementManager>("AdvertisementManager", ads, m => {
			m.adsList = nets;
			m.infoList = new[] { Ad(ViewAdRewardType.Ruby, "AdRuby", home), Ad(ViewAdRewardType.RandomLobbyItem, "AdLobbyItem", ready) };
		});

		// Google Play: sign-in button and its menu of achievements and leaderboards
		lobby.gpgMenuGroup.transform.parent = lobby.gpgIconSprite.transform.parent = home.transform;
		Button(lobby.gpgIconSprite.gameObject, lobby, "OnGooglePlayButtonClick").name = "GooglePlayButton";
		lobby.gpgAchievementIconSprite.transform.parent = lobby.gpgLeaderBoardIconSprite.transform.parent = lobby.gpgMenuGroup.transform;
		Button(lobby.gpgAchievementIconSprite.gameObject, lobby, "OnGpgAchievementsButtonClick").name = "GpgAchievementsButton";
		Button(lobby.gpgLeaderBoardIconSprite.gameObject, lobby, "OnGpgLeaderBoardButtonClick").name = "GpgLeaderBoardButton";
	}

	// A UIPanelOpen the game's code opens (no button of its own).
	static UIPanelOpen Panel(string name, GameObject parent, State state, params GameObject[] panels)
	{
		UIPanelOpen p = Obj(name, parent).AddComponent<UIPanelOpen>();
		p.NextPanelOpenState = state;
		p.panels = panels;
		return p;
	}

	// A button whose tap the host passes on to the slot's item, which the game makes when it fills the slot.
	static void Relay(GameObject go, EventDelegate.Callback call)
	{
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(call));
	}

	// A reward slot: the button shown while an ad can be watched, and the one shown while it waits (10 minutes).
	static ViewAdButtonInfo Ad(ViewAdRewardType type, string name, GameObject parent)
	{
		return new ViewAdButtonInfo {
			rewardType = type, waitSecond = 600,
			onButton = Obj(name + "Button", parent).AddComponent<UIButton>(),
			offButton = Obj(name + "Wait", parent).AddComponent<UIButton>()
		};
	}
}
