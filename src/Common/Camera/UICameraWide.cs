/*
 * UI camera with a base aspect of 1.5 and the same single fit as UICamera.
 */
using UnityEngine;
public class UICameraWide : UICamera
{
	private const float Aspect = 1.5f;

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
