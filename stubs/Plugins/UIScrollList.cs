// Stands in for EZ GUI's (AnBSoft) UIScrollList, IUIListObject and UIListItemContainer: a vertical list.
// Items added become its children, active, and are placed top-down from the top of its viewable area
// (centred on the list), each as tall as the tallest collider in it, itemSpacing apart; the scroll
// position moves them up. No drawing or clipping.
using System.Collections.Generic;
using UnityEngine;

public interface IUIListObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
}

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	/// Called before the item is destroyed: it leaves the screen.
	public void Delete()
	{
		gameObject.active = false;
	}
}

public class UIScrollList : MonoBehaviour
{
	private readonly List<IUIListObject> m_Items = new List<IUIListObject>();
	private float m_ScrollPosition;

	public bool controlIsEnabled = true;
	public bool touchScroll = true;
	public Vector2 viewableArea;
	public float itemSpacing;

	public int Count {
		get { return m_Items.Count; }
	}

	/// 0 = top of the list, 1 = end.
	public float ScrollPosition {
		get { return m_ScrollPosition; }
		set { m_ScrollPosition = Mathf.Clamp01(value); PositionItems(); }
	}

	public void AddItem(GameObject itemGO)
	{
		AddItem(itemGO.GetComponent<UIListItemContainer>());
	}

	public void AddItem(IUIListObject item)
	{
		m_Items.Add(item);
		item.transform.parent = transform;
		item.gameObject.active = true;
		PositionItems();
	}

	public IUIListObject GetItem(int index)
	{
		return m_Items[index];
	}

	public void RemoveItem(int index, bool destroy)
	{
		IUIListObject item = m_Items[index];
		m_Items.RemoveAt(index);
		if (destroy) {
			Destroy(item.gameObject);
		}
		PositionItems();
	}

	public void ClearList(bool destroy)
	{
		for (int i = m_Items.Count - 1; i >= 0; --i) {
			RemoveItem(i, destroy);
		}
	}

	/// A drag of the pointer by dy (world units, up is +) while touchScroll is on: the items follow it.
	internal void ScrollDrag(float dy)
	{
		float range = ContentHeight() - viewableArea.y;
		if (enabled && controlIsEnabled && touchScroll && range > 0f) {
			ScrollPosition += dy / range;
		}
	}

	private void PositionItems()
	{
		float range = ContentHeight() - viewableArea.y;
		float y = viewableArea.y / 2f + (range > 0f ? m_ScrollPosition * range : 0f);
		foreach (IUIListObject item in m_Items) {
			float h = Height(item);
			item.transform.localPosition = new Vector3(0f, y - h / 2f, 0f);
			y -= h + itemSpacing;
		}
	}

	private float ContentHeight()
	{
		float total = -itemSpacing;
		foreach (IUIListObject item in m_Items) {
			total += Height(item) + itemSpacing;
		}
		return total;
	}

	private static float Height(IUIListObject item)
	{
		float h = 0f;
		foreach (BoxCollider box in item.gameObject.GetComponentsInChildren<BoxCollider>()) {
			if (box.size.y > h) {
				h = box.size.y;
			}
		}
		return h;
	}
}
