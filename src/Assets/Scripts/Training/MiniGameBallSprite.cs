/*
 * Drives one timed touch target: it fades in, shrinks a ring sprite toward itself over timed
 * windows, judges a tap, flick or slide as Bad, Good or Perfect, reports the result through
 * m_CheckMiniGamePoint and then removes itself. Initialize, SetSpriteManager and SetInformation
 * prepare the button. After that, SelfUpdate runs each frame and advances m_State along the
 * ButtonState order whenever the scaled m_Timer passes the threshold from
 * m_GetMiniGameButtonTimer. The touch callbacks lock onto one finger, and CheckTouch maps the
 * current m_State to a result and passes it to TouchOK, which freezes the button in Used and
 * starts a scale tween. If no touch arrives, the button reaches Delete, reports Bad by itself and
 * is destroyed on the next update, while Used buttons fade out before being destroyed.
 */
using UnityEngine;


//*****************************************
//	MiniGameのボタン用のスプライトクラス
//*****************************************
public class MiniGameBallSprite : TouchSprite
{
	/// <summary>
	/// Scale tween phase. TouchOK sets Start, and SelfUpdate launches the tweens once and moves to
	/// StartWait so they are not restarted every frame.
	/// </summary>
	private enum AnimState {
		None,
		Start,
		StartWait,
	}

    //--------------------
    //	内部定義
    //--------------------
	private enum TexPosType{
		/// <summary>
		/// Selects which texture region the ball shows and is passed as the third argument of
		/// m_GetMiniGameBallTexturePos. Max is not passed anywhere in this class.
		/// </summary>
		Normal,
		Bad,
		Good,
		Perfect,
		Max,
	}

	/// <summary>
	/// Timing windows in the order SelfUpdate steps through them with m_State++, so reordering the
	/// members changes the sequence. Delete is reached when time runs out and Used when a touch was
	/// judged, and neither advances further.
	/// </summary>
	public enum ButtonState{
		Bad1,
		Good1,
		Perfect,
		Good2,
		Bad2,
		Delete,
		Used
	}

    //--------------------
    //	パブリック変数
    //--------------------
	public float[] StateSize = {2.0f,1.8f,1.6f,0.2f,0.1f,0};

	/// <summary>
	/// Multiplies every per-frame time step, so 2.0 runs all windows, fades and the Used fade-out
	/// twice as fast.
	/// </summary>
	public float m_ButtonSpeed = 1.0f;

	/// <summary>
	/// Full width in degrees of the accepted flick direction. CheckTouchAngle halves it with
	/// integer division, so 60 allows 30 degrees on either side.
	/// </summary>
	public int m_AgreeAngle = 60;

	/// <summary>
	/// The Perfect overlay is turned on when the Perfect window starts and off when Good2 starts,
	/// and the ring shrinks toward the ball. Both are parented to this sprite in SetSpriteManager
	/// and destroyed along with it.
	/// </summary>
	public TouchSprite m_PerfectSprite;
	public TouchSprite m_RingSprite;

	//以下サイズ
	public Vector2 m_HitSizeBall   = new Vector2(130,130);
	/// <summary>
	/// Collider sizes applied every frame by ChangeBoxColliderSize. Flick uses 140x204, and each
	/// Slide size is 32 taller than the one before (210, 242, 274).
	/// </summary>
	public Vector2 m_HitSizeFlick  = new Vector2(140,50*4+4);
	public Vector2 m_HitSizeSlide1 = new Vector2(130,50*4+10);
	public Vector2 m_HitSizeSlide2 = new Vector2(130,50*4+10+32);
	public Vector2 m_HitSizeSlide3 = new Vector2(130,50*4+10+64);

	/// <summary>
	/// The Timer delegate returns thresholds compared against the running m_Timer, while the Times
	/// delegate returns durations used for the fades and the ring shrink. Both take a button index
	/// and a ButtonState.
	/// </summary>
	public DelegateGetMiniGameButtonTime m_GetMiniGameButtonTimer; 
	public DelegateGetMiniGameButtonTime m_GetMiniGameButtonTimes; 

	/// <summary>
	/// Receives the two time IDs, the result and the button position, plus true when a touch was
	/// judged or false when the button expired.
	/// </summary>
	public DelegateCheckMiniGamePoint m_CheckMiniGamePoint;

	public DelegateGetMiniGameBallTexturePos m_GetMiniGameBallTexturePos;

	public DelegateGetMiniGameTexturePos m_GetMiniGameBallTexturePosPerfect;
	public DelegateGetMiniGameTexturePos m_GetMiniGameBallTextruePosRing;

	/// <summary>
	/// Returns, for index m_Num-1, the minimum drag length a Slide must reach.
	/// </summary>
	public DelegateGetAgreeDistance m_GetAgreeDistance;

	//--------------------
    //	プライベート変数
    //--------------------
	private int m_FingerID = -1;

	private MiniGameButtonType m_Type;

	/// <summary>
	/// 1-based number: the tap count for Tap, the direction step for Flick and the size step for
	/// Slide. Most lookups use m_Num-1.
	/// </summary>
	private int m_Num;	

	/// <summary>
	/// Taps registered so far; a Tap button is judged only when this reaches m_Num.
	/// </summary>
	private int m_Cnt;

	/// <summary>
	/// Scaled time since Initialize. It is never reset between states, so each threshold from
	/// m_GetMiniGameButtonTimer is an absolute point on this clock.
	/// </summary>
	private float m_Timer;

	private ButtonState m_State = ButtonState.Bad1;

	private float m_TBWait = 0;//走査線バックでの進捗

	/// <summary>
	/// Grows only during Good2 and Bad2 and drives the ring's final shrink.
	/// </summary>
	private float m_GBWait = 0;//Good->Badの時の進捗

	/// <summary>
	/// Passed back unchanged to m_CheckMiniGamePoint.
	/// </summary>
	private int m_TimeID;
	private int m_TimeIDNext;

	/// <summary>
	/// m_FadeInWait and m_FadeOutWait are progress values fed into Mathf.Lerp, which clamps them at
	/// 1.
	/// </summary>
	private float m_FadeOutWait = 0;

	private float m_FadeInWait = 0;

	private Vector3 m_StartTouchPos = Vector3.zero;

	private AnimState m_NowState = AnimState.None;
	/// <summary>
	/// Target scale and duration of the tween started after a judged touch.
	/// </summary>
	public Vector2 targetScale = Vector2.one;
	public float animTime = 1.0f;

	private Training00Scene m_Scene;

//	概要：初期化
//	@return なし
	public override void Initialize()
	{
		base.Initialize();
		
		// Starts fully transparent so the Bad1 fade in SelfUpdate can raise alpha from 0.
		SetAlphaGray(0);
		DrawCtrl(true);
		
		m_NowState = AnimState.None;
		
		isTouch = true;
		this.collider.enabled = true;
		
		m_Cnt = 0; 
		m_Timer = 0;
		m_State = ButtonState.Bad1;
		
		m_TBWait = 0;//走査線バックでの進捗
		
		m_GBWait = 0;//Good->Badの時の進捗
		
		// Needs an object named Scene in the hierarchy; without it GameObject.Find returns null
		// and the GetComponent call throws.
		m_Scene = (Training00Scene)GameObject.Find("Scene").GetComponent(typeof(Training00Scene));
	}

//	概要:終了処理
//	@return なし
	private void OnDestroy()
	{ 
		// Unregisters the ring and Perfect sprites from their managers before destroying them,
		// then unregisters this sprite.
		m_RingSprite.RemoveSprite(m_RingSprite);
		Destroy(m_RingSprite);
		 
		m_PerfectSprite.RemoveSprite(m_PerfectSprite);
		Destroy(m_PerfectSprite.gameObject);

		m_Scene = null;

		RemoveSprite(this);
		Destroy(this.gameObject);
	}

//	概要:セットアップ
//	@param type ボタンの種類
//	@param num	ボタンの数字
//	@param timeID	タイミングを取る為のID
//	@param timeIDNext	次のタイミングを取る為のID
//	@return なし
	public void SetInformation(MiniGameButtonType type,int num,int timeID,int timeIDNext)
	{
		// Must run after the delegates and the Perfect and Ring sprites are assigned, because the
		// texture delegates are called here without null checks.
		m_Type = type;
		m_Num = num;
		m_TimeID = timeID;
		m_TimeIDNext = timeIDNext;
		
		pixelX = m_GetMiniGameBallTexturePos(
					(int)m_Type
					,m_Num-1
					,(int)TexPosType.Normal
					,(int)TexturePosType.PixelX);
		
		pixelY = m_GetMiniGameBallTexturePos(
					(int)m_Type
					,m_Num-1
					,(int)TexPosType.Normal
					,(int)TexturePosType.PixelY);
		
		pixelWidth = m_GetMiniGameBallTexturePos(
					(int)m_Type
					,m_Num-1
					,(int)TexPosType.Normal
					,(int)TexturePosType.PixelWidth);
		
		pixelHeight = m_GetMiniGameBallTexturePos(
					(int)m_Type
					,m_Num-1
					,(int)TexPosType.Normal
					,(int)TexturePosType.PixelHeight);
		
		// width and height take the same values as pixelWidth and pixelHeight, so the ball is
		// drawn at its texture region's pixel size.
		width = m_GetMiniGameBallTexturePos(
					(int)m_Type
					,m_Num-1
					,(int)TexPosType.Normal
					,(int)TexturePosType.PixelWidth);
		
		height = m_GetMiniGameBallTexturePos(
					(int)m_Type
					,m_Num-1
					,(int)TexPosType.Normal
					,(int)TexturePosType.PixelHeight);

		// Index into the Perfect and Ring tables: Tap gives 0-2, Slide gives 3-5 (3+m_Num-1) and
		// Flick gives 6. This differs from the 0/3/7 offsets used by GetButtonTime.
		int texNum = 0;

		switch(m_Type)
		{
			case MiniGameButtonType.Tap:
				texNum = m_Num-1;
				break;
			case MiniGameButtonType.Slide:
				texNum = 3 + m_Num-1;
				break;
			case MiniGameButtonType.Flick:
				texNum = 6;
				break;
		}

		//PerfectのUVセット
		m_PerfectSprite.pixelX = m_GetMiniGameBallTexturePosPerfect(
					texNum
					,(int)TexturePosType.PixelX);
		
		m_PerfectSprite.pixelY = m_GetMiniGameBallTexturePosPerfect(
					texNum
					,(int)TexturePosType.PixelY);
		
		m_PerfectSprite.pixelWidth = m_GetMiniGameBallTexturePosPerfect(
					texNum
					,(int)TexturePosType.PixelWidth);
		
		m_PerfectSprite.pixelHeight = m_GetMiniGameBallTexturePosPerfect(
					texNum
					,(int)TexturePosType.PixelHeight);
		
		m_PerfectSprite.width = m_GetMiniGameBallTexturePosPerfect(
					texNum
					,(int)TexturePosType.PixelWidth);
		
		m_PerfectSprite.height = m_GetMiniGameBallTexturePosPerfect(
					texNum
					,(int)TexturePosType.PixelHeight);
		
		//RingURのUVセット
		m_RingSprite.pixelX = m_GetMiniGameBallTextruePosRing(
					texNum
					,(int)TexturePosType.PixelX);
		
		m_RingSprite.pixelY = m_GetMiniGameBallTextruePosRing(
					texNum
					,(int)TexturePosType.PixelY);
		
		m_RingSprite.pixelWidth = m_GetMiniGameBallTextruePosRing(
					texNum
					,(int)TexturePosType.PixelWidth);
		
		m_RingSprite.pixelHeight = m_GetMiniGameBallTextruePosRing(
					texNum
					,(int)TexturePosType.PixelHeight);
		
		m_RingSprite.width = m_GetMiniGameBallTextruePosRing(
					texNum
					,(int)TexturePosType.PixelWidth);
		
		m_RingSprite.height = m_GetMiniGameBallTextruePosRing(
					texNum
					,(int)TexturePosType.PixelHeight);

		//サイズ設定
		Vector3 ring = m_RingSprite.transform.localScale;
		// The ring starts at the Bad1 size, 2.0, and shrinks from there in SelfUpdate.
		ring.x = StateSize[(int)ButtonState.Bad1];
		ring.y = StateSize[(int)ButtonState.Bad1];
		ring.z = StateSize[(int)ButtonState.Bad1];
		m_RingSprite.transform.localScale = ring;
		
		switch(m_Type)
		{
			case MiniGameButtonType.Tap:
				break;
			case MiniGameButtonType.Flick:
				// Flick buttons turn by 90 degrees per step, so m_Num 3 gives 180, matching the
				// direction window in CheckTouchAngle.
				this.transform.rotation = Quaternion.Euler(0,0,(m_Num-1)*90);
				m_PerfectSprite.transform.rotation = Quaternion.Euler(0,0,(m_Num-1)*90);

				m_RingSprite.transform.rotation = Quaternion.Euler(0,0,(m_Num-1)*90);
				break;
			case MiniGameButtonType.Slide:
				break;
		}

	}

//	概要:スプライトマネージャーをセット
//	※ボタンの有効・無効でPerfectと
//	　Ringのスプライトを描画・非描画させるため
//	@param perfect	Perfectに組み込むスプライトマネージャー
//	@param ring		Ringに組み込むスプライトマネージャー
//	@return なし
	public void SetSpriteManager(SpriteManager01 perfect,SpriteManager01 ring)
	{
		// Parents both overlays to this sprite and reuses its scene, so they are drawn with it.
		m_PerfectSprite.parentManager = perfect;
		m_PerfectSprite.parentScene = parentScene;
		m_PerfectSprite.ParentSprite = this;
		
		m_RingSprite.parentManager = ring;
		m_RingSprite.parentScene = parentScene;
		m_RingSprite.ParentSprite = this;
	}


//	概要:更新
//	@return なし
	public override void SelfUpdate()
	{
		base.SelfUpdate();

		// The collider is resized every frame while the button is live.
		if(m_State != ButtonState.Used
			&& m_State != ButtonState.Delete)
		{
			ChangeBoxColliderSize();
		}
		
		//フェードの処理
		if(m_State == ButtonState.Bad1)
		{
			// Alpha climbs from 0 to 1 over the Bad1 duration; for example, a duration of 0.5 at
			// speed 1 reaches full alpha after 0.5 seconds.
			m_FadeInWait += GameData.deltaTime 
				* (m_ButtonSpeed / (GetButtonTime(ButtonState.Bad1)));
			
			SetAlphaGray(Mathf.Lerp (0, 1, m_FadeInWait));
		}else if(m_State == ButtonState.Bad2)
		{
			// Bad2 fades the ball back out over its own duration.
			m_FadeOutWait += GameData.deltaTime 
				* (m_ButtonSpeed / (GetButtonTime(ButtonState.Bad2)));
			
			SetAlphaGray(Mathf.Lerp (1, 0, m_FadeOutWait));
		}
		
		if(m_State != ButtonState.Delete
			&& m_State != ButtonState.Used)
		{
			if(m_State == ButtonState.Bad1
				|| m_State == ButtonState.Good1)
			{
				// StateSize is indexed by ButtonState. Here the ring shrinks from StateSize[Bad1]
				// (2.0) to StateSize[Perfect] (1.6) up to the Good1 threshold, so at half that
				// threshold it is 1.8.
				float start = StateSize[(int)ButtonState.Bad1];
				float end = StateSize[(int)ButtonState.Perfect];
				float percent = m_Timer/GetButtonTimer(ButtonState.Good1);

				Vector3 scale = m_RingSprite.transform.localScale;
				float now = Mathf.Lerp(start,end,percent);
				scale.Set(now,now,now);
				m_RingSprite.transform.localScale = scale;
				
				m_RingSprite.TransformSprite();

			}else if(m_State == ButtonState.Good2
				|| m_State == ButtonState.Bad2)
			{
				// The ring then shrinks from 1.6 to StateSize[Delete] (0) across the combined
				// Good2 and Bad2 durations. During Perfect no branch scales it, so it holds at
				// 1.6.
				float start = StateSize[(int)ButtonState.Perfect];
				float end = StateSize[(int)ButtonState.Delete];
				float percent = m_GBWait
					/(GetButtonTime(ButtonState.Good2)+GetButtonTime(ButtonState.Bad2));

				Vector3 scale = m_RingSprite.transform.localScale;
				float now = Mathf.Lerp(start,end,percent);
				scale.Set(now,now,now);
				m_RingSprite.transform.localScale = scale;

				m_RingSprite.TransformSprite();
			}
		}

		switch(m_State)
		{
			case ButtonState.Bad1:
			case ButtonState.Good1:
			case ButtonState.Perfect:
			case ButtonState.Good2:
			case ButtonState.Bad2:
			// The threshold is checked once per update, so the state moves at most one step per
			// frame.
			if(m_Timer >= GetButtonTimer(m_State))
			{
				m_State++;
				m_TBWait = 0;

				if(m_State == ButtonState.Perfect)
				{
					// During Perfect the ball is cleared and only the Perfect overlay shows; the
					// Good states restore gray and hide the overlay.
					SetColor(Color.clear);
					m_PerfectSprite.DrawCtrl(true);
				}else if(m_State == ButtonState.Good1
						|| m_State == ButtonState.Good2)
				{
					SetColor(Color.gray);
						
					m_PerfectSprite.DrawCtrl(false);
				}

				if(m_State == ButtonState.Bad2)
				{
					// The ring is hidden once Bad2 starts, though its scale keeps shrinking.
					m_RingSprite.SetAlpha(0);
				}

				// On expiry the button reports Bad with false and stops taking touches; the Delete
				// case destroys it on the next update.
				if(m_State == ButtonState.Delete)
				{
					ChangeTextureUV(TexPosType.Bad);

					m_CheckMiniGamePoint(
							m_TimeID,m_TimeIDNext,
							MiniGameTouchValue.Bad,
							new Vector3(this.transform.position.x,
										this.transform.position.y,
										this.transform.position.z),
							false);

					isTouch = false;
					this.collider.enabled = false;
				}
			}
			break;
			
			// m_FadeOutWait is not reset on entering Used, so a button judged during Bad2 keeps
			// fading from its current progress. Once it reaches 1, everything is unregistered and
			// destroyed.
			case ButtonState.Used:
				isTouch = false;
				this.collider.enabled = false;
				
				m_FadeOutWait += GameData.deltaTime * m_ButtonSpeed;
				SetAlphaGray(Mathf.Lerp (1, 0, m_FadeOutWait));
				
				if(m_FadeOutWait >= 1)
				{
					SetAlphaGray(0);
					
					m_RingSprite.RemoveSprite(m_RingSprite);
					Destroy(m_RingSprite);
					
					m_PerfectSprite.RemoveSprite(m_PerfectSprite);
					Destroy(m_PerfectSprite.gameObject);
					
					RemoveSprite(this);
					Destroy(this.gameObject);
					return;
				}
			break;
			case ButtonState.Delete:

			// The return keeps the rest of SelfUpdate from working on destroyed objects.
			isTouch = false;
			m_RingSprite.RemoveSprite(m_RingSprite);
			Destroy(m_RingSprite);
				
			m_PerfectSprite.RemoveSprite(m_PerfectSprite);
			Destroy(m_PerfectSprite.gameObject);
				
			RemoveSprite(this);
			Destroy(this.gameObject);
			return;
		}

		switch(m_NowState)
		{
			// Tweens this object and each child sprite in mSpriteTable to targetScale.
			case AnimState.Start:
			
			m_NowState = AnimState.StartWait;
			iTween.ScaleTo(this.gameObject, iTween.Hash(
				"x",targetScale.x,
				"y",targetScale.y,
				"time",animTime,
				"onupdate","AnimUpdate",
				"oncomplete","AnimEnd"));
			
			foreach(TouchSprite sprite in mSpriteTable.Values)
			{
				iTween.ScaleTo(sprite.gameObject, iTween.Hash(
				"x",targetScale.x,
				"y",targetScale.y,
				"time",animTime,
				"onupdate","AnimUpdate"));
			}
			break;
		}

		// Timers advance after the state checks, so a crossed threshold is acted on during the
		// next update.
		m_Timer += GameData.deltaTime * m_ButtonSpeed;
		m_TBWait += GameData.deltaTime * m_ButtonSpeed;

		if(m_State == ButtonState.Good2 
			|| m_State == ButtonState.Bad2)
		{
			m_GBWait += GameData.deltaTime * m_ButtonSpeed;
		}

	}

//	概要:UVの切替
//	@param type TexPosTypeの選択(Normal,Perfect,Good,Bad)
//	@return	なし
	private void ChangeTextureUV(TexPosType type)
	{
		// Swaps the ball's UVs to the region for the given type, keeping the current m_Type and
		// m_Num.
		ChangeUV(
		m_GetMiniGameBallTexturePos(
			(int)m_Type
			,m_Num-1
			,(int)type
			,(int)TexturePosType.PixelX),
		
		m_GetMiniGameBallTexturePos(
			(int)m_Type
			,m_Num-1
			,(int)type
			,(int)TexturePosType.PixelY),
		
		m_GetMiniGameBallTexturePos(
			(int)m_Type
			,m_Num-1
			,(int)type
			,(int)TexturePosType.PixelWidth),
		
		m_GetMiniGameBallTexturePos(
			(int)m_Type
			,m_Num-1
			,(int)type
			,(int)TexturePosType.PixelHeight));
	}

//	概要:透明度を設定する	
//	@param a		アルファ値
//	@return	なし
	public void SetAlphaGray(float a)
	{
		// Colors the sprite gray with the given alpha and does nothing until mSprite exists.
		if(mSprite == null)
			return;
		Color color = Color.gray;
		color.a = a;
		
		mSprite.SetColor(color);
	}

//	概要:タッチ判定のサイズを変更
//	@return なし
	private void ChangeBoxColliderSize()
	{
		//タッチ判定のBOXサイズをタイプによって変更
		BoxCollider box = this.gameObject.collider as BoxCollider;
		Vector3 colSize = box.size;
        		
		// Slide values outside 1-3 leave the collider size unchanged.
		switch(m_Type)
		{
			case MiniGameButtonType.Tap:	
				colSize.x = m_HitSizeBall.x;
				colSize.y = m_HitSizeBall.y;
				break;
			case MiniGameButtonType.Flick:
				colSize.x = m_HitSizeFlick.x;
				colSize.y = m_HitSizeFlick.y;
				break;
			case MiniGameButtonType.Slide:
				switch(m_Num)
				{
					case 1:
						colSize.x =  m_HitSizeSlide1.x;
						colSize.y =  m_HitSizeSlide1.y;
						break;
					case 2:
						colSize.x =  m_HitSizeSlide2.x;
						colSize.y =  m_HitSizeSlide2.y;
						break;
					case 3:
						colSize.x =  m_HitSizeSlide3.x;
						colSize.y =  m_HitSizeSlide3.y;
						break;
				}
				break;
		}

		box.size = colSize;
	}

	private void AnimUpdate()
	{
		// iTween calls this on every step so the sprite's geometry follows the changing scale.
		TransformSprite();
	}
	
	private void AnimEnd()
	{
		// Nothing happens when the start tween completes.
		switch(m_NowState)
		{
			case AnimState.StartWait:
			
			break;
		}
	}

//	概要:タッチし始めた時の処理
//	@param touchPos		タッチした座標
//	@param fingerId		タッチしたID
//	@return なし
	public override void TouchBegan(Vector3 touchPos,int fingerId)
	{
		base.TouchBegan (touchPos,fingerId);

		// m_FingerID of -1 means no finger is tracked; the first finger claims the button and
		// other fingers are ignored.
		if(m_FingerID != -1)
			return;

		m_FingerID = fingerId;

		if(m_State != ButtonState.Used
			&& m_State != ButtonState.Delete)
		{
			// The flick angle and slide distance are measured from this screen position.
			m_StartTouchPos = touchPos;

			// Taps are judged at once, while flicks and slides wait until the finger leaves the
			// collider, lifts or is canceled.
			if(m_Type == MiniGameButtonType.Tap)
			{
				CheckTouch(touchPos,true);
			}
		}
	}
	
//	概要:タッチし動かしている時の処理
//	@param touchPos		タッチした座標
//	@param fingerId		タッチしたID
//	@return なし
	public override void TouchMoved(Vector3 touchPos,int fingerId)
	{
		base.TouchMoved(touchPos,fingerId);

		if(m_FingerID != fingerId)
			return;

		// Leaving the collider ends a flick or slide and judges it immediately.
		if(IsHitCollider(touchPos) == false)
		{
			mIsActive = false;

			CheckTouch(touchPos,false);
		}

	}
	
//	概要:タッチがキャンセルされた時の処理
//	@param touchPos		タッチした座標
//	@param fingerId		タッチしたID
//	@return なし
	public override void TouchCanceled(Vector3 touchPos,int fingerId)
	{
		base.TouchCanceled (touchPos,fingerId);

		if(fingerId != m_FingerID)
			return;

		// A canceled touch is judged too, so a flick in the wrong direction or a slide that is too
		// short counts as Bad.
		CheckTouch(touchPos,false);
	}
	
//	概要:タッチし終わった時の処理
//	@param touchPos		タッチした座標
//	@param fingerId		タッチしたID
//	@param active		タッチした場所にボタンがあるかフラグ
//	@return なし
	public override void TouchEnded(Vector3 touchPos,int fingerId,bool active)
	{
		base.TouchEnded(touchPos,fingerId,active);
		
		if(fingerId != m_FingerID)
			return;

		// A Tap has already freed m_FingerID, so its release returns here without judging again.
		CheckTouch(touchPos,false);
	}

//	概要:タッチした座標がボタンの当たり判定内にあるかチェックする	
//	@param touchPos		タッチした座標
//	@return	true		入ってる
	private bool IsHitCollider(Vector3 touchPos)
	{
		bool hit = false;

			Vector3 touch = touchPos;
			// touchPos is in screen coordinates and is converted to world space with the scene
			// camera.
			touch = parentScene.targetCamera.ScreenToWorldPoint(touch);
			
			BoxCollider box = this.gameObject.collider as BoxCollider;
			Vector3 colSize = box.size;
			
			Vector3 pos = this.transform.position;
			
			// Axis-aligned box of the collider's size centered on the object; t holds the smaller
			// y bound and b the larger.
			float l = pos.x - colSize.x/2;
			float r = pos.x + colSize.x/2;
			float t = pos.y - colSize.y/2;
			float b = pos.y + colSize.y/2;
			
			
			if(l <= touch.x && touch.x <= r
			   &&	t <= touch.y && touch.y <= b)
			{
				hit = true;
		}

		return hit;
	}

//	概要:タッチの判定	
//	@param touchPos		タッチした座標
//	@param inSide		ボタンの内側でタッチしたかフラグ
//	@return	なし
	private void CheckTouch(Vector3 touchPos,bool inSide)
	{
		// TouchOK and expiry clear isTouch, so each button is judged once.
		if(isTouch == false)
			return;

		if(m_State != ButtonState.Used
			&& m_State != ButtonState.Delete)
		{
			MiniGameTouchValue val = MiniGameTouchValue.Bad;

			switch(m_Type)
			{
				case MiniGameButtonType.Tap:
				if(inSide)
				{
					// Each inside tap is judged by the current window and frees the finger so the
					// next tap can be taken.
					val = CheckTouchState();
					
					m_Cnt++;

					m_FingerID = -1;
				}
				break;
				case MiniGameButtonType.Flick:
					if(CheckTouchAngle(touchPos))
					{
						val = CheckTouchState();	
					}
					break;
				case MiniGameButtonType.Slide:
					if(CheckTouchDistance(touchPos))
					{
						val = CheckTouchState();
					}
					break;
			}

			// For a multi-tap button, the counter image steps down until m_Cnt reaches m_Num. With
			// m_Num 3, index 1 shows after the first tap and 0 after the second, and the third
			// tap's result goes to TouchOK.
			if(m_Type == MiniGameButtonType.Tap 
				&& m_Num != m_Cnt)
			{
				m_PerfectSprite.ChangeUV(
						m_GetMiniGameBallTexturePosPerfect(
								m_Num-1-m_Cnt
								,(int)TexturePosType.PixelX),
						
						m_GetMiniGameBallTexturePosPerfect(
								m_Num-1-m_Cnt
								,(int)TexturePosType.PixelY),
						
						m_GetMiniGameBallTexturePosPerfect(
								m_Num-1-m_Cnt
								,(int)TexturePosType.PixelWidth),
						
						m_GetMiniGameBallTexturePosPerfect(
								m_Num-1-m_Cnt
								,(int)TexturePosType.PixelHeight));

				ChangeUV(
						m_GetMiniGameBallTexturePos(
								(int)m_Type
								,m_Num-1-m_Cnt
								,(int)TexPosType.Normal
								,(int)TexturePosType.PixelX),
						
						m_GetMiniGameBallTexturePos(
								(int)m_Type
								,m_Num-1-m_Cnt
								,(int)TexPosType.Normal
								,(int)TexturePosType.PixelY),
						
						m_GetMiniGameBallTexturePos(
								(int)m_Type
								,m_Num-1-m_Cnt
								,(int)TexPosType.Normal
								,(int)TexturePosType.PixelWidth),
						
						m_GetMiniGameBallTexturePos(
								(int)m_Type
								,m_Num-1-m_Cnt
								,(int)TexPosType.Normal
								,(int)TexturePosType.PixelHeight));
			}else
			{
				TouchOK(val);
			}
		}
	}

//	概要:タッチ成功の処理	
//	@param val		タッチの結果
//	@return	なし
	private void TouchOK(MiniGameTouchValue val)
	{
		// Locks the button against further input before the result is reported.
		isTouch = false;
		this.collider.enabled = false;

		switch(val)
		{
		case MiniGameTouchValue.Bad:
			// A sound effect plays only for Bad results.
			GameData.Instance.SE_PlayA(11);
			break;
		case MiniGameTouchValue.Good:
		case MiniGameTouchValue.Perfect:
			break;
		}
		
		switch(val)
		{
		case MiniGameTouchValue.Bad:
			ChangeTextureUV(TexPosType.Bad);
			break;
		case MiniGameTouchValue.Good:
			ChangeTextureUV(TexPosType.Good);
			break;
		case MiniGameTouchValue.Perfect:
			ChangeTextureUV(TexPosType.Perfect);
			break;
		}
		
		m_PerfectSprite.DrawCtrl(false);
		m_RingSprite.DrawCtrl(false);
		
		// Used sends SelfUpdate down the fade-out and destroy path; the true flag marks a judged
		// touch.
		m_State = ButtonState.Used;
		
		isTouch = false;
		
		m_CheckMiniGamePoint(
				m_TimeID,m_TimeIDNext,
				val,
				new Vector3(this.transform.position.x,
				            this.transform.position.y,
				            this.transform.position.z),
				true);

		// Start makes the next SelfUpdate launch the scale tween.
		m_NowState = AnimState.Start;
	}

//	概要:現在のボタンの状態を返す	
//	@return		ボタンの状態
	private MiniGameTouchValue CheckTouchState()
	{
		// Bad1 and Bad2 give Bad, Good1 and Good2 give Good, and Perfect gives Perfect; any other
		// state falls back to Bad.
		MiniGameTouchValue val = MiniGameTouchValue.Bad;

		switch(m_State)
		{
			case ButtonState.Bad1:
			case ButtonState.Bad2:
				val = MiniGameTouchValue.Bad;
				break;
			case ButtonState.Good1:
			case ButtonState.Good2:
				val = MiniGameTouchValue.Good;
				break;
			case ButtonState.Perfect:
				val = MiniGameTouchValue.Perfect;
				break;
		}

		return val;
	}

	private bool CheckTouchAngle(Vector3 touchPos)
	{
		bool valid = false;
		
		Vector3 start = m_StartTouchPos;
		Vector3 end = touchPos;
		
		// The same position is added to both points, so it cancels out of the direction.
		start = start +this.transform.position;
		end = end  + this.transform.position;

	
		// Atan2 gives -180..180 degrees. Adding 90 and wrapping values at or below -45 puts the
		// result in -45..315.
		float angle = Mathf.Atan2(end.y- start.y ,end.x-start.x);
		float degree = angle*180/Mathf.PI;


		//カードを左にスワイプしたことになっているのを
		//時計回しに90度補正する
		degree += 90;

		if(degree <= -45)
		{
			degree += 360;
		}

		// The window is m_AgreeAngle/2 on either side of (m_Num-1)*90. With 60, a move toward
		// negative y gives 0 and fits m_Num 1 (-30..30), and a move toward positive x gives 90 and
		// fits m_Num 2 (60..120).
		float agree= m_AgreeAngle / 2;
		float min = -agree + (m_Num-1)*90;
		float max = agree + (m_Num-1)*90;

		if(degree >= min
		   && degree <= max)
		{
			valid = true;
		}

		return valid;
	}

	private bool CheckTouchDistance(Vector3 touchPos)
	{
		bool valid = false;
		
		Vector3 start = m_StartTouchPos;
		Vector3 end = touchPos;
		
		start = start + this.transform.position;
		end = end	+ this.transform.position;

		// Straight-line drag length; the slide passes when it is at least the distance returned
		// for m_Num-1.
		float distance = Mathf.Sqrt(Mathf.Pow(end.x-start.x,2) 
									+ Mathf.Pow(end.y-start.y,2));

		if(m_GetAgreeDistance(m_Num-1) <= distance)
		{
			valid = true;
		}

		return valid;
	}

//	概要:ボタンの時間を返す	
//	@param stat		計算したいボタンの状態
//	@return	float	そのボタンの時間
	private float GetButtonTime(ButtonState stat)
	{
		// Falls back to 0.1 when no delegate is set. The index offsets are Tap 0, Flick 3 and
		// Slide 7, so Slide m_Num 2 gives 8.
		float time = 0.1f;

		//何番目のボタン名前を割り出す
		int buttonIndex = 0;

		buttonIndex += m_Num-1;

		switch(m_Type)
		{
			case MiniGameButtonType.Tap:
				break;
			case MiniGameButtonType.Flick:
				buttonIndex += 3;
				break;
			case MiniGameButtonType.Slide:
				buttonIndex += 7;
				break;
		}

		if(m_GetMiniGameButtonTimes != null)
		{
			time = m_GetMiniGameButtonTimes(buttonIndex
											,(int)stat);	
		}

		return time;
	}

	private float GetButtonTimer(ButtonState stat)
	{
		// Uses the same index as GetButtonTime but returns the absolute point on m_Timer at which
		// the given state ends.
		float time = 0.1f;

		//何番目のボタン名前を割り出す
		int buttonIndex = 0;

		buttonIndex += m_Num-1;

		switch(m_Type)
		{
			case MiniGameButtonType.Tap:
				break;
			case MiniGameButtonType.Flick:
				buttonIndex += 3;
				break;
			case MiniGameButtonType.Slide:
				buttonIndex += 7;
				break;
		}

		if(m_GetMiniGameButtonTimer != null)
		{
			time = m_GetMiniGameButtonTimer(buttonIndex
											,(int)stat);	
		}
		
		return time;
	}

}
