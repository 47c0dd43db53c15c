using UnityEngine;
public class UICamera : MonoBehaviour
{
	private const float Aspect = 0.6666667f;

	protected float m_OriginalAspect;

	protected float m_BaseGraphicSize;

	protected float m_NowGraphicSize;

	protected float m_BaseAspect;

	public static bool s_Fiting;

	protected bool m_GetOriginalParam;

	protected bool m_bInit;

	public float GetCameraSizeRatio()
	{
		Camera component = base.GetComponent<Camera>();
		return component.orthographicSize / (component.orthographicSize / (component.aspect / this.m_BaseAspect));
	}

	private void Start()
	{
		this.m_BaseAspect = Aspect;
	}

	protected void SetAspect(float _aspect)
	{
		Camera component = base.GetComponent<Camera>();
		component.aspect = _aspect;
	}

	protected void SetSize(float _size)
	{
		Camera component = base.GetComponent<Camera>();
		component.orthographicSize = _size;
	}

	protected void Init()
	{
		Camera component = base.GetComponent<Camera>();
		this.m_OriginalAspect = component.aspect;
		this.m_BaseGraphicSize = component.orthographicSize;
		this.m_NowGraphicSize = this.m_BaseGraphicSize / (this.m_OriginalAspect / this.m_BaseAspect);
	}

	public void ScreenResize()
	{
		Camera component = base.GetComponent<Camera>();
		this.m_NowGraphicSize = component.orthographicSize / (this.m_OriginalAspect / this.m_BaseAspect);
		this.SetSize(this.m_NowGraphicSize);
	}

	private void Update()
	{
		if (UICamera.s_Fiting && !this.m_bInit)
		{
			this.m_bInit = true;
			this.Init();
			this.SetSize(this.m_NowGraphicSize);
		}
	}
}
