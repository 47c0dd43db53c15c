/*
 * Orthographic UI camera that, once the static s_Fiting flag is on, resizes itself a single time
 * so its view width matches a base aspect of 0.6666667; subclasses set other base aspects in
 * Start.
 */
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
		Camera cam = base.GetComponent<Camera>();
		// Reduces to aspect / m_BaseAspect; a 0.5625 screen over the 0.6666667 base gives about
		// 0.84.
		return cam.orthographicSize / (cam.orthographicSize / (cam.aspect / this.m_BaseAspect));
	}

	private void Start()
	{
		this.m_BaseAspect = Aspect;
	}

	protected void SetAspect(float _aspect)
	{
		Camera cam = base.GetComponent<Camera>();
		cam.aspect = _aspect;
	}

	protected void SetSize(float _size)
	{
		Camera cam = base.GetComponent<Camera>();
		cam.orthographicSize = _size;
	}

	protected void Init()
	{
		Camera cam = base.GetComponent<Camera>();
		this.m_OriginalAspect = cam.aspect;
		this.m_BaseGraphicSize = cam.orthographicSize;
		// With size 5 and an original aspect of 0.5625, the size becomes 5 / 0.84375 ≈ 5.93. This
		// widens the view height so that a narrower screen still shows the base width.
		this.m_NowGraphicSize = this.m_BaseGraphicSize / (this.m_OriginalAspect / this.m_BaseAspect);
	}

	public void ScreenResize()
	{
		Camera cam = base.GetComponent<Camera>();
		// Divides the current size again without updating m_OriginalAspect, so each call scales
		// the size once more.
		this.m_NowGraphicSize = cam.orthographicSize / (this.m_OriginalAspect / this.m_BaseAspect);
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
