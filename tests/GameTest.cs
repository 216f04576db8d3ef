// Test host: each test starts the game as the example does, from a clean engine, fresh game singletons and its
// own empty save folder, with the game server stand-in running on this machine.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected static readonly int port = GameServer.GameServerHost.Start(0);
	protected readonly string save = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + port);
		EngineHost.SaveFolder = save;
		EngineHost.SceneBuilder = Scenes.Build;
		NewRun();
	}

	// The engine and the game's singletons as a new start of the program finds them; the save folder stays.
	protected static void NewRun()
	{
		EngineHost.Reset();
		foreach (Type t in new[] { typeof(PlayerStatusManager), typeof(PlayerBaseInformationManager) })
			t.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (Directory.Exists(save)) Directory.Delete(save, true);
	}

	protected static PlayerBaseInformationManager P { get { return PlayerBaseInformationManager.Instance; } }

	protected static PlayerStatusManager M { get { return PlayerStatusManager.Instance; } }

	protected static bool On(string name) { return Find(name).activeInHierarchy; }

	// Now on the UTC+9 clock that apLastUseTime is kept in.
	protected static double KoreaNow() { return CartonUnityHelper.ConvertToUnixTimeStampKorea(DateTime.UtcNow.AddHours(9)); }

	// Saves the status, then taps Start in the start scene, which copies the save and loads the lobby.
	protected static void StartFromSave()
	{
		M.SaveData();
		Load("CARTONScene");
		Tap("StartButton");
		Assert.Equal("Lobby", Application.loadedLevelName);
	}

	// Types the name into the start scene's new-account panel and sends it.
	protected static void SendName(string name)
	{
		Tap("NewAccountButton");
		Program.Run(new[] { "type", "UserName", name });
		Tap("SendButton");
	}

	protected static void Load(string scene) { EngineHost.LoadScene(scene); EngineHost.Frame(); }

	protected static void Tap(string name) { Program.Run(new[] { "tap", name }); EngineHost.Frame(); }

	protected static GameObject Find(string name) { return Host.Find(name); }

	protected static string Text(string name) { return Find(name).GetComponent<UILabel>().text; }

	// Runs frames for up to seconds of real time until the condition holds (server replies arrive in real time).
	protected static bool Until(Func<bool> condition, float seconds = 30f)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (clock.Elapsed.TotalSeconds < seconds) {
			if (condition()) return true;
			EngineHost.Frame();
			Thread.Sleep(5);
		}
		return condition();
	}
}
