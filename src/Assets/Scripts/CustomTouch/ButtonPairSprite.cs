/*
 * Makes a second sprite, m_PairSprite, follow the button's state through its own table of pixel
 * rectangles, one per ButtonState. The touch and enable/disable overrides let the base class
 * update m_btnState and then copy the matching pair rectangle into the pair sprite with
 * ChangePairUVNo. Initialize must fill the default pair rectangles before calling the base,
 * because the base may disable the button, and this class's ButtonDisable already reads the pair
 * table.
 */
using UnityEngine;

public class ButtonPairSprite : ButtonSprite {

	/// <summary>
	/// Sized from the number of ButtonState values (three) and indexed by (int)ButtonState. A
	/// rectangle whose fields all truncate to zero counts as unset.
	/// </summary>
	public Rect[] m_pairUVRect = new Rect[System.Enum.GetValues(typeof(ButtonState)).Length];
	public TouchSprite m_PairSprite;

	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		//指定されていなかったら通常時初期値をいれる
		if ((int)m_pairUVRect[(int)ButtonState.Normal].x == 0 
		    && (int)m_pairUVRect[(int)ButtonState.Normal].y == 0
		    && (int)m_pairUVRect[(int)ButtonState.Normal].width == 0 
		    && (int)m_pairUVRect[(int)ButtonState.Normal].height == 0)
		{
			// Normal and Active fall back to the pair sprite's current pixel rectangle. Disable
			// has no fallback and is used exactly as configured.
			m_pairUVRect[(int)ButtonState.Normal].x = m_PairSprite.pixelX;
			m_pairUVRect[(int)ButtonState.Normal].y = m_PairSprite.pixelY;
			m_pairUVRect[(int)ButtonState.Normal].width = m_PairSprite.pixelWidth;
			m_pairUVRect[(int)ButtonState.Normal].height = m_PairSprite.pixelHeight;
		}
		//指定されていなかったら押されている時の初期値をいれる
		if ((int)m_pairUVRect[(int)ButtonState.Active].x == 0 
		    && (int)m_pairUVRect[(int)ButtonState.Active].y == 0
		    && (int)m_pairUVRect[(int)ButtonState.Active].width == 0 
		    && (int)m_pairUVRect[(int)ButtonState.Active].height == 0)
		{
			m_pairUVRect[(int)ButtonState.Active].x = m_PairSprite.pixelX;
			m_pairUVRect[(int)ButtonState.Active].y = m_PairSprite.pixelY;
			m_pairUVRect[(int)ButtonState.Active].width = m_PairSprite.pixelWidth;
			m_pairUVRect[(int)ButtonState.Active].height = m_PairSprite.pixelHeight;
		}
		
		// The base Initialize can call the overridden ButtonDisable, which applies the Disable
		// pair rectangle, so the defaults above must already be in place.
		base.Initialize();	// 無効で始まるとペアのUVを変えるので、初期値を取ってから

		// Copies the pair rectangle for whatever state the base settled on. For Disable this
		// repeats the write ButtonDisable already made.
		ChangePairUVNo((int)m_btnState);
	}
	


	/// <summary>
	/// 使用不可にする
	/// </summary>
	public override void ButtonDisable()
	{
		base.ButtonDisable();

		//非表示
		ChangePairUVNo((int)ButtonState.Disable);
	}

	/// <summary>
	/// 使用可能にする
	/// </summary>
	public override void ButtonEnable()
	{
		base.ButtonEnable();
		//使用可能時の表示
		ChangePairUVNo((int)ButtonState.Normal);
	}
	
	/// <summary>
	/// 使用可不可の切り替え
	/// </summary>
	/// <param name="_enable">使用可能か true | false </param>
	public override void ButtonCTRL(bool _enable)
	{
		if(_enable)
		{
			ButtonEnable();
		}
		else
		{
			ButtonDisable();
		}
	}

	/// <summary>
	/// ペアにプロパティを追加
	/// </summary>
	/// <param name="state">状態</param>
	/// <param name="pX">x座標</param>
	/// <param name="pY">y座標</param>
	/// <param name="pWidth">幅</param>
	/// <param name="pHeight">高さ</param>
	public void SetPairUV(ButtonState state, int pX, int pY, int pWidth , int pHeight)
	{
		// Writes without any checks. An all-zero Normal or Active rectangle set here is replaced
		// by the pair sprite's current rectangle if Initialize runs afterward.
		m_pairUVRect[(int)state].x = pX;
		m_pairUVRect[(int)state].y = pY;
		m_pairUVRect[(int)state].width = pWidth;
		m_pairUVRect[(int)state].height = pHeight;				
	}
	
	/// <summary>
	/// UVを変更する
	/// </summary>
	/// <param name="no">多次元配列 [0.通常 | 1.押されている時 | 2.無効]</param>
	public void ChangePairUVNo(int no)
	{
		// The pixel fields are written even before the pair sprite is initialized, so its own
		// setup can pick them up. The immediate ChangeUV redraw happens only after it reports
		// IsInitialized.
		m_PairSprite.pixelX = (int)m_pairUVRect[no].x;
		m_PairSprite.pixelY = (int)m_pairUVRect[no].y;
		m_PairSprite.pixelWidth = (int)m_pairUVRect[no].width;
		m_PairSprite.pixelHeight = (int)m_pairUVRect[no].height;
		//変更後 | 初期化後なら
		if (m_PairSprite.IsInitialized == true)
		{
			m_PairSprite.ChangeUV((int)m_pairUVRect[no].x ,(int)m_pairUVRect[no].y,
			                      (int)m_pairUVRect[no].width,(int)m_pairUVRect[no].height);
		}
	}

	public override void TouchBegan( Vector3 touchPos )
	{
		///演技中なら拒否
		if(IsAnimNone == false)
		{
			return;
		}	
		
		///当たり判定初期処理
		base.TouchBegan(touchPos);
		
		// The base TouchBegan has just set m_btnState to Active, so the pair switches to its
		// Active rectangle. When the animation guard returns early, neither sprite changes.
		ChangePairUVNo((int)m_btnState);
	}
	
	public override void TouchEnded(Vector3 touchPos)
	{
		//拡大、縮小終了
		base.TouchEnded(touchPos);

		// The base has reset the state to Normal before this copy.
		ChangePairUVNo((int)m_btnState);

	}

	public override void TouchCanceled(Vector3 touchPos)
	{
		base.TouchCanceled(touchPos);

		ChangePairUVNo((int)m_btnState);

	}

	//開放
	void OnDestory()
	{
		m_pairUVRect = null;
	}
}
