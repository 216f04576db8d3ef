// Tutorial and in-game tests: tutorial pages, the stage run and its end, NPC bullets, PlayMaker actions, the object pool.
using System;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

/// <summary>
/// Covers the tutorial pages, a stage run and where it ends, NPC bullets made by the pool manager,
/// PlayMaker actions stepped by hand, and the object pool; each test loads its own scenes on the
/// engine that the base constructor has just reset.
/// </summary>
public class InGameTests : GameTest
{
	/// <summary>
	/// Only records the level info that later scene loads and bullet creation read; it loads no
	/// scene itself.
	/// </summary>
	static void Stage(StageType type, StageDifficulty difficulty, int level)
	{
		SceneManager.LoadStageInfo(new StageLevelInfo { _type = type, _difficulty = difficulty, _level = level });
	}

	// Frames without pausing until the condition holds.
	static bool Frames(Func<bool> condition, float seconds)
	{
		// Unlike Until, this advances engine time by FrameTime per frame with no sleep, so seconds
		// is game time; the condition is checked before each frame and once more at the end, so a
		// condition that already holds returns true without running a frame.
		for (float t = 0f; t < seconds && !condition(); t += EngineHost.FrameTime) EngineHost.Frame();
		return condition();
	}

	/// <summary>
	/// Records the stage first so that LoadPage finds it, then waits 0.1 s of frames so the load
	/// page's work has run before callers look up the Stage object.
	/// </summary>
	static void LoadGame(StageType type, StageDifficulty difficulty, int level)
	{
		Stage(type, difficulty, level);
		Load("LoadPage");
		EngineHost.Wait(0.1f);
	}

	/// <summary>
	/// Looked up on every read rather than kept, so it follows whichever scene is loaded at the
	/// time.
	/// </summary>
	static Stage StageObj { get { return Find("Stage").GetComponent<Stage>(); } }
	static npcBulletPoolManager Pool { get { return npcBulletPoolManager.In; } }
	static R_Bullet BulletPrefab { get { return (R_Bullet)ManagedAssetManager.getAsset(ManagedAssetNames.monsterBullet, typeof(R_Bullet)); } }
	/// <summary>
	/// Counts only active bullets of the given manager; inactive ones, such as bullets returned to
	/// the pool, are left out.
	/// </summary>
	static int Owned(R_BulletManager mgr) { return UnityEngine.Object.FindObjectsOfType<R_Bullet>().Count(b => b.owner == mgr && b.gameObject.activeSelf); }

	[Fact]
	public void TutorialShowsStepsAndSkipsToTheSceneSaved()
	{
		M.setValue(PlayerStatusManager.PlayerStatus.afterTutorialScene, SceneNames.LoadPage);
		// Gives the LoadPage that follows the tutorial a stage to load.
		Stage(StageType.normal, StageDifficulty.easy, 0);
		Load("Tutorial");
		Assert.Equal("1/3", Text("stepLabel"));
		Assert.Equal(Localization.Get(LocalizationTag.TUTORIAL_DESC_1), Text("descriptionLabel"));
		Assert.NotNull(Find("descTexture").GetComponent<UITexture>().mainTexture);
		Tap("NextButton");
		Assert.Equal("2/3", Text("stepLabel"));
		Assert.Equal(Localization.Get(LocalizationTag.TUTORIAL_DESC_2), Text("descriptionLabel"));
		// The second Prev on page 1 is expected to leave the page at 1 rather than wrap round or
		// go below it.
		Tap("PrevButton");
		Tap("PrevButton");
		Assert.Equal("1/3", Text("stepLabel"));
		Tap("SkipButton");
		// The saved next scene is LoadPage, so one more frame is needed for it to pass on to
		// InGame.
		EngineHost.Frame();
		Assert.Equal("InGame", Application.loadedLevelName);
	}

	[Fact]
	public void TutorialNextPastTheLastStepEndsLikeSkip()
	{
		// Here the saved next scene is InGame itself, so leaving the tutorial lands there on the
		// tap's own frame.
		M.setValue(PlayerStatusManager.PlayerStatus.afterTutorialScene, SceneNames.InGame);
		Load("Tutorial");
		Tap("NextButton");
		Tap("NextButton");
		Assert.Equal("3/3", Text("stepLabel"));
		// On the last page the tutorial stays loaded; only a further Next leaves it, just as Skip
		// would.
		Assert.Equal("Tutorial", Application.loadedLevelName);
		Tap("NextButton");
		Assert.Equal("InGame", Application.loadedLevelName);
	}

	[Fact]
	public void StageSpawnsItsPiecesAndGoesOnToTheNextLevelWithTheReward()
	{
		// Rewards start from zero so the ranges asserted below hold for this run alone.
		P.ResetStageReward();
		LoadGame(StageType.normal, StageDifficulty.easy, 0);
		// The loaded layout name is type, difficulty and level joined by underscores: normal,
		// easy, 0 gives "normal_easy_0", and level 1 gives "normal_easy_1".
		Assert.Equal("normal_easy_0", StageObj.loadStageName);
		Assert.True(Frames(() => Find("StagePiece_piece_a") != null && UnityEngine.Object.FindObjectsOfType<R_NpcStatus>().Length > 0, 1f));
		Assert.True(Frames(() => Find("StageClear").activeSelf, 15f));
		// The clear screen shows before any reward is added; the gold, exp and item 100101 are
		// only expected once the level info has moved on to 1.
		Assert.Equal(0, P.stageRewardGold);
		Assert.True(Frames(() => SceneManager.getStageLevelInfo()._level == 1, 8f));
		// Gives the InGame scene time to reload with the level 1 layout.
		EngineHost.Wait(0.2f);
		Assert.Equal("InGame", Application.loadedLevelName);
		Assert.Equal("normal_easy_1", StageObj.loadStageName);
		Assert.InRange(P.stageRewardGold, 100, 199);
		Assert.InRange(P.stageRewardExp, 20, 39);
		Assert.Equal(new[] { 100101 }, P.stageRewardItemList);
	}

	[Fact]
	public void StageEndGoesToTheLobbyAfterTheLastLevelOrASpecialOrFreePlay()
	{
		P.ResetStageReward();
		// Normal level 4 is the last level here: clearing it pays 600 to 799 gold, raises
		// maxNormalStageDifficulty to 2 and sends the lobby the reward state, and the lobby loads
		// one frame later.
		LoadGame(StageType.normal, StageDifficulty.normal, 4);
		StageObj.GM_StageClear();
		Assert.InRange(P.stageRewardGold, 600, 799);
		Assert.Equal(2, P.maxNormalStageDifficulty);
		Assert.True(M.getValue<int>(PlayerStatusManager.PlayerStatus.gameChainKill) >= 1);
		Assert.Equal(LobbyScene.LoadState.reward, M.getValue<LobbyScene.LoadState>(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState));
		EngineHost.Frame();
		Assert.Equal("Lobby", Application.loadedLevelName);

		P.ResetStageReward();
		// A special stage goes to the lobby after a single clear, with its result saved as true.
		LoadGame(StageType.special, StageDifficulty.easy, 0);
		StageObj.GM_StageClear();
		Assert.InRange(P.stageRewardGold, 500, 599);
		Assert.True(M.getValue<bool>(PlayerStatusManager.PlayerStatus.specialStageResult));
		EngineHost.Frame();
		Assert.Equal("Lobby", Application.loadedLevelName);

		P.ResetStageReward();
		// Free play loads the normal easy layout, pays nothing and tells the lobby to use its
		// exitFreePlay state.
		LoadGame(StageType.freePlay, StageDifficulty.easy, 0);
		Assert.Equal("normal_easy_0", StageObj.loadStageName);
		StageObj.GM_StageClear();
		Assert.Equal(0, P.stageRewardGold);
		Assert.Equal(LobbyScene.LoadState.exitFreePlay, M.getValue<LobbyScene.LoadState>(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState));
		EngineHost.Frame();
		Assert.Equal("Lobby", Application.loadedLevelName);
	}

	[Fact]
	public void NpcBulletsGetSizeClipAndDamage()
	{
		LoadGame(StageType.normal, StageDifficulty.hard, 0);
		R_Bullet b = Pool.R_bulletInstantiate(NpcBulletColor.Red, NpcBulletSize.L, NpcBulletNames.Bar, Vector3.zero, Quaternion.identity);
		// Size L gives a scale of 0.7 and the pool's second collider; the damage of 30 is the
		// normal hard value from the table in the next test.
		Assert.Equal(0.7f, b.transform.localScale.x, 3);
		Assert.Same(Pool.R_bulletCollider[1], b.bulletCollider);
		Assert.Equal("R_Blue_Bar", b.bulletClip.name);
		Assert.Equal("Blue_Explosion", b.explosionClip.name);
		Assert.Equal(30, b._bulletDamage);
		Assert.Same(Pool.transform, b.transform.parent);
		// Beams are parented under the pool as bullets are.
		Assert.Same(Pool.transform, Pool.R_BeamInstantiate(Vector3.one).transform.parent);
	}

	[Fact]
	public void BulletDamageFollowsDifficultyAndDoubleBulletsFireTheirPattern()
	{
		LoadGame(StageType.normal, StageDifficulty.easy, 0);
		// Expected damage by type and difficulty: normal 10, 20 and 30, special 15, 25 and 35 for
		// easy, normal and hard.
		var cases = new (StageType, StageDifficulty, int)[] { (StageType.normal, StageDifficulty.easy, 10), (StageType.normal, StageDifficulty.normal, 20),
			(StageType.normal, StageDifficulty.hard, 30), (StageType.special, StageDifficulty.easy, 15), (StageType.special, StageDifficulty.normal, 25), (StageType.special, StageDifficulty.hard, 35) };
		foreach (var (type, difficulty, damage) in cases) {
			Stage(type, difficulty, 0);
			// The pool is turned off and on after each stage change so that it picks up the new
			// difficulty before the next bullet is made.
			Pool.gameObject.SetActive(false);
			Pool.gameObject.SetActive(true);
			Assert.Equal(damage, Pool.R_bulletInstantiate(NpcBulletColor.Blue, NpcBulletSize.M, NpcBulletNames.Circle, Vector3.zero, Quaternion.identity)._bulletDamage);
		}
		// hard: the double circle explodes after 1.5 s into two rings of 16
		NpcBulletFireCenterCircle circle = Pool.GetComponent<NpcBulletFireCenterCircle>();
		// Made while the last case, special hard, is still set.
		R_Bullet d = Pool.R_bulletInstantiate(NpcBulletColor.Blue, NpcBulletSize.M, NpcBulletNames.DoubleCircle, Vector3.zero, Quaternion.identity);
		Assert.True(d.isDoubleBullet);
		// At 1.4 s nothing has fired; by 1.6 s the double bullet is gone and 16 circle bullets
		// exist, and by 1.8 s the second ring brings the total to 32.
		EngineHost.Wait(1.4f);
		Assert.Equal(0, Owned(circle));
		EngineHost.Wait(0.2f);
		Assert.False(d.gameObject.activeSelf);
		Assert.Equal(16, Owned(circle));
		EngineHost.Wait(0.2f);
		Assert.Equal(32, Owned(circle));
		// easy: the double n-way fires 5 twice, 0.3 s apart; the double normal one bullet twice
		Stage(StageType.normal, StageDifficulty.easy, 0);
		Pool.gameObject.SetActive(false);
		Pool.gameObject.SetActive(true);
		NpcBulletFireCenterNway nway = Pool.GetComponent<NpcBulletFireCenterNway>();
		// The first ring of 5 fires at once and the second 0.3 s later, so the count is 5 straight
		// after the call and 10 by 0.4 s.
		Pool.R_DoubleBulletFire(NpcBulletNames.DoubleNway, Vector3.zero, 0f);
		Assert.Equal(5, Owned(nway));
		EngineHost.Wait(0.4f);
		Assert.Equal(10, Owned(nway));
		// The double normal bullets are counted under the n-way manager too: 10 plus 2 gives 12.
		Pool.R_DoubleBulletFire(NpcBulletNames.DoubleNormal, Vector3.zero, 0f);
		EngineHost.Wait(0.4f);
		Assert.Equal(12, Owned(nway));
		int count;
		// Reports through count how many bullets it exploded, 12 here, and leaves none of that
		// manager's bullets active.
		nway.allBulletExplosion(out count);
		Assert.Equal(12, count);
		Assert.Equal(0, Owned(nway));
	}

	[Fact]
	public void PoolReusesRecyclesAndDropsBulletsLeavingTheView()
	{
		LoadGame(StageType.normal, StageDifficulty.easy, 2);
		R_Bullet prefab = BulletPrefab;
		// Loading the level fills the pool in advance with at least 100 bullets.
		int pooled = ObjectPool.Count(prefab);
		Assert.True(pooled >= 100);
		R_Bullet b = Pool.R_bulletInstantiate(NpcBulletColor.Blue, NpcBulletSize.M, NpcBulletNames.Circle, Vector3.zero, Quaternion.identity);
		// Each spawn takes one object out of the pool.
		Assert.Equal(pooled - 1, ObjectPool.Count(prefab));
		// Moving down at speed 10 the bullet is still in view at 0.3 s and has left it by 0.8 s;
		// it is then recycled, so it is inactive, unparented, has speed 0, and is back in the pool
		// where the next Spawn returns that same object.
		b.Fire(Vector3.down, 10f);
		EngineHost.Wait(0.3f);
		Assert.True(b.gameObject.activeSelf);
		EngineHost.Wait(0.5f);
		Assert.False(b.gameObject.activeSelf);
		Assert.Null(b.transform.parent);
		Assert.Equal(0f, b.speed);
		Assert.Equal(pooled, ObjectPool.Count(prefab));
		Assert.Same(b, prefab.Spawn());
	}

	[Fact]
	public void PoolWarmsOnceGrowsWhenEmptyAndRecordsItsSize()
	{
		RecycleObject prefab = Scenes.Add<RecycleObject>("poolTestObj", null, false);
		prefab.Pooling(3);
		// Only the first Pooling call fills the pool; the later call with 5 leaves the count at 3.
		prefab.Pooling(5);
		Assert.Equal(3, ObjectPool.Count(prefab));
		// The fourth spawn finds the pool of 3 empty and makes a new object, so all four are
		// distinct and active.
		var spawned = Enumerable.Range(0, 4).Select(i => prefab.Spawn()).ToList();
		Assert.Equal(4, spawned.Distinct().Count());
		Assert.True(spawned.All(s => s.gameObject.activeSelf));
		spawned[0].Recycle();
		// Recycling the same object twice adds it to the pool only once, so the count is 1, not 2.
		spawned[0].Recycle();
		Assert.Equal(1, ObjectPool.Count(prefab));
		ObjectPool.Record(StageType.special, StageDifficulty.hard, 9);
		// For the recorded stage the 4 objects made so far are returned; any other stage gets the
		// default passed in, 7 here.
		Assert.Equal(4, ObjectPool.RecordedCount(new StageLevelInfo { _type = StageType.special, _difficulty = StageDifficulty.hard, _level = 9 }, prefab, 7));
		Assert.Equal(7, ObjectPool.RecordedCount(new StageLevelInfo { _type = StageType.special, _difficulty = StageDifficulty.hard, _level = 8 }, prefab, 7));
		// Clearing empties the pool and also destroys objects that were out of it: a frame later
		// spawned[0] compares as false.
		ObjectPool.Clear();
		Assert.Equal(0, ObjectPool.Count(prefab));
		EngineHost.Frame();
		Assert.False(spawned[0]);
		// no pool: a plain copy, destroyed on recycle
		RecycleObject loose = prefab.Spawn();
		Assert.True(loose.gameObject.activeSelf);
		loose.Recycle();
		EngineHost.Frame();
		Assert.False(loose);
	}

	/// <summary>
	/// Stands in for PlayMaker entering a state; with 0 seconds it returns whether OnEnter alone
	/// finished the action.
	/// </summary>
	static bool Run(FsmStateAction a, GameObject owner, float seconds)
	{
		a.Owner = owner;
		a.OnEnter();
		return Go(a, seconds);
	}

	// The state's following frames: OnUpdate each frame until the action finishes.
	static bool Go(FsmStateAction a, float seconds)
	{
		// Finished is checked before each step, so an action done in OnEnter gets no OnUpdate;
		// each step runs one engine frame, then one OnUpdate.
		for (float t = 0f; !a.Finished && t < seconds; t += EngineHost.FrameTime) { EngineHost.Frame(); a.OnUpdate(); }
		return a.Finished;
	}

	[Fact]
	public void PlayMakerActionsOnBulletsAndStageFinishOnEnter()
	{
		LoadGame(StageType.normal, StageDifficulty.hard, 2);
		// Both variables start at 0 and are filled on enter from the stage LoadGame set: level 2,
		// hard.
		var info = new CartonGetStageInfo { level = 0, diffcult = 0 };
		Assert.True(Run(info, Pool.gameObject, 0f));
		Assert.Equal(2, info.level.Value);
		Assert.Equal((int)StageDifficulty.hard, info.diffcult.Value);

		NpcBulletFireCenterCircle circle = Pool.GetComponent<NpcBulletFireCenterCircle>();
		// Sets up rings of 4 repeated 3 times 0.5 s apart; stopping on enter leaves only the first
		// ring of 4 after 1.2 s.
		circle.Load(new R_BulletCircleData { bulletCount = 4, _refeatSupport = new R_RefeatSupport { Count = 3, Interval = 0.5f } }, Vector3.zero);
		Assert.True(Run(new CartonFireStop { bulletMgrs = new FsmObject[] { circle } }, Pool.gameObject, 0f));
		EngineHost.Wait(1.2f);
		Assert.Equal(4, Owned(circle));

		// With the delay type the added speed applies only after 0.5 s: 0 at 0.3 s and 2 by 0.6 s.
		var accel = new CartonNpcBulletAccel { bulletMgrs = new FsmObject[] { circle }, applyType = CartonActionEnums.ApplyTimeType.delay, applyTime = 0.5f, addSpeed = 2f };
		Assert.True(Run(accel, Pool.gameObject, 0f));
		R_Bullet b = UnityEngine.Object.FindObjectsOfType<R_Bullet>().First(x => x.owner == circle);
		EngineHost.Wait(0.3f);
		Assert.Equal(0f, b.speed);
		EngineHost.Wait(0.3f);
		Assert.Equal(2f, b.speed);
	}

	[Fact]
	public void PlayMakerActionsFinishWhenTheirConditionHolds()
	{
		GameObject land = new GameObject("land") { tag = c_gameTag.LandForm };
		GameObject npc = new GameObject("npc");
		npc.transform.parent = land.transform;
		npc.transform.position = new Vector3(0f, 2f, 0f);
		// A default FsmOwnerDefault points each action at the owner passed to Run, here the npc.
		var self = new FsmOwnerDefault();

		var posY = new CartonConditionCheck { gameObject = self, _ConditionType = CartonActionEnums.ActionCheckCondition.position_Y, _ConditionValue = 0f };
		// The npc at y 2 is above the 0 line, so the check keeps waiting; once it is moved to
		// -0.5, one update finishes it.
		Assert.False(Run(posY, npc, 0.2f));
		npc.transform.position = new Vector3(0f, -0.5f, 0f);
		posY.OnUpdate();
		Assert.True(posY.Finished);
		var landY = new CartonConditionCheck { gameObject = self, _ConditionType = CartonActionEnums.ActionCheckCondition.landform_Position_Y, _ConditionValue = -1f };
		land.tag = "Untagged";	// no landform above the npc yet: it waits and looks again
		Assert.False(Run(landY, npc, 0.2f));
		land.tag = c_gameTag.LandForm;
		// With the landform tagged again and moved to y -2, one more update finishes the check.
		land.transform.position = new Vector3(0f, -2f, 0f);
		landY.OnUpdate();
		Assert.True(landY.Finished);
		var time = new CartonConditionCheck { gameObject = self, _ConditionType = CartonActionEnums.ActionCheckCondition.time, _ConditionValue = 0.5f };
		// A 0.5 s condition is not met after 0.4 s but is within 0.15 s more.
		Assert.False(Run(time, npc, 0.4f));
		Assert.True(Go(time, 0.15f));

		npc.transform.position = Vector3.zero;
		// The rectangle spans -1 to 1 on both axes and is checked every 0.2 s; the npc at the
		// origin stays inside, and after it moves to x 3 the next check, within 0.25 s, finishes
		// the action.
		var view = new CartonCheckOutOfGameView { gameObject = self, rectangle = new Rect(-1f, -1f, 2f, 2f), checkInterval = 0.2f };
		Assert.False(Run(view, npc, 0.5f));
		npc.transform.position = new Vector3(3f, 0f, 0f);
		Assert.True(Go(view, 0.25f));

		GameObject r1 = new GameObject("r1"), r2 = new GameObject("r2");
		Renderer[] rs = { r1.AddComponent<Renderer>(), r2.AddComponent<Renderer>() };
		// The empty middle entry is passed over; during the blink the renderers are off at 0.25 s,
		// and since finishStateEnable is set they are switched back on when the 1 s blink ends.
		var blink = new CartonBlinkObject { applyObjects = new FsmGameObject[] { r1, new FsmGameObject(), r2 }, applyTime = 1f, finishStateEnable = true };
		Assert.False(Run(blink, npc, 0.25f));
		Assert.All(rs, r => Assert.False(r.enabled));
		Assert.True(Go(blink, 0.8f));
		Assert.All(rs, r => Assert.True(r.enabled));

		npc.transform.position = new Vector3(2f, 3f, 0f);
		// The target offsets fall in -1 to 1 on each axis around the start (2, 3), so the npc ends
		// with x between 1 and 3 and y between 2 and 4; the 0.5 s tween is not done at 0.3 s but
		// is by 0.6 s.
		var move = new CartonHotweenRandomMove { gameObject = self, targetXMin = -1f, targetXMax = 1f, targetYMin = -1f, targetYMax = 1f, tweenTime = 0.5f };
		Assert.False(Run(move, npc, 0.3f));
		Assert.True(Go(move, 0.3f));
		Assert.InRange(npc.transform.position.x, 1f, 3f);
		Assert.InRange(npc.transform.position.y, 2f, 4f);
	}
}
