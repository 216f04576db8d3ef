public static partial class Scenes
{
	// Lobby parts for quests, attendance, stage choice, lobby items, catalogue, ranking, ads, notices and Google Play.
	static void LobbyExtras(LobbyScene lobby)
	{
	}
}
