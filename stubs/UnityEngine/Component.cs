// Stand-in for the Unity engine (Component, Transform, Behaviour, Renderer, Camera, Animation, audio). A plain stand-in, not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.tag == t; }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			bool was = gameObject.activeInHierarchy;
			if (was && !(p is null || p.gameObject.activeInHierarchy)) EngineHost.Deactivating(gameObject);
			if (_parent is not null) _parent.children.Remove(this);
			_parent = p;
			if (p is not null) p.children.Add(this);
			if (worldPositionStays) position = pos;
			if (!was && gameObject.activeInHierarchy) EngineHost.Activated(gameObject);
		}
		public Transform root { get { return _parent is null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 lossyScale { get { return _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 position
		{
			get { return _parent is null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition); }
			set
			{
				if (_parent is null) { localPosition = value; return; }
				Vector3 d = Quaternion.Inverse(_parent.rotation) * (value - _parent.position), s = _parent.lossyScale;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		public Quaternion rotation
		{
			get { return _parent is null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (value == enabledFlag) return;
				enabledFlag = value;
				EngineHost.EnabledChanged(this);
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		/// <summary>
		/// Unity gives the first enabled camera tagged MainCamera, or null when there is none; this
		/// stub falls back to any enabled camera.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera[] all = (Camera[])FindObjectsOfType(typeof(Camera));
				return all.FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")) ?? all.FirstOrDefault(c => c.enabled);
			}
		}
		float unit { get { return 2f * orthographicSize / Screen.height; } }
		/// <summary>
		/// Always maps as an orthographic camera facing +z with its rotation ignored: size 5 on a
		/// 600-pixel-high screen gives 1/60 world unit a pixel. Unity also applies rotation and
		/// perspective.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1f, normalizedTime;
	}

	// Plays instantly-timed: a clip "plays" for its length (at its speed) of game time, then stops.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState playing;
		float endTime;

		public AnimationState this[string name]
		{
			get
			{
				if (!states.ContainsKey(name) && clip != null && clip.name == name) states[name] = new AnimationState { clip = clip };
				AnimationState s;
				return states.TryGetValue(name, out s) ? s : null;
			}
		}
		public bool Play() { return clip != null && Play(clip.name); }
		/// <summary>
		/// Unlike Unity, nothing is sampled and looping clips still stop: Play only sets an end
		/// time, e.g. a 2 s clip at speed 2 from the start ends 1 s later.
		/// </summary>
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			playing = s;
			float speed = Mathf.Abs(s.speed);
			float left = s.speed < 0 ? s.normalizedTime : 1f - s.normalizedTime;
			if (left <= 0) left = 1f;
			endTime = Time.time + (speed == 0 ? 0 : left * s.clip.length / speed);
			return true;
		}
		public void Stop() { playing = null; }
		public bool isPlaying { get { return playing != null && Time.time < endTime; } }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour { }
}
