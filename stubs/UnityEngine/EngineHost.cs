// Stand-in for the Unity engine: the host-facing side (frames, scene loads, keys, messages, object registry). A plain stand-in, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 30f;
		static string saveFolder, resourcesFolder;
		public static string SaveFolder
		{
			get { return saveFolder ?? (Environment.GetEnvironmentVariable("GAME_SAVE_DIR") is string s && s.Length > 0 ? s : Path.Combine(AppContext.BaseDirectory, "save")); }
			set { saveFolder = value; }
		}
		public static string ResourcesFolder
		{
			get { return resourcesFolder ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { resourcesFolder = value; }
		}
		public static Action<string> SceneBuilder;
		// Objects the host puts up as loadable by Resources.Load(path) (e.g. prefab GameObjects, kept inactive).
		public static Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();
		public static bool QuitRequested;

		static List<GameObject> objects = new List<GameObject>();
		static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static List<string> scenes = new List<string>();
		static string pendingScene;
		static bool inFrame, building, loading;
		static int suppress;

		internal static bool Dead(GameObject g) { for (; g is not null; g = g.transform.parent?.gameObject) if (g.destroyed) return true; return false; }
		public static List<GameObject> AllObjects { get { return objects.Where(g => !Dead(g)).ToList(); } }
		internal static void Register(GameObject g) { objects.Add(g); }

		// ---- messages by reflection (any visibility) ----
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo Pick(Type t, string name, object arg)
		{
			MethodInfo[] ms;
			if (!methods.TryGetValue((t, name), out ms))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
					list.AddRange(x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
				methods[(t, name)] = ms = list.ToArray();
			}
			// No value: a method without parameters only. A value: the method that takes it, else one without parameters.
			if (arg == null) return ms.FirstOrDefault(m => m.GetParameters().Length == 0);
			return ms.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
				?? ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms.FirstOrDefault();
		}
		internal static object Invoke(object target, string name, object arg) { object r; Call(target, name, arg, out r); return r; }
		static bool Call(object target, string name, object arg, out object result)
		{
			result = null;
			MethodInfo m = Pick(target.GetType(), name, arg);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args[0] = pt.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, pt);
			}
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}
		// Calls the method if the object has it; a coroutine method on a MonoBehaviour is started as a coroutine.
		internal static bool Call(object target, string name, object arg = null)
		{
			object r;
			if (!Call(target, name, arg, out r)) return false;
			if (r is IEnumerator e && target is MonoBehaviour mb) mb.Run(e, null);
			return true;
		}
		static void Safe(object target, string name, object arg = null)
		{
			try { Call(target, name, arg); } catch (Exception e) { Debug.LogException(e); }
		}
		// Sends a message to every MonoBehaviour on an active object (e.g. OnApplicationPause, OnApplicationQuit).
		public static void SendToAll(string name, object arg = null)
		{
			foreach (MonoBehaviour mb in Behaviours()) if (!mb.destroyed) Safe(mb, name, arg);
		}
		static List<MonoBehaviour> Behaviours()
		{
			return AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(mb => mb.awoken && !mb.destroyed).ToList();
		}

		// ---- life cycle ----
		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour mb) || building || suppress > 0 || !c.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Safe(mb, "Awake");
			if (mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) Safe(mb, "OnEnable");
		}
		internal static void Activated(GameObject go)
		{
			if (suppress > 0) return;
			foreach (GameObject g in go.Tree(false).ToList())
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (mb.destroyed || !g.activeInHierarchy) continue;
					if (!mb.awoken)
					{
						if (building) continue;
						mb.awoken = true;
						Safe(mb, "Awake");
					}
					if (mb.enabledFlag && !mb.destroyed && g.activeInHierarchy) Safe(mb, "OnEnable");
				}
		}
		internal static void Deactivating(GameObject go)
		{
			foreach (GameObject g in go.Tree(false).ToList())
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					mb.StopAllCoroutines();
					if (mb.awoken && mb.enabledFlag && !mb.destroyed) Safe(mb, "OnDisable");
				}
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (b is MonoBehaviour mb && mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy)
				Safe(mb, mb.enabledFlag ? "OnEnable" : "OnDisable");
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float t)
		{
			if (t <= 0f) obj.destroyed = true;
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		static void FlushDestroys(bool all)
		{
			List<KeyValuePair<Object, float>> due = destroys.Where(d => all || d.Value <= Time.time).ToList();
			destroys.RemoveAll(due.Contains);
			foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				if (!objects.Contains(go)) return;
				List<GameObject> tree = go.Tree(true).ToList();
				if (go.activeInHierarchy) Deactivating(go);
				foreach (GameObject g in tree)
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) if (mb.awoken) Safe(mb, "OnDestroy");
				if (go.transform.parent is not null) go.transform.parent.children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) mb.StopAllCoroutines(); }
					g.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (obj is Component c)
			{
				if (c is Transform || !c.gameObject.components.Contains(c)) return;
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.awoken && mb.enabledFlag && mb.gameObject.activeInHierarchy) Safe(mb, "OnDisable");
					if (mb.awoken) Safe(mb, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else
			{
				if (obj is ScriptableObject so && ScriptableObject.all.Remove(so)) { Safe(so, "OnDisable"); Safe(so, "OnDestroy"); }
				obj.destroyed = true;
			}
		}

		// ---- Instantiate: deep copy of the object tree, serialized fields copied, references into the tree remapped ----
		internal static Object Clone(Object original, Transform parent, Action<Transform> place = null)
		{
			if (original is ScriptableObject so)
			{
				ScriptableObject copy = ScriptableObject.CreateInstance(so.GetType());
				CopyFields(so, copy, new Dictionary<Object, Object>());
				return copy;
			}
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			suppress++;
			GameObject root;
			try
			{
				root = CloneTree(src, map);
				root.name = src.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> kv in map.ToList()) if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
				if (parent is not null) root.transform.SetParent(parent, false);
				if (place != null) place(root.transform);
			}
			finally { suppress--; }
			if (root.activeInHierarchy) Activated(root);
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name) { tag = src.tag };
			dst.activeSelfFlag = src.activeSelfFlag;
			Transform s = src.transform, d = dst.transform;
			d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
			map[src] = dst; map[s] = d;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = dst.AddComponent(c.GetType());
				if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
				map[c] = n;
			}
			foreach (Transform child in s.children.ToList())
			{
				GameObject cg = CloneTree(child.gameObject, map);
				cg.transform.SetParent(d, false);
			}
			return dst;
		}
		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Auto-property backing fields are copied like serialized fields, though Unity
					// does not serialize them unless marked, so clones keep those values here but
					// not in Unity.
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || f.Name.Contains("k__BackingField");
					if (!serialized || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object mapped;
			if (v is Object o) return map.TryGetValue(o, out mapped) ? mapped : o;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) n.Add(Remap(x, map));
				return n;
			}
			// A [Serializable] class of the game or a library is copied with its saved fields, as Unity's serializer does.
			Type vt = v?.GetType();
			if (vt != null && vt.IsClass && vt.IsSerializable && !(v is Delegate) && vt.Assembly != typeof(object).Assembly)
			{
				object n = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(vt, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
				CopyFields(v, n, map);
				return n;
			}
			// Other values come back as they are, so a Dictionary or a class not marked
			// Serializable is shared with the original by reference. Unity does not serialize such
			// fields, and its clone keeps what its own field initializer made.
			return v;
		}

		// ---- scenes ----
		public static void LoadScene(string name)
		{
			if (inFrame || loading) pendingScene = name;
			else DoLoad(name);
		}
		static void DoLoad(string name)
		{
			loading = true;
			try { Load(name); } finally { loading = false; }
		}
		static void Load(string name)
		{
			FlushDestroys(true);
			foreach (GameObject g in objects.Where(g => g.transform.parent is null && !g.keep).ToList()) DestroyNow(g);
			if (!scenes.Contains(name)) scenes.Add(name);
			// The level passed to OnLevelWasLoaded is the order in which each scene name was first
			// loaded since the last Reset (the first scene is 0), not Unity's build-settings
			// index.
			int level = scenes.IndexOf(name);
			Application.loadedLevelName = name;
			building = true;
			try { if (SceneBuilder != null) SceneBuilder(name); }
			finally { building = false; }
			List<MonoBehaviour> fresh = AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(mb => !mb.awoken).ToList();
			foreach (MonoBehaviour mb in fresh)
				if (!mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.awoken = true; Safe(mb, "Awake"); }
			foreach (MonoBehaviour mb in fresh)
				if (mb.awoken && mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) Safe(mb, "OnEnable");
			SendToAll("OnLevelWasLoaded", level);
		}

		// ---- frames ----
		static bool Runs(MonoBehaviour mb) { return mb.enabledFlag && !mb.destroyed && !Dead(mb.gameObject) && mb.gameObject.activeInHierarchy; }
		public static void Frame()
		{
			inFrame = true;
			try
			{
				Time.frameCount++;
				// Both clocks advance by the fixed 1/30 s step (Time.time scaled by timeScale)
				// rather than by measured time as in Unity, so realtimeSinceStartup counts frames,
				// not wall time.
				Time.realtimeSinceStartup += FrameTime;
				Time.deltaTime = FrameTime * Time.timeScale;
				Time.time += Time.deltaTime;
				Input.pressed = Input.pending;
				Input.pending = new HashSet<KeyCode>();
				List<MonoBehaviour> all = Behaviours();
				foreach (MonoBehaviour mb in all) if (!mb.started && Runs(mb)) { mb.started = true; Safe(mb, "Start"); }
				// FixedUpdate runs exactly once per frame while timeScale is above zero. Unity
				// runs it on its own fixed timestep, which can be zero or several times in one
				// frame.
				if (Time.timeScale > 0f) foreach (MonoBehaviour mb in all) if (mb.started && Runs(mb)) Safe(mb, "FixedUpdate");
				foreach (MonoBehaviour mb in all) if (mb.started && Runs(mb)) Safe(mb, "Update");
				foreach (MonoBehaviour mb in all)
					foreach (Coroutine c in mb.routines.ToList())
						if (!mb.destroyed && !Dead(mb.gameObject) && mb.gameObject.activeInHierarchy && c.lastFrame != Time.frameCount) c.Step();
				foreach (MonoBehaviour mb in all) if (mb.started && Runs(mb)) Safe(mb, "LateUpdate");
				FlushDestroys(false);
			}
			finally
			{
				inFrame = false;
				Input.pressed.Clear();
			}
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				DoLoad(s);
			}
		}
		public static void Wait(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / FrameTime - 0.001); n > 0; n--) Frame();
		}
		public static void PressKey(KeyCode key) { Input.pending.Add(key); }

		public static void Reset()
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent is null).ToList()) DestroyNow(g);
			foreach (ScriptableObject so in ScriptableObject.all.ToList()) DestroyNow(so);
			objects.Clear();
			destroys.Clear();
			scenes.Clear();
			Prefabs.Clear();
			pendingScene = null;
			inFrame = building = loading = false;
			suppress = 0;
			QuitRequested = false;
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.pending.Clear();
			Input.pressed.Clear();
			Application.loadedLevelName = "";
			PlayerPrefs.Forget();
		}
	}
}
