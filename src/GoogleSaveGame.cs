using System;
using System.Collections.Generic;

/// <summary>
/// Progress restored from the Google Play Games saved game. When resetFromSaveGames is set,
/// StartScene applies _loadedStatus in place of the local save once and clears both.
/// </summary>
public class GoogleSaveGame
{
	public static readonly GoogleSaveGame instance = new GoogleSaveGame();

	public bool resetFromSaveGames;

	public Dictionary<string, object> _loadedStatus;
}
