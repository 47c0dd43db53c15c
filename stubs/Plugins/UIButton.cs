// Stands in for EZ GUI's (AnBSoft) controls AutoSpriteControlBase, UIButton, UIListButton, UISlider:
// enabled flag, text, value and input delegates. UIManager hands each pointer event to a control through
// OnInput; a UIButton invokes its method on a tap, a UISlider's knob follows the pointer.
using System.Reflection;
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
	/// The script, and the name of its method, that a tap invokes (set in the prefab).
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	public override void OnInput(ref POINTER_INFO ptr)
	{
		base.OnInput(ref ptr);
		if (controlIsEnabled && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && scriptWithMethodToInvoke != null && methodToInvoke != "") {
			MethodInfo m = scriptWithMethodToInvoke.GetType().GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m.Invoke(scriptWithMethodToInvoke, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}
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

	/// Pressed or dragged: the knob goes where the pointer is along the slider's collider (its local x).
	public override void OnInput(ref POINTER_INFO ptr)
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (controlIsEnabled && box != null && (ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)) {
			Value = Vector3.Dot(ptr.ray.origin - transform.position, transform.right) / box.size.x + 0.5f;
		}
		base.OnInput(ref ptr);
	}
}
