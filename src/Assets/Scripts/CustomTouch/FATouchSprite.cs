/*
 * While Flashing is set after initialization, alpha ping-pongs between 0 and 1, one cycle about
 * every two-thirds of a second.
 */
using UnityEngine;

public class FATouchSprite : TouchSprite{
	
	public FATouchSprite()
	{
	}
	
	public bool Flashing{set;get;}
	public override void SelfUpdate()
	{
		base.SelfUpdate();
		
		if(IsInitialized == false){
			
			return;
		}
		if(Flashing){
			SetAlpha(Mathf.PingPong(Time.time*3.0f, 1.0f));
		}
	}	
}
