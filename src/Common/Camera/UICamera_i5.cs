/*
 * UI camera with a base aspect of 0.5633803 and the same single fit as UICamera.
 */
using UnityEngine;
public class UICamera_i5 : UICamera
{
	private const float Aspect = 0.5633803f;

	private void Start()
	{
		base.m_BaseAspect = Aspect;
	}

	private void Update()
	{
		if (UICamera.s_Fiting && !this.m_bInit)
		{
			this.m_bInit = true;
			base.Init();
			this.SetSize(this.m_NowGraphicSize);
		}
	}
}
