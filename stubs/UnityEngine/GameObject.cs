// Stand-in for UnityEngine.GameObject (Unity 4 API): components, active flag, layer, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		internal bool m_IsAsset;
		/// <summary>
		/// No range check here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool register)
		{
			m_Name = name;
			var t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			m_IsAsset = UnityHost.s_AssetDepth > 0;
			if (register && !m_IsAsset) UnityHost.s_Objects.Add(this);
		}

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>Unity 4: set = SetActive, get = activeInHierarchy.</summary>
		public bool active
		{
			get { return ActiveInHierarchy; }
			set {
				if (m_ActiveSelf == value) return;
				bool was = ActiveInHierarchy;
				m_ActiveSelf = value;
				if (was != ActiveInHierarchy) UnityHost.Activated(this, !was);
			}
		}
		internal bool ActiveInHierarchy
		{
			get { var p = transform.m_Parent; return m_ActiveSelf && ((object)p == null || p.m_GameObject.ActiveInHierarchy); }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type type)
		{
			var c = (Component)Create(type);	// as Unity, also a script with no parameterless constructor
			c.m_GameObject = this;
			m_Components.Add(c);
			if (!m_IsAsset && ActiveInHierarchy) UnityHost.Wake(c);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (var c in m_Components) if (c is T r) return r;
			return null;
		}
		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : class
		{
			var a = GetComponentsInChildren<T>();
			return a.Length > 0 ? a[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : class
		{
			var list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list) where T : class
		{
			if (!go.ActiveInHierarchy) return;
			foreach (var c in go.m_Components) if (c is T r) list.Add(r);
			foreach (var t in go.transform.m_Children) Collect(t.m_GameObject, list);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			bool any = false;
			foreach (var c in m_Components.ToArray())
				if (UnityHost.Call(c, methodName, null, false, out _)) any = true;
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>An active object by name, or by path "a/b" from a root object.</summary>
		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') >= 0) {
				var path = name.TrimStart('/');
				int i = path.IndexOf('/');
				string first = i < 0 ? path : path.Substring(0, i);
				foreach (var go in UnityHost.s_Objects) {
					if ((object)go.transform.m_Parent != null || go.m_Name != first) continue;
					var t = i < 0 ? go.transform : go.transform.Find(path.Substring(i + 1));
					if ((object)t != null && t.m_GameObject.ActiveInHierarchy) return t.m_GameObject;
				}
				return null;
			}
			foreach (var go in UnityHost.s_Objects) if (go.m_Name == name && go.ActiveInHierarchy) return go;
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
