// Stand-in for UnityEngine.GameObject: components, activation, tags and layers, messages and scene-wide finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfRaw = true, isTemplate, keep, dying;
		readonly Transform tr;
		/// <summary>
		/// A plain field here accepts any value; Unity's layer setter rejects layers outside 0 to
		/// 31 with an error.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be stored here; Unity's tag setter throws for a tag not defined in its
		/// tag manager.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfRaw; } }
		public bool activeInHierarchy { get { return activeSelfRaw && ((object)tr.parentT == null || tr.parentT.go.activeInHierarchy); } }
		/// <summary>In the running scene (not a prefab template, not destroyed) and active in the hierarchy.</summary>
		internal bool Live { get { return !destroyed && !tr.root.go.isTemplate && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (value == activeSelfRaw) return;
			bool was = Live;
			activeSelfRaw = value;
			if (was != Live) Engine.RefreshTree(this);
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public Component AddComponent(Type componentType) { return AddComponentInternal(componentType, true); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponentInternal(Type t, bool require)
		{
			if (require) AddRequired(t);
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) { Engine.behaviours.Add(mb); Engine.Refresh(mb); }
			return c;
		}

		internal void AddRequired(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if ((object)GetComponent(r.requiredComponent) == null) AddComponentInternal(r.requiredComponent, true);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>()
		{
			foreach (Component c in components) if (!c.destroyed && c is T) return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Collect<T>(false, false); }
		public T GetComponentInChildren<T>() { T[] all = Collect<T>(true, false); return all.Length > 0 ? all[0] : default(T); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect<T>(true, includeInactive); }

		T[] Collect<T>(bool children, bool includeInactive, Type type = null)
		{
			var found = new List<T>();
			Collect(found, type ?? typeof(T), children, includeInactive || !children);
			return found.ToArray();
		}
		void Collect<T>(List<T> found, Type type, bool children, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add((T)(object)c);
			if (children) foreach (Transform ch in tr.children) ch.go.Collect(found, type, true, includeInactive);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.SendTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return Engine.FindPath(name, false); }
		/// <summary>
		/// A tag that is not defined just finds nothing here, unlike Unity, which throws; the same
		/// holds for FindGameObjectsWithTag below.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.objects) if (g.tag == tag && g.Live) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.FindAll(g => g.tag == tag && g.Live).ToArray(); }
	}
}
