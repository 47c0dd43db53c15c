// Stand-in for UnityEngine.Camera: the conversions between screen, viewport and world points for an
// orthographic or a perspective camera looking along its transform's forward (+z), over the whole screen.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		float m_Aspect;

		/// <summary>Width / height of the screen unless set.</summary>
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		float HalfHeight(float z) { return orthographic ? orthographicSize : z * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0); }

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			var local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
			var t = transform;
			return t.position + t.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var t = transform;
			var local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float h = HalfHeight(local.z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(local.x / (2f * h * aspect) + 0.5f, local.y / (2f * h) + 0.5f, local.z);
		}

		/// <summary>z of the screen point is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		/// <summary>From the near plane through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			var p = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			var t = transform;
			return new Ray(p, orthographic ? t.rotation * new Vector3(0f, 0f, 1f) : p - t.position);
		}
	}
}
