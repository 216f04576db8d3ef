// The start: plays the engine's part. Starts the game server stand-in and points the game at it, loads the
// start scene, runs frames and reads a player's commands from standard input:
//   tap NAME | type NAME TEXT | key escape | wait SECONDS | show | load SCENE | quit
// Save data, and the server stand-in's accounts, go to the folder in GAME_SAVE_DIR (default: save/ beside the program).
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int port = GameServer.GameServerHost.Start(int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out int p) ? p : 0,
			System.IO.Path.Combine(EngineHost.SaveFolder, "accounts.json"));
		Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + port);
		EngineHost.SceneBuilder = Scenes.Build;
		EngineHost.LoadScene("CARTONScene");
		EngineHost.Wait(0.1f);
		Console.WriteLine("scene " + Application.loadedLevelName + ", server 127.0.0.1:" + port + ", save " + EngineHost.SaveFolder);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			if (!Run(words)) break;
			EngineHost.Frame();
		}
		Application.Quit();	// the player closes the game: the engine tells the scripts
		GameServer.GameServerHost.Stop();
		return 0;
	}

	public static bool Run(string[] words)
	{
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "tap":
			GameObject go = Host.Find(arg);
			if (go == null) Console.WriteLine("no object named " + arg);
			else Host.Hit(go).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			break;
		case "type":
			UIInput input = Host.Find(arg)?.GetComponent<UIInput>();
			if (input == null) Console.WriteLine("no input named " + arg);
			else input.value = words.Length > 2 ? words[2] : "";
			break;
		case "key":
			if (arg == "escape") EngineHost.PressKey(KeyCode.Escape);
			break;
		case "wait":
			// frames at a device's pace, so the server's replies arrive while the game waits
			for (float t = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture); t > 0f; t -= EngineHost.FrameTime) {
				EngineHost.Frame();
				System.Threading.Thread.Sleep(1000 / 30);
			}
			break;
		case "load":
			EngineHost.LoadScene(arg);
			break;
		case "show":
			Console.Write(Host.Show());
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("commands: tap NAME | type NAME TEXT | key escape | wait SECONDS | show | load SCENE | quit");
			break;
		}
		return true;
	}
}

// What a player sees and touches: objects by name (shown ones first), and the shown labels and buttons.
public static class Host
{
	public static GameObject Find(string name)
	{
		var all = EngineHost.AllObjects.Where(g => g.name == name).ToList();
		return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
	}

	// Where a tap on go lands: a shown object laid over it (a lock over its button) takes it, as the touch hits that first.
	public static GameObject Hit(GameObject go)
	{
		Cover c = go.GetComponent<Cover>();
		return c != null && c.over.activeInHierarchy ? c.over : go;
	}

	public static string Show()
	{
		var sb = new System.Text.StringBuilder("scene: " + Application.loadedLevelName + "\n");
		foreach (GameObject g in EngineHost.AllObjects.Where(g => g.activeInHierarchy)) {
			UILabel label = g.GetComponent<UILabel>();
			if (label != null && !string.IsNullOrEmpty(label.text)) sb.Append("  " + g.name + ": " + label.text.Replace("\n", " | ") + "\n");
			UITextList list = g.GetComponent<UITextList>();
			if (list != null) foreach (string l in list.lines) if (l.Trim().Length > 0) sb.Append("  " + g.name + ": " + l + "\n");
			if (g.GetComponent<UIButton>() != null) sb.Append("  [" + g.name + "]\n");
		}
		return sb.ToString();
	}
}

// Marks the object laid over this one in the scene.
public class Cover : MonoBehaviour
{
	public GameObject over;
}
