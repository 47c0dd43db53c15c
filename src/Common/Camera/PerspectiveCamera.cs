/*
 * Base perspective camera that waits until the UI cameras report fitting through
 * UICamera.s_Fiting, then scales its field of view once by the background camera's size ratio. It
 * also provides angle wrapping. Subclasses hook in through SelfAwake and SelfUpdate.
 */
using UnityEngine;
public class PerspectiveCamera : MonoBehaviour
{
	public Camera bgCamera;

	protected float mBaseFOV;

	protected bool m_bInit;

	protected void Initalize()
	{
		this.mBaseFOV = base.GetComponent<Camera>().fieldOfView;
	}

	protected virtual void SelfAwake()
	{
	}

	private void Awake()
	{
		this.SelfAwake();
	}

	private void Start()
	{
	}

	protected virtual void SelfUpdate()
	{
		if (UICamera.s_Fiting && !this.m_bInit)
		{
			this.m_bInit = true;
			this.Initalize();
			UICamera uiCamera = this.bgCamera.GetComponent<UICamera>();
			if (uiCamera != null)
			{
				Camera cam = base.GetComponent<Camera>();
				cam.fieldOfView = this.mBaseFOV / uiCamera.GetCameraSizeRatio();
			}
		}
	}

	private void Update()
	{
		this.SelfUpdate();
	}

	/// <summary>
	/// Wraps only angles outside ±360 into that range: 725 becomes 365, then 5, while -360 and 360
	/// are returned unchanged.
	/// </summary>
	public static float SafeAngle(float angle)
	{
		while (angle < -360f || angle > 360f)
		{
			if (angle < -360f)
			{
				angle += 360f;
			}
			if (angle > 360f)
			{
				angle -= 360f;
			}
		}
		return angle;
	}
}
