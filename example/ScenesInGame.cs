// The Tutorial and InGame scenes: the objects their scripts find (tags "Scene", "Stage", "Player", "MainCamera"), the stage's
// piece/spawner/NPC prefabs, the clear animation, and the bullet pool with the bullet and beam prefabs Resources.Load returns.
using UnityEngine;

public static partial class Scenes
{
	static void Tutorial()
	{
		TutorialScene t = Add<TutorialScene>("_TutorialScene");
		// The description list gets three entries, each a blank 320x240 texture.
		for (int i = 0; i < 3; i++) t._descTextureList.Add(new Texture2D(320, 240));
		// These are children of the scene object, and each calls a TutorialScene method by name on
		// tap.
		Button("PrevButton", t, "OnPrevButtonClick", t.gameObject);
		Button("NextButton", t, "OnNextButtonClick", t.gameObject);
		Button("SkipButton", t, "OnSkipButtonClick", t.gameObject);
	}

	static void InGame()
	{
		// This uses Obj plus AddComponent rather than Add, so InGameScene's public fields are not
		// wired to new child objects and only the tag is set.
		Obj("_InGameScene").AddComponent<InGameScene>().tag = c_gameTag.Scene;
		Obj("Utill").tag = c_gameTag.Utill;
		Obj("Player").tag = "Player";
		Camera cam = Add<Camera>("MainCamera");
		cam.tag = "MainCamera";
		// The extents start at (-4, -6) with width 8 and height 12, so they span x from -4 to 4
		// and y from -6 to 6.
		cam.gameObject.AddComponent<tk2dCamera>().ScreenExtents = new Rect(-4f, -6f, 8f, 12f);

		// Prefabs: inactive objects out of the scene's way, copied by ObjectPool.Spawn.
		R_NpcStatus npc = Add<R_NpcStatus>("npc", null, false);
		npc.maxHp = 3;
		npc.lifeTime = 1.5f;
		R_GeneralSpawner spawner = Add<R_GeneralSpawner>("spawner_npc", null, false);
		// The prefabs form a chain: the stage holds the piece, the piece holds the spawner, and
		// the spawner holds the NPC.
		spawner.npcPrefab = npc;
		spawner.spawnCount = 2;
		spawner.spawnInterval = 0.5f;
		StagePiece piece = Add<StagePiece>("StagePiece", null, false);
		piece.spawnerPrefabs = new[] { spawner };
		GameObject bullet = Obj(ManagedAssetNames.monsterBullet, null, false);
		bullet.AddComponent<R_Bullet>();
		bullet.AddComponent<tk2dSpriteAnimator>();
		// The bullet is registered under its asset name, and it is built with Obj, so R_Bullet's
		// fields stay unwired, unlike the beam's below.
		EngineHost.Prefabs[ManagedAssetNames.monsterBullet] = bullet;
		EngineHost.Prefabs[ManagedAssetNames.monsterBeam] = Add<R_BulletBeam>(ManagedAssetNames.monsterBeam, null, false).gameObject;

		Stage stage = Add<Stage>("Stage");
		stage.tag = c_gameTag.Stage;
		stage.StagePiecePrefab = piece;

		StageClearDirection clear = Add<StageClearDirection>("StageClearDirection");
		Add<UILabel>("StageClear", clear.gameObject, false).text = "STAGE CLEAR";

		npcBulletPoolManager pool = Add<npcBulletPoolManager>("npcBulletPoolManager");
		pool.gameObject.AddComponent<NpcBulletFireCenterNway>();
		pool.gameObject.AddComponent<NpcBulletFireCenterCircle>();
		pool.easyBulletDamage = 10; pool.normalBulletDamage = 20; pool.hardBulletDamage = 30;
		pool.SpecialEasyBulletDamage = 15; pool.SpecialNormalBulletDamage = 25; pool.SpecialHardBulletDamage = 35;
		pool.R_bulletCollider = new NpcBulletCollider[8];
		// Each index is cast to a bullet name. Only index 1 gets a box and every other index gets
		// a circle; all eight get both a radius and a size.
		for (int i = 0; i < 8; i++)
			pool.R_bulletCollider[i] = new NpcBulletCollider { name = (NpcBulletNames)i, type = i == 1 ? ColliderType.Box : ColliderType.Circle, radius = 0.2f, size = new Vector2(0.2f, 0.6f) };
	}
}
