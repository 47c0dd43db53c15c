/*
 * Base for PV cameras that holds the look-at target and the static PV number set by Setup, and
 * switches or configures the Camera components on its children. When the first child is named
 * AnimationPlayer, the cameras are looked for under that child instead of under the object itself.
 */
using UnityEngine;
public class PVCameraBase : MonoBehaviour
{
	protected const string AnimPlayerObjName = "AnimationPlayer";

	public Transform m_LookatPoint;

	protected static int m_PVNum;

	public static void Setup(int _PVNum)
	{
		PVCameraBase.m_PVNum = _PVNum;
	}

	public void ActiveCamera(bool _enable)
	{
		// Every child under the chosen parent is expected to have a Camera component.
		Transform child = base.transform.GetChild(0);
		if (child.name == AnimPlayerObjName)
		{
			for (int i = 0; i < child.childCount; i++)
			{
				Transform camChild = child.GetChild(i);
				camChild.gameObject.GetComponent<Camera>().enabled = _enable;
			}
		}
		else
		{
			for (int i = 0; i < base.transform.childCount; i++)
			{
				Transform camChild = base.transform.GetChild(i);
				camChild.gameObject.GetComponent<Camera>().enabled = _enable;
			}
		}
	}

	public bool IsActiveCamera()
	{
		// Reports the state of the first camera only.
		Transform child = base.transform.GetChild(0);
		if (child.name == AnimPlayerObjName)
		{
			Transform camChild = child.GetChild(0);
			return camChild.gameObject.GetComponent<Camera>().enabled;
		}
		return child.gameObject.GetComponent<Camera>().enabled;
	}

	public void SetNearFar(float _near, float _far, string _name)
	{
		Transform child = base.transform.GetChild(0);
		if (child.name == AnimPlayerObjName)
		{
			this.set_near_far(_near, _far, _name, child);
		}
		else
		{
			this.set_near_far(_near, _far, _name, base.transform);
		}
	}

	/// <summary>
	/// Only the first child with the matching name is changed; when no name matches, every camera
	/// stays as it was.
	/// </summary>
	private void set_near_far(float _near, float _far, string _name, Transform _transform)
	{
		for (int i = 0; i < _transform.childCount; i++)
		{
			Transform child = _transform.GetChild(i);
			if (child.name == _name)
			{
				Camera cam = child.gameObject.GetComponent<Camera>();
				cam.farClipPlane = _far;
				cam.nearClipPlane = _near;
				return;
			}
		}
	}
}
