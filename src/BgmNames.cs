/// <summary>
/// BGM clips; the first is the start scene's.
/// </summary>
public enum BgmFileNames {
	bgm_start,
	bgm_lobby,
}

public enum BgmPlayListNames {
	startBGM,
	lobbyBGM,
}
