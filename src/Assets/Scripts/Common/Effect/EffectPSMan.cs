/*
 * Wraps the ParticleSystem on the same GameObject. Start syncs the loop flag in the direction
 * chosen by isSetLoop and plays at once when auto-play is set. Update destroys the object when
 * auto-end is on and an effect started through StartEffect has stopped. CreateEffect clones a
 * prefab and attaches this component.
 */
using UnityEngine;

public class EffectPSMan : MonoBehaviour
{
	public bool isAutoPlay;
	public bool isAutoEnd;
	private bool isPlayed;

	public bool isSetLoop;
	public bool isLoop=true;
	
	public bool IsPlaying
	{
		get
		{
			return this.GetComponent<ParticleSystem>().isPlaying;
		}
	}
	
	public bool IsAutoPlay
	{
		get
		{
			return isAutoPlay;
		}
		set
		{
			isAutoPlay = value;
		}
	}

	public bool IsLoop
	{
		get
		{
			return isLoop;
		}
		set
		{
			isLoop = value;
			this.GetComponent<ParticleSystem>().loop = value;
		}
	}

	public bool IsAutoEnd
	{
		get
		{
			return isAutoEnd;
		}
		set
		{
			isAutoEnd = value;
		}
	}

	void Start()
	{

		// With isSetLoop, the serialized isLoop is pushed into the particle system; otherwise the
		// system's own loop setting is copied back into isLoop.
		if(isSetLoop){
			IsLoop=isLoop;
		}else{
			isLoop= this.GetComponent<ParticleSystem>().loop;

		}
		Initialize();
		if ( IsAutoPlay )
		{
			StartEffect();
		}

	}



	void Destroy()
	{
		_OnDestroy();
		//自分が nullになっていない場合か。自分は親で、子も同時に Destro する時に問題があったので。
		if(base.gameObject!=null){
			Destroy(this.gameObject);
		}
	}

	protected void Initialize()
	{
	}

	protected void _OnDestroy()
	{
	}

	void Update()
	{
		SelfUpdate();

		// isPlayed is only set by StartEffect, so a system played any other way is not
		// auto-destroyed.
		if ( IsAutoEnd && isPlayed && IsPlaying == false )
		{
			//終了
			Destroy(this.gameObject);
			return;
		}
	}

	protected void SelfUpdate()
	{
	}
	
	public static GameObject CreateEffect(ref GameObject base_efe)
	{
		// エフェクト
		GameObject __efe = Instantiate(base_efe) as GameObject;
		__efe.AddComponent<EffectPSMan>();
		
		return __efe;
	}
	
	public void StartEffect()
	{
		GetComponent<ParticleSystem>().Play();	
		isPlayed = true;
	}

	public void StopEffect()
	{
		GetComponent<ParticleSystem>().Stop();

	}
}
