// Stands in for EZ GUI's (AnBSoft) controls AutoSpriteControlBase, UIButton, UIListButton, UISlider:
// enabled flag, text, value and input delegates; OnInput is how EZ GUI hands a pointer event to a control.
using UnityEngine;

public abstract class AutoSpriteControlBase : MonoBehaviour
{
	private EZInputDelegate m_InputDelegate;

	public bool controlIsEnabled = true;

	public string Text { get; set; }

	public void SetInputDelegate(EZInputDelegate del)
	{
		m_InputDelegate = del;
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		m_InputDelegate += del;
	}

	/// A pointer event on this control: passed to the input delegates while the control is enabled.
	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (!controlIsEnabled) {
			return;
		}
		ptr.targetObj = this;
		if (m_InputDelegate != null) {
			m_InputDelegate(ref ptr);
		}
	}
}

public class UIButton : AutoSpriteControlBase
{
}

public class UIListButton : UIButton
{
}

public class UISlider : AutoSpriteControlBase
{
	private float m_Value;

	/// Position of the knob, 0 to 1.
	public float Value {
		get { return m_Value; }
		set { m_Value = Mathf.Clamp01(value); }
	}
}
