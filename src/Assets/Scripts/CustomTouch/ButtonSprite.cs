/*
 * Swaps a sprite's pixel rectangle according to a three-state button: normal, pressed and
 * disabled. The current state is kept in m_btnState and the rectangle for each state in
 * m_buttonUVRect. ChangeUVNo copies the chosen rectangle into the sprite's pixel fields and
 * redraws it through ChangeUV. Press sets Active, while release and cancel set Normal;
 * ButtonEnable and ButtonDisable also toggle IsTouch. Subclasses override the virtual methods and
 * read m_btnState after calling the base.
 */
using UnityEngine;

public class ButtonSprite : ScaleAnimSprite {

	/// <summary>
	/// ボタン
	/// </summary>
	public enum ButtonState{
		/// <summary>
		/// The numeric values 0, 1 and 2 double as indices into the per-state rectangle arrays, so
		/// this member order must match the array layout.
		/// </summary>
		Normal,		//押されていない時
		Active,		//押されている時
		Disable,	//無効
	}
	
	/// <summary>
	/// UV座標
	/// 配列は｜ 0:ボタン押されていない時 1:ボタン押されている時 2:無効な時
	/// </summary>
	public Rect[] m_buttonUVRect = new Rect[System.Enum.GetValues(typeof(ButtonState)).Length];

	/// <summary>
	/// ボタンの現在状態
	/// </summary>
	public ButtonState m_btnState ;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		// The base setup runs first so that pixelX, pixelY, pixelWidth and pixelHeight hold the
		// sprite's initial rectangle, which the defaults below copy.
		base.Initialize();


		//指定されていなかったら通常時初期値をいれる
		if ((int)m_buttonUVRect[(int)ButtonState.Normal].x == 0 
			&& (int)m_buttonUVRect[(int)ButtonState.Normal].y == 0
			&& (int)m_buttonUVRect[(int)ButtonState.Normal].width == 0 
			&& (int)m_buttonUVRect[(int)ButtonState.Normal].height == 0)
		{
			// Fields are compared after truncation to int. For example, a rectangle of (0.4, 0, 0,
			// 0) truncates to all zeros and is treated as unset.
			m_buttonUVRect[(int)ButtonState.Normal].x = pixelX;
			m_buttonUVRect[(int)ButtonState.Normal].y = pixelY;
			m_buttonUVRect[(int)ButtonState.Normal].width = pixelWidth;
			m_buttonUVRect[(int)ButtonState.Normal].height = pixelHeight;
		}
		//指定されていなかったら押されている時の初期値をいれる
		if ((int)m_buttonUVRect[(int)ButtonState.Active].x == 0 
		    && (int)m_buttonUVRect[(int)ButtonState.Active].y == 0
		    && (int)m_buttonUVRect[(int)ButtonState.Active].width == 0 
		    && (int)m_buttonUVRect[(int)ButtonState.Active].height == 0)
		{
			m_buttonUVRect[(int)ButtonState.Active].x = pixelX;
			m_buttonUVRect[(int)ButtonState.Active].y = pixelY;
			m_buttonUVRect[(int)ButtonState.Active].width = pixelWidth;
			m_buttonUVRect[(int)ButtonState.Active].height = pixelHeight;
		}

		// A button configured as Disable goes through ButtonDisable so IsTouch is cleared too. The
		// Disable rectangle has no default and is used as configured.
		if (m_btnState == ButtonState.Disable)
		{
			ButtonDisable();
		}else{
		
			ChangeUVNo((int)m_btnState);
		}
	}
	
	void OnDestory()
	{
		m_buttonUVRect = null;
	}

	/// <summary>
	///ボタンにプロパティを追加
	/// </summary>
	/// <param name="state">状態</param>
	/// <param name="pX">x座標</param>
	/// <param name="pY">y座標</param>
	/// <param name="pWidth">幅</param>
	/// <param name="pHeight">高さ</param>
	public void SetButtonUV(ButtonState state, int pX, int pY, int pWidth , int pHeight)
	{
		m_buttonUVRect[(int)state].x = pX;
		m_buttonUVRect[(int)state].y = pY;
		m_buttonUVRect[(int)state].width = pWidth;
		m_buttonUVRect[(int)state].height = pHeight;		
	}

	/// <summary>
	/// 使用不可にする
	/// </summary>
	public virtual void ButtonDisable()
	{
		// IsTouch and the state change together here, and ButtonEnable restores both.
		IsTouch = false;
		m_btnState = ButtonState.Disable;

		//非表示
		ChangeUVNo((int)ButtonState.Disable);
	}
	
	/// <summary>
	/// 使用可能にする
	/// </summary>
	public virtual void ButtonEnable()
	{
		IsTouch = true;
		m_btnState = ButtonState.Normal;
		//使用可能時の表示
		ChangeUVNo((int)ButtonState.Normal);
	}
	
	/// <summary>
	/// 使用可不可の切り替え
	/// </summary>
	/// <param name="_enable">使用可能か true | false </param>
	public virtual void ButtonCTRL(bool _enable)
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
	/// UVを変更する
	/// </summary>
	/// <param name="no">ボタンの状態の添え字</param>
	public void ChangeUVNo(int no)
	{
		// The index must be 0 to 2. The float rectangle is truncated to int both for the stored
		// pixel fields and for the ChangeUV call.
		pixelX = (int)m_buttonUVRect[no].x;
		pixelY = (int)m_buttonUVRect[no].y;
		pixelWidth = (int)m_buttonUVRect[no].width;
		pixelHeight = (int)m_buttonUVRect[no].height;
		ChangeUV((int)m_buttonUVRect[no].x ,(int)m_buttonUVRect[no].y,(int)m_buttonUVRect[no].width,(int)m_buttonUVRect[no].height);

	}
	

	/// <summary>
	/// 開始位置
	/// </summary>
	public override void TouchBegan( Vector3 touchPos )
	{
		
		///演技中なら拒否
		if(IsAnimNone == false)
		{
			return;
		}	
		
		///当たり判定初期処理
		base.TouchBegan(touchPos);
		///押されている表示にする
		m_btnState = ButtonState.Active;
		// The state is set before the redraw, so overrides that read m_btnState after
		// base.TouchBegan see Active.
		ChangeUVNo((int)ButtonState.Active);
	}

	/// <summary>
	/// 終了位置（正常終了）
	/// </summary>
	public override void TouchEnded( Vector3 touchPos )
	{

		///拡大、縮小終了
		base.TouchEnded(touchPos);

		// Release and cancel both end in Normal, the state that subclasses read after calling the
		// base.
		m_btnState = ButtonState.Normal;
		ChangeUVNo((int)ButtonState.Normal);
	}

	/// <summary>
	/// タッチがキャンセルした場合
	/// </summary>
	public override void TouchCanceled(Vector3 touchPos)
	{
		base.TouchCanceled(touchPos);

		m_btnState = ButtonState.Normal;
		ChangeUVNo((int)ButtonState.Normal);
	}
}
