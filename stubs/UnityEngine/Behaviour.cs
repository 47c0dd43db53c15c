// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled.

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_Awoken && !m_Destroyed && m_GameObject.ActiveInHierarchy)
					UnityHost.Call(this, value ? "OnEnable" : "OnDisable", null, false, out _);
			}
		}
	}
}
