/*
 * Specialises the base mini-game controller for one dancing character. It fetches the background,
 * voice resources and actress on demand through delegates the owning scene assigns, and chooses
 * the background texture by the play character. It drives the actress's dance motions, facial
 * expressions and lip movement (Talk) from overridden base hooks. IsMiniGameStartEnd and
 * IsMiniGameMainEnd are polled, return true when their phase is over, and reset m_GameTimer to
 * zero for the next phase. Both poll methods read the shared flags m_StartVoice, m_EndMotionTime
 * and m_EndVoiceTime, so each scripted event inside them fires once.
 */
using UnityEngine;

/// <summary>
/// ミニゲームコントローラー
/// </summary>
public class TrainingMiniGameController : BaseMiniGameController
{
	// リソースの取得
	public _delegateGetResourceObj m_DelegateGetBGResource;
	/// <summary>
	/// Passed unchanged to the MiniGameVoice in InitializeMiniGameVoice, so it must be assigned
	/// before that hook runs.
	/// </summary>
	public _delegateGetResourceObj m_DelegateGetVoiceResource;
	/// <summary>
	/// Invoked afresh in every hook that touches the character; the actress is never cached in this
	/// class.
	/// </summary>
	public _delegateGetActress m_DelegateGetActress;

	// ミニゲームのボイス
	protected MiniGameVoice m_Voice;
	
	public TrainingMiniGameController()
	{
		return;
	}

	public override bool Initialize()
	{
		base.Initialize();
		return (true);
	}

	/// <summary>
	/// The base controller is torn down first; the voice is destroyed only if
	/// InitializeMiniGameVoice created it.
	/// </summary>
	public override void DestroyController()
	{
		base.DestroyController();
		if (m_Voice != null)
		{
			m_Voice.DestroyVoice();
		}
		
		// Drops the background texture reference from the material that InitializeBackground set
		// it on.
		m_SpriteManBG.material.mainTexture = null;
	}

	// ボイスの初期化
	protected override void InitializeMiniGameVoice()
	{
		// The scene and resource delegate are set before InitVoice, in that order, so the voice
		// has them when it initialises.
		m_Voice = new MiniGameVoice();
		m_Voice.parentScene = this.parentScene;
		m_Voice.m_DelegateGetVoiceResource = m_DelegateGetVoiceResource;
		m_Voice.InitVoice();
	}

	// 背景の初期化
	protected override void InitializeBackground()
	{
		ResourceObj resource = m_DelegateGetBGResource();
		
		// Any character other than Setuna gets this texture; the Kazusa case assigns the same
		// name, so only Setuna switches to the second background.
		string name = "2D_01A_game_bg_01";
		switch (GameData.Instance.PlayCharacter)	// キャラで切り替え
		{
		case WA2Data.CharacterType.Setuna:
			name = "2D_01A_game_bg_02";
			break;
		case WA2Data.CharacterType.Kazusa:
			name = "2D_01A_game_bg_01";
			break;
		}
		// The resource is queried with the chosen name and the result is bound to the material's
		// main texture.
		Texture tex = resource.GetTexture(ref name);
		m_SpriteManBG.material.SetTexture("_MainTex", tex);

		m_RootSpriteBG.SetStart();
	}
	
	// ミニゲームメニューの初期化
	protected override void InitializeMiniGameMenu()
	{
		base.InitializeMiniGameMenu();
	}

	// ミニゲーム開始時ボイスナンバーを決める
	protected override void SetMiniGameVoiceNo()
	{
		if (m_Voice != null)
		{
			// Without a voice object, m_StartVoice.No keeps whatever value it already had.
			m_StartVoice.No = m_Voice.CreateRandomVoiceStart();
		}
	}
	
	//	ミニゲーム開始演出終了処理
	protected override bool IsMiniGameStartEnd()
	{
		// キャストインスタンス
		WA2Actress actress = m_DelegateGetActress();
	
		// 再生が終わり
		if (m_StartVoice.isBool == false)
		{
			// The first poll plays the start voice and marks it started, so later polls never
			// replay it.
			m_Voice.VoicePlayStart(m_StartVoice.No);
			m_StartVoice.isBool = true;
			actress.Talk = true;
		}
		// Re-enables lip movement if something switched it off while the start voice is still
		// running.
		if (m_StartVoice.isBool == true && actress.Talk == false)
		{
			actress.Talk = true;
		}
		// 途中で番号止めたら口パクやめる
		if (m_StartVoice.isBool == true && m_Voice.IsStopVoice() == true)
		{
			// The timer is zeroed so the main phase measures its own times from zero.
			m_GameTimer = 0.0f;
			actress.Talk = false;
			return (true);
		}
		return (false);
	}

	//	ミニゲームメイン演出終了処理
	protected override bool IsMiniGameMainEnd()
	{
		// キャストインスタンス
		WA2Actress actress = m_DelegateGetActress();

		// 全部終わったらtrue 外側で判定
		if (m_GameEndTime <= m_GameTimer)
		{
			// The end-time check runs before the motion and voice events, so a frame that reaches
			// m_GameEndTime ends the phase without firing them.
			m_GameTimer = 0.0f;
			actress.Talk = false;
			return (true);
		}
		// 終了モーション再生
		if (m_EndMotionTime.isBool == false)
		{
			// Fires once when the timer first passes the threshold; for example with time 10.0 and
			// a frame at 10.02, that frame plays the finish motion and sets the flag.
			if (m_GameTimer >= m_EndMotionTime.time)
			{
				m_EndMotionTime.isBool = true;
				// ダンスのモーション再生
				ActorMotionFinish();
			}
		}
		if (m_EndMotionTime.isBool == true)
		{
			// Polled on every call after the finish motion starts; _actorFinishChangeFace itself
			// applies the face only once.
			ActorFinishChangeFace();
		}

		// 終了ボイス
		if (m_EndVoiceTime.isBool == false)
		{
			if (m_GameTimer >= m_EndVoiceTime.time)
			{
				m_EndVoiceTime.isBool = true;
				// ランク判定による表情変化
				GameRank rank = CheckGameRank();
				ActorFaceChangeFromGameRank(rank);
				actress.Talk = true;
				// The rank's integer value selects the rank voice to play.
				m_Voice.VoicePlayRank((int)rank);
			}
		}
		// 演出中にボイス再生が止まったら口パク停止
		if( m_EndVoiceTime.isBool == true && actress.Talk == false && m_Voice.IsStopVoice() == false )
		{
			actress.Talk = true;
		}
		// Runs after the check above, so once the voice has stopped, Talk ends up false for this
		// frame.
		if (m_EndVoiceTime.isBool == true && m_Voice.IsStopVoice() == true)
		{
			actress.Talk = false;
		}
		return (false);
	}
	
	// モーションスピード設定
	protected override void _actorMotionSpeed()
	{
		// 基底クラス
		base._actorMotionSpeed();
		
		// キャストインスタンス
		WA2Actress actress = m_DelegateGetActress();
		
		// 各モーション速度設定
		float speed = 1.0f;
		// m_MiniGameNo is 1-based: number 1 reads element 0 of each speed array. speed is 1.0, so
		// the multiplications leave the table values as they are; other game types get no speeds
		// set here.
		if (m_MiniGameType == MiniGameType.Training)
		{
			actress.SetMotionSpeed((int)WA2Actress.MotionType.DanceWait,	m_DanceSpeedWait[m_MiniGameNo-1]);
			actress.SetMotionSpeed((int)WA2Actress.MotionType.DanceRhythm,	speed * m_DanceSpeedRhythm[m_MiniGameNo-1]);
			actress.SetMotionSpeed((int)WA2Actress.MotionType.DanceFinish,	m_DanceSpeedFinish);
			actress.SetMotionSpeed((int)WA2Actress.MotionType.DanceFinishLp,m_DanceSpeedFinishlp);
		}
		else if (m_MiniGameType == MiniGameType.PV)
		{
			actress.SetMotionSpeed((int)WA2Actress.MotionType.DanceWait,	speed * m_DanceSpeedPV[m_MiniGameNo-1].m_WaitSpeed);
			actress.SetMotionSpeed((int)WA2Actress.MotionType.DanceRhythm,	speed * m_DanceSpeedPV[m_MiniGameNo-1].m_RythmSpeed);
			actress.SetMotionSpeed((int)WA2Actress.MotionType.DanceFinish,	speed * m_DanceSpeedPV[m_MiniGameNo-1].m_FinishSpeed);
			actress.SetMotionSpeed((int)WA2Actress.MotionType.DanceFinishLp,speed * m_DanceSpeedPV[m_MiniGameNo-1].m_FinishLpSpeed);
		}
	}

	// ダンスモーション待機
	protected override void _actorMotionWait()
	{
		// 基底クラス
		base._actorMotionWait();
		
		// キャストインスタンス
		WA2Actress actress = m_DelegateGetActress();
		
		// 待機中モーション
		if (m_MiniGameType == MiniGameType.Training)
		{
			// Every other dance motion is stopped before the wait motion plays so only the wait
			// loop runs; the PV branch does the same.
			actress.MotionStop((int)WA2Actress.MotionType.DanceFinishLp);
			actress.MotionStop((int)WA2Actress.MotionType.DanceFinish);
			actress.MotionStop((int)WA2Actress.MotionType.DanceRhythm);
			actress.MotionPlay((int)WA2Actress.MotionType.DanceWait);
		}
		else if (m_MiniGameType == MiniGameType.PV)
		{
			actress.MotionStop((int)WA2Actress.MotionType.DanceFinishLp);
			actress.MotionStop((int)WA2Actress.MotionType.DanceFinish);
			actress.MotionStop((int)WA2Actress.MotionType.DanceRhythm);
			actress.MotionPlay((int)WA2Actress.MotionType.DanceWait);
		}
		
		// キャラで切り替え
		if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Kazusa)
		{
			// Characters other than these two keep their current expression.
			actress.Expression = WA2Actress.FacialExpressionType.Impassivity;	// 無表情
		}
		else if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Setuna)
		{
			actress.Expression = WA2Actress.FacialExpressionType.FaintSmile;	// 微笑
		}
		
		actress.Talk = (false);
	}

	// ダンスモーション
	protected override void _actorMotionDance()
	{
		// 基底クラス
		base._actorMotionDance();
		
		// キャストインスタンス
		WA2Actress actress = m_DelegateGetActress();
		
		// ダンスモーション再生
		if (m_MiniGameType == MiniGameType.Training)
		{
			// Blends the rhythm motion to full weight over m_Dance2ndLength.
			actress.MotionBlend((int)WA2Actress.MotionType.DanceRhythm,1.0f,	m_Dance2ndLength);
		}
		else if (m_MiniGameType == MiniGameType.PV)
		{
			actress.MotionBlend((int)WA2Actress.MotionType.DanceRhythm,1.0f,	m_Dance2ndLength);
		}
		
		// キャラで切り替え
		if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Kazusa)
		{
			actress.Expression = WA2Actress.FacialExpressionType.Impassivity;	// 無表情
		}
		else if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Setuna)
		{
			actress.Expression = WA2Actress.FacialExpressionType.FaintSmile;	// 微笑
		}
	}

	// ダンスモーション終了
	protected override void _actorMotionFinish()
	{
		// 基底クラス
		base._actorMotionFinish();
		
		// キャストインスタンス
		WA2Actress actress = m_DelegateGetActress();
		
		// 終了時のモーション　
		// (ループにして動きとめたらにしてるのでダブって再生してもよい)
		if (m_MiniGameType == MiniGameType.Training)
		{
			// The finish motion cross-fades in first, and the finish loop is queued to cross-fade
			// in after it.
			actress.MotionCrossFadeStop((int)WA2Actress.MotionType.DanceFinish, m_DanceFinLength);
			actress.CrossFadeQueued((int)WA2Actress.MotionType.DanceFinishLp, m_DanceFinLength);
		}
		else if (m_MiniGameType == MiniGameType.PV)
		{
			actress.MotionCrossFadeStop((int)WA2Actress.MotionType.DanceFinish, m_DanceFinLength);
			actress.CrossFadeQueued((int)WA2Actress.MotionType.DanceFinishLp, m_DanceFinLength);
		}
		
		// キャラで切り替え
		if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Kazusa)
		{
			actress.Expression = WA2Actress.FacialExpressionType.FaintSmile;	// 薄笑い
		}
		else if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Setuna)
		{
			actress.Expression = WA2Actress.FacialExpressionType.Smile;			// 笑顔
		}
	}
	
	// ダンス終了時の表情変化
	protected override void _actorFinishChangeFace()
	{
		// 基底クラス
		base._actorFinishChangeFace();

		// キャストインスタンス
		WA2Actress actress = m_DelegateGetActress();
		
		// 終了時のモーション
		WA2Actress.MotionType motion = WA2Actress.MotionType.DanceFinish;	

		// モーションが終了したら表情変化
		if ( (actress.IsMotionPlay((int)motion) == false )&& m_FinishFaceChanged == false )
		{
			// キャラで切り替え
			if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Kazusa)
			{
				actress.Expression = WA2Actress.FacialExpressionType.FaintSmile;
			}
			else if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Setuna)
			{
				actress.Expression = WA2Actress.FacialExpressionType.FaintSmile;
			}
			// The flag makes the face change happen once, on the first poll after the finish
			// motion has stopped playing.
			m_FinishFaceChanged = true;
		}
	}

	// ゲーム結果による表情変化
	protected override void _actorFaceChangeFromGameRank(GameRank rank)
	{
		// 基底クラス
		base._actorFaceChangeFromGameRank(rank);

		// キャストインスタンス
		WA2Actress actress = m_DelegateGetActress();
		
		// ランクに合わせて表情変更
		WA2Actress.FacialExpressionType expression = WA2Actress.FacialExpressionType.Dissatisfaction;
		// Dissatisfaction stays for any other character, and for any rank outside C to S.
		if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Kazusa)
		{
			switch (rank)
			{
			case GameRank.RANK_C:
				expression = WA2Actress.FacialExpressionType.Dissatisfaction;	// 不満
				break;
			case GameRank.RANK_B:
				expression = WA2Actress.FacialExpressionType.Sleep;				// 眠そう
				break;
			case GameRank.RANK_A:
				expression = WA2Actress.FacialExpressionType.Impassivity;		// 無表情
				break;
			case GameRank.RANK_S:
				expression = WA2Actress.FacialExpressionType.FaintSmile;		// 薄笑い
				break;
			}
		}
		else if (GameData.Instance.PlayCharacter == WA2Data.CharacterType.Setuna)
		{
			switch (rank)
			{
			case GameRank.RANK_C:
				expression = WA2Actress.FacialExpressionType.Dissatisfaction;	// 不満
				break;
			case GameRank.RANK_B:
				expression = WA2Actress.FacialExpressionType.Impassivity;		// 無表情
				break;
			case GameRank.RANK_A:
				expression = WA2Actress.FacialExpressionType.FaintSmile;		// 薄笑い
				break;
			case GameRank.RANK_S:
				expression = WA2Actress.FacialExpressionType.Smile;			// 笑顔
				break;
			}
		}
		// For example, rank B gives Sleep for Kazusa and Impassivity for Setuna.
		actress.Expression = expression;
	}
}
