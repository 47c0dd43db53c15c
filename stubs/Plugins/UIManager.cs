// Stands in for EZ GUI's (AnBSoft) UIManager, which a scene holds beside its UI camera. Each frame it
// takes the host's pointer (the first touch, else mouse button 0) through that camera to the nearest
// enabled control whose collider it hits (a nearer collider of no control or list takes the press) and
// sends that control POINTER_INFO events: NO_CHANGE while held, DRAG once moved past the drag threshold,
// then on release TAP (not dragged, still over it), RELEASE (dragged) or RELEASE_OFF (off it). A drag on
// a list item, or on the list, scrolls the list.
using UnityEngine;

public class UIManager : MonoBehaviour
{
	private const float DragThreshold = 8f;		// pixels

	private AutoSpriteControlBase m_Target;		// the control the pointer went down on
	private UIScrollList m_List;				// the list it drags
	private Vector3 m_DownPos;
	private float m_LastY;
	private bool m_Dragging;

	void Update()
	{
		Vector3 pos;
		bool down, up;
		if (Input.touchCount > 0) {
			Touch t = Input.touches[0];
			pos = t.position;
			down = t.phase == TouchPhase.Began;
			up = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
		} else {
			pos = Input.mousePosition;
			down = Input.GetMouseButtonDown(0);
			up = Input.GetMouseButtonUp(0);
		}
		var ptr = new POINTER_INFO { ray = GetComponent<Camera>().ScreenPointToRay(pos) };
		UIScrollList list;
		if (down) {
			m_Target = Hit(ptr.ray, out m_List);
			m_DownPos = pos;
			m_LastY = ptr.ray.origin.y;
			m_Dragging = false;
		} else if (m_Target == null && m_List == null) {
			return;
		}
		if (!m_Dragging && (pos - m_DownPos).sqrMagnitude > DragThreshold * DragThreshold) {
			m_Dragging = true;
		}
		if (m_Dragging && m_List != null) {
			m_List.ScrollDrag(ptr.ray.origin.y - m_LastY);
		}
		m_LastY = ptr.ray.origin.y;
		if (!up) {
			ptr.evt = m_Dragging ? POINTER_INFO.INPUT_EVENT.DRAG : POINTER_INFO.INPUT_EVENT.NO_CHANGE;
		} else if (Hit(ptr.ray, out list) != m_Target) {
			ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE_OFF;
		} else {
			ptr.evt = m_Dragging ? POINTER_INFO.INPUT_EVENT.RELEASE : POINTER_INFO.INPUT_EVENT.TAP;
		}
		if (m_Target != null) {
			m_Target.OnInput(ref ptr);
		}
		if (up) {
			m_Target = null;
			m_List = null;
		}
	}

	/// The nearest enabled control the ray hits, and the list it is an item of (or, with no control, the nearest list hit);
	/// nothing when the ray's first collider belongs to no control or list (it takes the press).
	private static AutoSpriteControlBase Hit(Ray ray, out UIScrollList list)
	{
		AutoSpriteControlBase target = null;
		list = null;
		float near = float.PositiveInfinity, nearList = float.PositiveInfinity, first = float.PositiveInfinity;
		bool blocked = false;
		foreach (RaycastHit hit in Physics.RaycastAll(ray)) {
			float d = (hit.point - ray.origin).sqrMagnitude;
			AutoSpriteControlBase c = hit.collider.GetComponent<AutoSpriteControlBase>();
			UIScrollList l = hit.collider.GetComponent<UIScrollList>();
			if (d < first) {
				first = d;
				blocked = c == null && l == null;
			}
			if (c != null && c.enabled && c.controlIsEnabled && d < near) {
				target = c;
				near = d;
			}
			if (l != null && d < nearList) {
				list = l;
				nearList = d;
			}
		}
		if (blocked) {
			list = null;
			return null;
		}
		if (target != null) {
			list = null;
			for (Transform t = target.transform; t != null && list == null; t = t.parent) {
				list = t.GetComponent<UIScrollList>();
			}
		}
		return target;
	}
}
