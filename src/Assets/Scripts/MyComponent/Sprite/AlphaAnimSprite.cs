/*
 * While initialized and drawn, alpha ping-pongs between 0 and 1, one cycle every two seconds, and
 * is set before the base update runs.
 */
using UnityEngine;

public class AlphaAnimSprite : TouchSprite {

	public AlphaAnimSprite ()
	{
	}
	public override void SelfUpdate()
	{
		// 初期化済みで描画するならフェードで透明度を変更
		if(IsInitialized == true && IsDraw == true)
		{
			float alpha = Mathf.PingPong(Time.time,1.0f);
			SetAlpha(alpha);
		}

		base.SelfUpdate();
	}

}
