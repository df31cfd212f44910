// Stand-in for Unity's GameObject: plain, written from its callers in src/. Components get their
// messages (Awake, OnEnable, OnDisable, OnDestroy) as the object's active state changes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		bool _active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (var type in components) AddComponent(type);
		}

		GameObject(string name, bool root)
		{
			this.name = name;
			// Every object here gets a RectTransform, while Unity gives a plain Transform to
			// objects not created for UI.
			transform = new RectTransform { gameObject = this };
			components.Add(transform);
			EngineLoop.objects.Add(this);
		}

		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy { get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string t) { return tag == t; }
		/// <summary>
		/// This stub always returns the active scene, while Unity returns the scene the object
		/// belongs to.
		/// </summary>
		public Scene scene { get { return SceneManager.GetActiveScene(); } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			if (!was && activeInHierarchy) Activate();
			else if (was && !activeInHierarchy) Deactivate();
		}

		// Awake (once) and OnEnable for every component that became active, children included.
		internal void Activate()
		{
			if (!activeInHierarchy) return;
			var all = SelfAndChildren().Where(g => g.activeInHierarchy).ToList();
			foreach (var c in all.SelectMany(g => g.components).ToList())
				if (c is Behaviour b && !b.awoken && !b.destroyed && c.gameObject.activeInHierarchy)
				{
					b.awoken = true;
					Messages.Send(b, "Awake");
					if (b.enabled && c.gameObject.activeInHierarchy) Messages.Send(b, "OnEnable");
				}
				else if (c is Behaviour e && e.enabled && !e.destroyed && c.gameObject.activeInHierarchy) Messages.Send(e, "OnEnable");
		}

		internal void Deactivate()
		{
			foreach (var g in SelfAndChildren().ToList())
				foreach (var c in g.components.ToList())
				{
					if (c is MonoBehaviour mb) mb.StopAllCoroutines();
					if (c is Behaviour b && b.awoken && b.enabled) Messages.Send(b, "OnDisable");
				}
		}

		internal IEnumerable<GameObject> SelfAndChildren()
		{
			yield return this;
			foreach (var child in transform.children.ToList())
				foreach (var g in child.gameObject.SelfAndChildren()) yield return g;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy && c is Behaviour b)
			{
				b.awoken = true;
				Messages.Send(b, "Awake");
				if (b.enabled && activeInHierarchy && !b.destroyed) Messages.Send(b, "OnEnable");
			}
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return SelfAndChildren().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var c in components.ToList())
				if (c is MonoBehaviour) received |= Messages.Send(c, methodName, value, value != null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public static GameObject Find(string name)
		{
			return EngineLoop.AllObjects().FirstOrDefault(g => g.activeInHierarchy && (g.name == name || g.transform.PathName() == name.TrimStart('/')));
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// An undefined tag gives an empty array here, and so null from FindGameObjectWithTag,
		/// while Unity throws a UnityException for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineLoop.AllObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}

		internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
		{
			var copy = new GameObject(name, true) { tag = tag, layer = layer, _active = _active };
			copy._active = false; // no messages until the whole copy is built
			map[this] = copy;
			map[transform] = copy.transform;
			foreach (var c in components)
				if (!(c is Transform))
				{
					var cc = (Component)Activator.CreateInstance(c.GetType());
					cc.gameObject = copy;
					if (c is Behaviour b) ((Behaviour)cc).enabledSilently = b.enabled;
					copy.components.Add(cc);
					map[c] = cc;
				}
			foreach (var child in transform.children)
				child.gameObject.CloneHierarchy(map).transform.SetParent(copy.transform, false);
			copy._active = _active;
			return copy;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
			foreach (var c in components.ToList()) if (!(c is Transform)) c.DestroyNow();
			transform.SetParent(null, false);
			EngineLoop.objects.Remove(this);
			transform.destroyed = true;
			destroyed = true;
		}
	}
}
