// Stand-in for the Unity engine (WWW, AssetBundle, Caching) over local files only. A plain stand-in, not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
	// A bundle is a local folder (or file); its assets are loaded like Resources from inside the folder.
	public class AssetBundle : Object
	{
		internal string path;
		public Object Load(string name) { return Resources.LoadFile(Path.Combine(path, name), null); }
		public Object Load(string name, Type type) { return Resources.LoadFile(Path.Combine(path, name), type); }
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
	}

	// Reads a local file at once (file:// or jar:file:// urls); any other url fails.
	public class WWW : IDisposable
	{
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public AssetBundle assetBundle { get; private set; }

		internal static string LocalPath(string url)
		{
			if (url.StartsWith("jar:")) url = url.Substring(4).Replace("!/assets/", "/assets/");
			return url.StartsWith("file://") ? url.Substring(7) : null;
		}
		public WWW(string url)
		{
			string p = LocalPath(url);
			if (p != null && (File.Exists(p) || Directory.Exists(p))) assetBundle = new AssetBundle { path = p, name = Path.GetFileName(p) };
			else error = "Couldn't open " + url;
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public void Dispose() { }
	}

	public static class Caching
	{
		public static bool IsVersionCached(string url, int version)
		{
			string p = WWW.LocalPath(url);
			return p != null && (File.Exists(p) || Directory.Exists(p));
		}
	}
}
