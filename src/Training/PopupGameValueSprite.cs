/*
 * Shows one score popup (Bad, Good, Perfect or Combo) cut from a fixed texture region. It fades
 * its gray tint in, holds it, fades it out, then removes and destroys itself. SetInformation picks
 * the region and whether a Combo popup should follow. SelfUpdate steps through FADE_IN, STAY and
 * FADE_OUT, using GameData.deltaTime scaled by each phase's speed. When a combo-flagged popup
 * leaves STAY, it has m_Controller create a second popup slightly offset in z, set up as Combo
 * without its own flag, so the chain stops after one.
 */
using UnityEngine;

public class PopupGameValueSprite : TouchSprite 
{		
	//===========================================================
	//	Enum
	//===========================================================
	public enum PopupValueUV
    {
		Bad = 0,
		Good,
		Perfect,
		Combo,
	}
	
	public enum PopupFadeState
    {
		FADE_IN = 0,
		STAY,
		FADE_OUT,
		END
	}
	
	//===========================================================
	//	変数
	//===========================================================	
	private PopupFadeState	m_State = PopupFadeState.FADE_IN;
	
	/// <summary>
	/// Each speed divides a phase's length. Speed 1 takes one second, and m_staySpeed 2 holds for
	/// half a second.
	/// </summary>
	public float			m_fadeInSpeed = 1.0f;
	public float			m_fadeOutSpeed = 1.0f;
	public float			m_staySpeed = 2.0f;
	public bool 			m_isAlphaFade = true;
	/// <summary>
	/// Progress from 0 to 1 through the current phase. It is reset to 0 at each phase change.
	/// </summary>
	private float			m_FadeWait = 0.0f;
	
	private bool 			m_isCombo = false;

	public BaseMiniGameController m_Controller;		//ミニゲームコントローラー

	//===========================================================
	//	初期化処理
	//===========================================================
	public override void Initialize ()
	{
		base.Initialize ();
		m_FadeWait = 0f;
		IsTouch = false;
		// Starts fully transparent until FADE_IN raises the alpha.
		SetAlphaGray(0f);
	}

	//===========================================================
	//	破棄処理
	//===========================================================
	private void OnDestory()
	{
		RemoveSprite(this);
		UnityEngine.Object.Destroy( gameObject );
	}

	//===========================================================
	//	更新処理
	//===========================================================
	public override void SelfUpdate ()
	{
		switch( m_State )
		{
			case PopupFadeState.FADE_IN:
				m_FadeWait += GameData.deltaTime * m_fadeInSpeed;
				if( m_isAlphaFade )
					SetAlphaGray( UnityEngine.Mathf.Lerp( 0f, 1f, m_FadeWait ) );
				if( m_FadeWait >= 1f )
				{
					m_FadeWait = 0f;
					m_State = PopupFadeState.STAY;
					// Snaps to fully opaque, which matters when m_isAlphaFade is false and no fade
					// was drawn.
					SetAlphaGray( 1f );
				}
			break;
			
			case PopupFadeState.STAY:
				m_FadeWait += GameData.deltaTime * m_staySpeed;
				if( m_FadeWait >= 1f )
				{
					m_FadeWait = 0f;
					m_State = PopupFadeState.FADE_OUT;
					SetAlphaGray( 1f );
					// The combo popup appears as this popup starts fading out.
					if( m_isCombo )
					{
						PopupComboText();
					}
				}
			break;
			
			case PopupFadeState.FADE_OUT:
				m_FadeWait += GameData.deltaTime * m_fadeOutSpeed;
				if( m_isAlphaFade )
					SetAlphaGray( UnityEngine.Mathf.Lerp( 1f, 0f, m_FadeWait ) );
				if( m_FadeWait >= 1f )
				{
					// Unregisters from the manager before destroying. END repeats both steps if
					// SelfUpdate runs again before the object is gone.
					RemoveSprite(this);
					UnityEngine.Object.Destroy( gameObject );
					m_State = PopupFadeState.END;
				}
			break;
			
			case PopupFadeState.END:
				RemoveSprite(this);
				UnityEngine.Object.Destroy( gameObject );
			break;
		}
	}
	
	//===========================================================
	//	コンボのテキストをポップさせる
	//===========================================================
	private void PopupComboText()
	{
		Vector3 pos = new Vector3( transform.position.x, transform.position.y, transform.position.z );
		// The z offset keeps the combo popup from sharing this popup's depth.
		pos.z -= 0.1f;
		GameObject popup = m_Controller.CreatePopupGameValue( pos );
		PopupGameValueSprite spr = popup.GetComponent<PopupGameValueSprite>();
		spr.parentManager = parentManager;//親マネージャ
		// Raises the new popup's own draw layer by one.
		spr.drawLayer ++;
		// The false flag keeps the combo popup from spawning another popup.
		spr.SetInformation( PopupValueUV.Combo, false ); 
		spr.parentScene = parentScene;
		spr.SetStart();
		spr.SetColor( Color.gray );
	}
	
	//===========================================================
	//	透明度を設定する
	//===========================================================
	public void SetAlphaGray( float a )
	{
		if( mSprite == null )
			return;
		// Color.gray is (0.5, 0.5, 0.5, 1), so only the alpha changes here.
		Color c = Color.gray;
		c.a = a;
		mSprite.SetColor( c );
	}
	
	//===========================================================
	//	表示情報を決める
	//===========================================================
	public void SetInformation( PopupValueUV uvNo, bool combo )
	{
		m_isCombo = combo;
		pixelX    	 = GetValueUVPos( (int)uvNo, 0 );
		pixelY    	 = GetValueUVPos( (int)uvNo, 1 );
		pixelWidth   = GetValueUVPos( (int)uvNo, 2 );
		pixelHeight  = GetValueUVPos( (int)uvNo, 3 );
		// The display size equals the texture region size, 160 by 48 for every entry.
		width      = GetValueUVPos( (int)uvNo, 2 );
		height      = GetValueUVPos( (int)uvNo, 3 );
	}
	
	//===========================================================
	//	UVテーブルから位置情報を取得
	//	引数：テーブル要素 表示番号[uvNo] （x, y, 幅, 高さ）[0, 1, 2, 3] 
	//===========================================================

	private int GetValueUVPos( int uvNo, int no )
	{
		// Rows follow PopupValueUV order, and columns hold x, y, width and height. For example,
		// Perfect (2) gives x 640, y 96, 160 by 48.
		int[ , ] pos = new int[,]{{640,   0, 160, 48},
								 {640,  48, 160, 48},
								 {640,  96, 160, 48},
								 {864, 928, 160, 48}
		};
		
		// An uvNo outside 0–3 or a no outside 0–3 throws IndexOutOfRangeException.
		return pos[ uvNo, no ];
	}
}
