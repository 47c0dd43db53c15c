// Stands in for EZ GUI's (AnBSoft) SpriteText and SimpleSprite: text and hidden state only, no drawing.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	private string m_Text = "";
	private bool m_Hidden;

	public string Text {
		get { return m_Text; }
		set { m_Text = value ?? ""; }
	}

	/// The text as shown (no font here, so no wrapping: the text itself).
	public string DisplayString {
		get { return m_Text; }
	}

	public Rect3D ClippingRect { get; set; }

	public int GetDisplayLineCount()
	{
		return DisplayString.Split('\n').Length;
	}

	public void Hide(bool hideFlag)
	{
		m_Hidden = hideFlag;
	}

	public bool IsHidden()
	{
		return m_Hidden;
	}
}

public class SimpleSprite : MonoBehaviour
{
	private bool m_Hidden;

	public void Hide(bool tf)
	{
		m_Hidden = tf;
	}
}
