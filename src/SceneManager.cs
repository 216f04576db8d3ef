using System;
using UnityEngine;

public enum SceneNames {
	CARTONScene,
	Lobby,
	Tutorial,
	LoadPage,
	InGame,
	makeStage,
}

public enum StageType {
	none = -1,
	normal,
	special,
	freePlay,
}

public enum StageDifficulty {
	none = -1,
	easy,
	normal,
	hard,
	COUNT,
}

public enum StageClearState {
	none,
	clear,
}

/// <summary>
/// The stage chosen to play: type, difficulty and level.
/// </summary>
public class StageLevelInfo {
	public	StageType		_type		= StageType.normal;
	public	StageDifficulty	_difficulty	= StageDifficulty.easy;
	public	int				_level		= 0;

	public StageLevelInfo Copy() {
		StageLevelInfo info	= new StageLevelInfo();
		info._type			= _type;
		info._difficulty	= _difficulty;
		info._level			= _level;
		return info;
	}
}

/// <summary>
/// Scene loading by name and the stage chosen for the next play.
/// </summary>
public static class SceneManager {
	static	StageLevelInfo	_stageLevelInfo	= new StageLevelInfo();

	public static void LoadScene(SceneNames scene) {
		Application.LoadLevel(scene.ToString());
	}

	/// <summary>
	/// The loaded scene; a name that is no SceneNames (or none yet) reads as the start scene.
	/// </summary>
	public static SceneNames getSceneName() {
		SceneNames scene;
		if (Enum.TryParse<SceneNames>(Application.loadedLevelName, out scene)) {
			return scene;
		}
		return SceneNames.CARTONScene;
	}

	public static StageLevelInfo getStageLevelInfo() {
		return _stageLevelInfo;
	}

	/// <summary>
	/// Keeps a copy, so later changes to info do not reach the stored stage.
	/// </summary>
	public static void LoadStageInfo(StageLevelInfo info) {
		if (info == null) {
			return;
		}
		_stageLevelInfo	= info.Copy();
	}
}
