// Stand-in for the MasterAudio plugin's BGM player. Not the real library: there is no sound device; it keeps
// the playlists and which playlist is playing.
using System.Collections.Generic;

public static class MasterAudio
{
	static readonly Dictionary<string, List<string>> playlists = new Dictionary<string, List<string>>();

	public static string PlayingPlaylist { get; private set; }

	public static void CreatePlaylist(string playlistName, IList<string> clipNames)
	{
		playlists[playlistName] = new List<string>(clipNames);
	}

	public static bool HasPlaylist(string playlistName)
	{
		return playlists.ContainsKey(playlistName);
	}

	/// <summary>Plays the clip at clipIndex of a known playlist; an unknown playlist changes nothing.</summary>
	public static void StartPlaylist(string playlistName, int clipIndex, bool loop)
	{
		if (!playlists.ContainsKey(playlistName))
		{
			return;
		}
		PlayingPlaylist = playlistName;
	}
}
