/*
 * Makes a button blink: while Flashing is set after initialization, alpha ping-pongs between 1.0
 * and 0.5, one cycle every half second.
 */
using UnityEngine;

public class FAButtonSprite : ButtonSprite {

	public FAButtonSprite()
	{
	}

	public bool Flashing{set;get;}
	// Update is called once per frame
	public override void SelfUpdate()
	{
		base.SelfUpdate();
		
		if(IsInitialized == false){

			return;
		}
 
		float rate = 1.0f - Mathf.PingPong(Time.time*2.0f, 0.5f);
		if(Flashing){
			SetAlpha(rate);

		}
	}	
}
