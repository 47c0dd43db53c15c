// Stand-in for UnityEngine.Transform: the hierarchy, and local/world position, rotation and scale
// computed through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
		internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		/// <summary>Setting it keeps the world position, rotation and (roughly) scale, as Unity does.</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set {
				if ((object)value == (object)m_Parent) return;
				for (var p = value; (object)p != null; p = p.m_Parent) if ((object)p == this) return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool was = m_GameObject.ActiveInHierarchy;
				m_Parent?.m_Children.Remove(this);
				m_Parent = value;
				value?.m_Children.Add(this);
				position = pos;
				rotation = rot;
				var ps = (object)value == null ? new Vector3(1f, 1f, 1f) : value.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				if (was != m_GameObject.ActiveInHierarchy) UnityHost.Activated(m_GameObject, !was);
			}
		}
		internal Transform Root() { var t = this; while ((object)t.m_Parent != null) t = t.m_Parent; return t; }

		public int childCount { get { return m_Children.Count; } }
		public int GetChildCount() { return m_Children.Count; }
		/// <summary>
		/// An index out of range throws List's ArgumentOutOfRangeException here, where Unity throws
		/// its own out-of-bounds exception.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		/// <summary>A child by name, or a descendant by path "a/b".</summary>
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/')) {
				Transform hit = null;
				foreach (var c in t.m_Children) if (c.m_GameObject.m_Name == part) { hit = c; break; }
				if ((object)hit == null) return null;
				t = hit;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = m_LocalPosition + m_LocalRotation * Scale(m_LocalScale, p);
			return (object)m_Parent == null ? v : m_Parent.TransformPoint(v);
		}
		/// <summary>
		/// Internal here, while Unity's InverseTransformPoint is public to scripts.
		/// </summary>
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = Quaternion.Inverse(m_LocalRotation) * (((object)m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		/// <summary>
		/// Only right is given here; Unity's Transform also has up and forward.
		/// </summary>
		public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			var f = worldPosition - position;
			if (f.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(f, Vector3.up);
		}

		/// <summary>Rotates by Euler angles in local space.</summary>
		public void Rotate(Vector3 eulerAngles) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

		/// <summary>From the world position, rotation and (lossy) scale.</summary>
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	}
}
