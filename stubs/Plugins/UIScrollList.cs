// Stands in for EZ GUI's (AnBSoft) UIScrollList, IUIListObject and UIListItemContainer:
// the list holds its items in order and a scroll position; no layout or drawing.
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

	public int Count {
		get { return m_Items.Count; }
	}

	/// 0 = top of the list, 1 = end.
	public float ScrollPosition {
		get { return m_ScrollPosition; }
		set { m_ScrollPosition = Mathf.Clamp01(value); }
	}

	public void AddItem(GameObject itemGO)
	{
		AddItem(itemGO.GetComponent<UIListItemContainer>());
	}

	public void AddItem(IUIListObject item)
	{
		m_Items.Add(item);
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
	}

	public void ClearList(bool destroy)
	{
		for (int i = m_Items.Count - 1; i >= 0; --i) {
			RemoveItem(i, destroy);
		}
	}
}
