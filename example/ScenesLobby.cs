public static partial class Scenes
{
	static void Lobby()
	{
		LobbyScene lobby = Add<LobbyScene>("_LobbyScene");
		LobbyExtras(lobby);
	}
}
