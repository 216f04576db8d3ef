// Stand-in for the Unity engine (UnityEngine.GameObject). A plain stand-in, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, keep;
		public string tag = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			EngineHost.Register(this);
			AddComponent<Transform>();
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return activeSelfFlag && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value)
		{
			if (value == activeSelfFlag) return;
			bool was = activeInHierarchy;
			if (was) EngineHost.Deactivating(this);
			activeSelfFlag = value;
			if (activeInHierarchy && !was) EngineHost.Activated(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (type == typeof(Transform)) return c;
			EngineHost.Added(c);
			return c;
		}

		IEnumerable<Component> live { get { return components.Where(c => !c.destroyed); } }
		public T GetComponent<T>() { return live.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return live.FirstOrDefault(type.IsInstanceOfType); }

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform t in transform.children.ToArray())
				foreach (GameObject g in t.gameObject.Tree(includeInactive)) yield return g;
		}
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Tree(includeInactive).SelectMany(g => g.live.OfType<T>()).ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t is not null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) any |= EngineHost.Call(c, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
		/// <summary>
		/// Empty here, so the object keeps its current pose, whereas Unity's SampleAnimation sets
		/// the animated properties to their values at that time in the clip.
		/// </summary>
		public void SampleAnimation(AnimationClip clip, float time) { }

		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.AllObjects)
			{
				if (go.name != parts[0] || !go.activeInHierarchy || (name.StartsWith("/") && go.transform.parent is not null)) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// Any tag string is accepted here, and an unknown tag gives an empty array, whereas Unity
		/// throws for a tag that is not defined in its tag manager.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.AllObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}
}
