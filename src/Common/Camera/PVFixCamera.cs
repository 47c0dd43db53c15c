/*
 * Camera that jumps to one of a set of preset positions by 1-based id and, while m_AlwaysLookAt is
 * on, faces the look point on every switch and every frame.
 */
using UnityEngine;
public class PVFixCamera : PVCameraBase
{
	public Vector3[] m_Positions;

	public bool m_AlwaysLookAt;

	public void SwitchCamera(int _id)
	{
		if (_id == 0)
		{
			return;
		}
		base.transform.position = this.m_Positions[_id - 1];
		if (this.m_AlwaysLookAt)
		{
			base.transform.LookAt(this.m_LookatPoint.position);
		}
	}

	private void Update()
	{
		if (this.m_AlwaysLookAt)
		{
			base.transform.LookAt(this.m_LookatPoint.position);
		}
	}
}
