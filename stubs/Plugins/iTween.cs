// Stands in for the iTween plug-in (Bob Berkebile): ScaleTo and Hash as the scripts call them.
// The tween is a component on the target that moves localScale each frame by Time.deltaTime
// (iTween's default ease, easeOutExpo) and sends "onupdate" / "oncomplete" to the target by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	private Vector3 m_From;
	private Vector3 m_To;
	private float m_Time;
	private float m_Elapsed;
	private string m_OnUpdate;
	private string m_OnComplete;
	private bool m_Running;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	/// A new ScaleTo on a target replaces the scale tween running on it (one tween component per target,
	/// idle between tweens, so a ScaleTo from an oncomplete handler is not lost).
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		iTween tween = target.GetComponent<iTween>();
		if (tween == null) {
			tween = target.AddComponent<iTween>();
		}
		Vector3 from = target.transform.localScale;
		Vector3 to = from;
		if (args.Contains("x")) to.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) to.y = Convert.ToSingle(args["y"]);
		tween.m_From = from;
		tween.m_To = to;
		tween.m_Time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.m_Elapsed = 0f;
		tween.m_Running = true;
		tween.m_OnUpdate = args["onupdate"] as string;
		tween.m_OnComplete = args["oncomplete"] as string;
	}

	private void Update()
	{
		if (!m_Running) {
			return;
		}
		m_Elapsed += Time.deltaTime;
		float t = (m_Time <= 0f) ? 1f : Mathf.Clamp01(m_Elapsed / m_Time);
		float e = (t >= 1f) ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		transform.localScale = m_From + (m_To - m_From) * e;
		if (m_OnUpdate != null) {
			gameObject.SendMessage(m_OnUpdate, SendMessageOptions.DontRequireReceiver);
		}
		if (t >= 1f) {
			m_Running = false;
			if (m_OnComplete != null) {
				gameObject.SendMessage(m_OnComplete, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
