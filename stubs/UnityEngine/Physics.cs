// Stand-in for Unity's physics queries: Physics.RaycastAll and Collider.Raycast against BoxColliders
// (a ray test against the collider's box in world space), Ray, RaycastHit, LayerMask.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			var hits = new List<RaycastHit>();
			foreach (var go in UnityHost.s_Objects.ToArray()) {
				if ((layerMask & (1 << go.layer)) == 0 || !go.ActiveInHierarchy) continue;
				foreach (var c in go.m_Components)
					if (c is Collider col && col.Raycast(ray, out RaycastHit hit, distance)) hits.Add(hit);
			}
			return hits.ToArray();
		}
	}

	public struct Ray
	{
		Vector3 m_Origin, m_Direction;
		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }
		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point;
		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default(RaycastHit);
			float t;
			if (!enabled || !m_GameObject.ActiveInHierarchy || !Hit(ray, out t) || t > distance) return false;
			hitInfo.m_Collider = this;
			hitInfo.m_Point = ray.origin + ray.direction * t;
			return true;
		}
		/// <summary>
		/// Any collider other than BoxCollider never reports a hit here, while in Unity every
		/// collider shape takes part in raycasts.
		/// </summary>
		internal virtual bool Hit(Ray ray, out float t) { t = 0f; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);

		/// <summary>Slab test in the collider's local space (the ray parameter is the same as in world space).</summary>
		internal override bool Hit(Ray ray, out float t)
		{
			var tr = transform;
			Vector3 lo = tr.InverseTransformPoint(ray.origin), ld = tr.InverseTransformPoint(ray.origin + ray.direction) - lo;
			float[] o = { lo.x, lo.y, lo.z }, d = { ld.x, ld.y, ld.z }, c = { center.x, center.y, center.z }, s = { size.x, size.y, size.z };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			t = 0f;
			for (int i = 0; i < 3; i++) {
				float min = c[i] - System.Math.Abs(s[i]) * 0.5f, max = c[i] + System.Math.Abs(s[i]) * 0.5f;
				if (System.Math.Abs(d[i]) < 1e-9f) {
					if (o[i] < min || o[i] > max) return false;
					continue;
				}
				float t1 = (min - o[i]) / d[i], t2 = (max - o[i]) / d[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > near) near = t1;
				if (t2 < far) far = t2;
			}
			if (near > far || near < 0f) return false;
			t = near;
			return true;
		}
	}

	public struct LayerMask
	{
		/// <summary>Unity's built-in layers and the project's user layers.</summary>
		public static int NameToLayer(string layerName)
		{
			switch (layerName) {
			case "Default": return 0;
			case "TransparentFX": return 1;
			case "Ignore Raycast": return 2;
			case "Water": return 4;
			case "GUI0": return 8;
			case "GUI1": return 9;
			case "TouchScreen": return 10;
			default: return -1;
			}
		}
	}
}
