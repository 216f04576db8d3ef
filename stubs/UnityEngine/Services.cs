// Stand-in for the Unity engine (Time, Debug, PlayerPrefs, Resources, Application, Input, SystemInfo, Screen). A plain stand-in, not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Debug
	{
		/// <summary>
		/// Writes to standard output, with a prefix for errors and exceptions, where Unity writes
		/// to its console and log file.
		/// </summary>
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}

	// Values live in <SaveFolder>/playerprefs.txt, one "type<TAB>key<TAB>value" line each, written by Save.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(EngineHost.SaveFolder, "playerprefs.txt"); } }
		static string Esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unesc(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				values = new Dictionary<string, object>();
				loadedFrom = FilePath;
				if (File.Exists(loadedFrom))
					foreach (string line in File.ReadAllLines(loadedFrom, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string v = Unesc(p[2]);
						values[Unesc(p[1])] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
					}
				return values;
			}
		}
		internal static void Forget() { values = null; }
		public static void Save()
		{
			Directory.CreateDirectory(EngineHost.SaveFolder);
			File.WriteAllLines(FilePath, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Esc(kv.Key) + "\t" +
				Esc(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())), Encoding.UTF8);
		}
		static void Set(string key, object value) { Values[key] = value; }
		static T Get<T>(string key, T defaultValue) { object v; return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public static class Resources
	{
		static readonly string[] textExt = { ".xml", ".txt", ".json", ".csv", ".bytes" }, imageExt = { ".png", ".jpg" };
		internal static Object LoadFile(string pathNoExt, Type type)
		{
			string file = textExt.Concat(imageExt).Select(e => pathNoExt + e).FirstOrDefault(File.Exists);
			if (file == null) return null;
			Object o;
			// Any image gives an empty 2 x 2 Texture2D whatever the file holds, whereas Unity
			// loads the picture's real size and pixels.
			if (imageExt.Contains(Path.GetExtension(file))) o = new Texture2D(2, 2);
			else o = new TextAsset { bytes = File.ReadAllBytes(file) };
			o.name = Path.GetFileName(pathNoExt);
			return type == null || type.IsInstanceOfType(o) ? o : null;
		}
		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type type)
		{
			Object o;
			if (EngineHost.Prefabs.TryGetValue(path, out o) && o) return type == null || type.IsInstanceOfType(o) ? o : null;
			return LoadFile(Path.Combine(EngineHost.ResourcesFolder, path), type);
		}
	}

	public enum SystemLanguage { Chinese, English, French, German, Japanese, Korean, Spanish, ChineseSimplified, ChineseTraditional, Unknown }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string loadedLevelName { get; internal set; } = "";
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static void Quit()
		{
			if (EngineHost.QuitRequested) return;
			EngineHost.QuitRequested = true;
			EngineHost.SendToAll("OnApplicationQuit");
		}
		public static void LoadLevel(string name) { EngineHost.LoadScene(name); }
		/// <summary>
		/// Only prints the address, where Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class Input
	{
		internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		public static bool GetKeyUp(KeyCode key) { return pressed.Contains(key); }
		public static Vector3 mousePosition { get; set; }
	}

	public static class SystemInfo
	{
		static string id, idFolder;
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (id != null && idFolder == EngineHost.SaveFolder) return id;
				idFolder = EngineHost.SaveFolder;
				string file = Path.Combine(idFolder, "device_id.txt");
				id = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
				if (id.Length == 0)
				{
					// A random Guid is kept in device_id.txt under the save folder, where Unity
					// gives an identifier taken from the device.
					id = Guid.NewGuid().ToString("N");
					Directory.CreateDirectory(idFolder);
					File.WriteAllText(file, id);
				}
				return id;
			}
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable here so tests can change the screen size; in Unity both are read-only.
		/// </summary>
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}
}
