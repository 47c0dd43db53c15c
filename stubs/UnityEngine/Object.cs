// Stand-in for UnityEngine.Object: name, Destroy at the end of the frame, Instantiate (a copy),
// DontDestroyOnLoad, and Unity's "a destroyed object equals null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050 // [NonSerialized] / [Serializable] flags, as Unity reads them

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get { var c = this as Component; return (object)c != null && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set { var c = this as Component; if ((object)c != null && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = (object)x == null || x.m_Destroyed, yn = (object)y == null || y.m_Destroyed;
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.m_Destroyed; }

		/// <summary>Destroyed at the end of the current frame (or t seconds later).</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj != null) UnityHost.s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? ((target as Component)?.m_GameObject);
			if ((object)go != null) go.transform.Root().m_GameObject.m_DontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		// ---- copy ----
		static Object Clone(Object original, bool pose, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcRoot = original as GameObject ?? ((original as Component)?.m_GameObject);
			if ((object)srcRoot == null) {
				// An object outside any GameObject gets a shallow memberwise copy here, so arrays
				// and lists it holds stay shared with the original, unlike Unity, whose copy goes
				// through serialization.
				var o = (Object)original.MemberwiseClone();
				o.m_Name = original.m_Name + "(Clone)";
				o.m_Destroyed = false;
				return o;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			var dstRoot = CopyTree(srcRoot, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), typeof(Object), map, 0);
			Transform st = srcRoot.transform, dt = dstRoot.transform;
			dt.m_LocalPosition = pose ? position : st.position;
			dt.m_LocalRotation = pose ? rotation : st.rotation;
			dstRoot.m_Name = srcRoot.m_Name + "(Clone)";
			UnityHost.Register(dstRoot);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var dst = new GameObject(src.m_Name, false);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.layer = src.layer;
			map[src] = dst;
			foreach (var c in src.m_Components) {
				if (c is Transform) continue;
				var d = (Component)Create(c.GetType());
				d.m_GameObject = dst;
				dst.m_Components.Add(d);
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			Transform s = src.transform, t = dst.transform;
			map[s] = t;
			t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
			foreach (var child in s.m_Children) {
				var cd = CopyTree(child.m_GameObject, map, pairs).transform;
				cd.m_Parent = t;
				t.m_Children.Add(cd);
			}
			return dst;
		}

		internal static object Create(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) {
				// no parameterless constructor: the fields as the nearest base class with one sets them up
				var o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				for (var b = t.BaseType; b != null; b = b.BaseType) {
					var c = b.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					if (c != null) { c.Invoke(o, null); break; }
				}
				return o;
			}
		}

		// Unity copies what it serializes: for the game's classes, public fields of serializable types, with
		// references into the copied hierarchy pointed at the copies; for the engine's own classes, every field
		// except [NonSerialized] run-time state, as it is (arrays, lists and the engine's plain classes copied).
		static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<Object, Object> map, int depth)
		{
			for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					// A game class's private fields marked [SerializeField] are not copied here,
					// unlike Unity, which serializes them along with the public ones.
					if (!engine && (!f.IsPublic || !Serializable(f.FieldType))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), engine ? null : map, depth));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			var o = v as Object;
			if ((object)o != null) { Object m; return map != null && map.TryGetValue(o, out m) ? m : o; }
			var t = v.GetType();
			if (t.IsValueType || v is string || depth > 7) return v;
			if (v is Array a) {
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			if (!Serializable(t) && t.Assembly != typeof(Object).Assembly) return v;
			var n = Create(t);
			CopyFields(v, n, t, typeof(object), map, depth + 1);
			return n;
		}
	}
}
