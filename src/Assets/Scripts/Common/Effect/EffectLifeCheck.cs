/*
 * Destroys its GameObject once the attached ParticleSystem stops playing; otherwise runs the
 * SelfUpdate hook each frame.
 */
using UnityEngine;

public class EffectLifeCheck : MonoBehaviour
{
	public EffectLifeCheck ()
	{
	}

	void Update()
	{
		if (!GetComponent<ParticleSystem>().isPlaying)
		{
			//終了
			Destroy(this.gameObject);
			return;
		}

		SelfUpdate();
	}

	protected virtual void SelfUpdate()
	{
	}



}
