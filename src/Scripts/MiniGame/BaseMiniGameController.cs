/*
 * Holds one mini game's scene-configured score and art data and runs its play cycle. The owning
 * scene calls Initialize once and InitializeMiniGame before each play or retry. It then calls
 * UpdateMiniGameStart until true, UpdateMiniGameMain each frame until true, and then UpdateResult.
 * InitializeMiniGame turns the chosen score into a list of MiniGameButtonData with sequential ids,
 * and the main update spawns each entry once its time is reached. Spawned buttons receive
 * delegates into this controller for timings, UV rectangles, slide distances and
 * CheckMiniGamePoint, which sums score and combo. The result stage converts the score rate into a
 * GameRank, adds WP and shows the rank image, while subclasses fill in the background, voice and
 * actress hooks.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ミニゲームコントローラーの基底クラス
/// 開始演出 → メイン（譜面どおりにボタンを出し、判定を集計）→ リザルト（ランク判定・WP加算・ランク表示）
/// 譜面・ボタンの時間・UV・プレハブなどはシーンファイルで設定する
/// </summary>
[System.Serializable]
public class BaseMiniGameController
{
	//===========================================================
	//	内部クラス
	//===========================================================
	/// <summary>
	/// ボイス演出の状態
	/// </summary>
	public struct VoiceState
	{
		/// <summary>
		/// Cleared by InitializeMiniGame; SetMiniGameVoiceNo chooses the number.
		/// </summary>
		public bool		isBool;		// 再生したか
		public int		No;			// ボイス番号
	}

	/// <summary>
	/// ゲーム時間で起こす演出の状態
	/// </summary>
	public struct TimeState
	{
		public bool		isBool;		// 実行したか
		/// <summary>
		/// Copied from the score's end times by InitializeMiniGame, which also clears isBool.
		/// </summary>
		public float	time;		// 実行するゲーム時間（秒）
	}

	/// <summary>
	/// 譜面のボタン１つ分
	/// </summary>
	[System.Serializable]
	public class ButtonScore
	{
		public float				time;	// 出現するゲーム時間（秒）
		public MiniGameButtonType	type;	// ボタンの種類
		public int					num;	// ボタンの数字（タップ回数・フリック方向・スライド長）
		public bool					rndm;	// 出現位置をランダムにするか
		public Vector3				pos;	// 出現位置（rndmがfalseの時）
	}

	/// <summary>
	/// ミニゲーム１つ分の譜面と終了演出の時間
	/// </summary>
	[System.Serializable]
	public class GameScore
	{
		public ButtonScore[]	m_Buttons;			// ボタン
		public float			m_EndMotionTime;	// 終了モーションを始めるゲーム時間
		public float			m_EndVoiceTime;		// ランクのボイスを再生するゲーム時間
		public float			m_GameEndTime;		// ゲームが終わるゲーム時間
	}

	//===========================================================
	//	定数
	//===========================================================
	private const int ButtonStateNum	= (int)MiniGameBallSprite.ButtonState.Delete;	// 時間を持つボタンの状態の数（Bad1〜Bad2）
	/// <summary>
	/// Texpostype 0 to 3 picks the element within each button's block of four.
	/// </summary>
	private const int ButtonUVNum		= 4;	// ボタン１種類のUVの数（Normal, Bad, Good, Perfect）

	//===========================================================
	//	シーンで設定する値
	//===========================================================
	public BaseScene				parentScene;			// 管理しているシーン
	public MiniGameType				m_MiniGameType;			// ミニゲームの種類
	public int						m_MiniGameNo;			// ミニゲーム番号（1〜）
	public _delegateGetResourceObj	m_DelegateMenuResource;	// メニュー用リソースを返すデリゲート
	public string					m_MenuTextureName;		// メニュー用リソース内のメニュー画像名

	// スプライト
	public TouchSprite		m_RootSpriteMenu;		// メニュー（戻るボタンなど）
	public TouchSprite		m_RootSpriteComboMenu;	// ボタンと判定のポップアップ
	public TouchSprite		m_RootSpriteFilter;		// リザルトで画面を暗くするフィルター
	public TouchSprite		m_RootSpriteResult;		// リザルト（リトライなどのボタン・ランク画像）
	public TouchSprite		m_RootSpriteBG;			// 背景
	public SpriteManager01	m_SpriteManBG;			// 背景のスプライトマネージャー
	public ButtonSprite		m_BackButton;			// 戻るボタン（メイン中だけ有効）

	// プレハブ
	public GameObject		m_ButtonPrefab;			// ボタン（MiniGameBallSprite）
	public GameObject		m_PopupPrefab;			// 判定のポップアップ（PopupGameValueSprite）
	public GameObject[]		m_RankImgPrefabs;		// ランク画像（RankImgSprite）[GameRank]

	// 譜面とボタン
	public GameScore[]		m_TrainingScores;		// トレーニングの譜面 [番号-1]
	public GameScore[]		m_PVScores;				// PVの譜面 [番号-1]
	public Rect				m_RandomArea;			// ランダムな出現位置の範囲
	public float[]			m_ButtonStateTimes;		// ボタンの各状態の時間 [ボタン番号 * 5 + 状態(Bad1〜Bad2)]
	public Rect[]			m_ButtonUV;				// ボタンのUV [ボタン番号 * 4 + (Normal, Bad, Good, Perfect)]
	public Rect[]			m_PerfectUV;			// PerfectのUV [タップ1〜3, スライド1〜3, フリック]
	public Rect[]			m_RingUV;				// リングのUV [タップ1〜3, スライド1〜3, フリック]
	public int[]			m_AgreeDistance;		// スライドに必要な距離 [数字-1]

	// 結果
	public MinigameWPData	m_WPData;							// ランク別の獲得WP
	/// <summary>
	/// Thresholds must ascend, because CheckGameRank counts them from the start and stops at the
	/// first one not met, giving a rank of 0 to 3.
	/// </summary>
	public float[]			m_RankRate = { 0.5f, 0.7f, 0.9f };	// ランクB, A, Sに必要な得点率

	// ダンス（MiniGameDanceSpeedData）
	public float[]							m_DanceSpeedWait;			// 待機モーションの速度 [トレーニング番号-1]
	public float[]							m_DanceSpeedRhythm;			// リズムモーションの速度 [トレーニング番号-1]
	public float							m_DanceSpeedFinish = 1.0f;	// 終了モーションの速度
	public float							m_DanceSpeedFinishlp = 1.0f;// 終了ループモーションの速度
	public MiniGameDanceSpeedDataItem[]		m_DanceSpeedPV;				// PVのモーション速度 [PV番号-1]
	public float							m_Dance2ndLength;			// ダンスモーションのブレンド時間
	public float							m_DanceFinLength;			// 終了モーションのクロスフェード時間

	//===========================================================
	//	状態
	//===========================================================
	protected float			m_GameTimer;			// ゲーム時間
	protected float			m_GameEndTime;			// ゲームが終わるゲーム時間
	protected VoiceState	m_StartVoice;			// 開始ボイス
	protected TimeState		m_EndMotionTime;		// 終了モーション
	protected TimeState		m_EndVoiceTime;			// ランクのボイス
	protected bool			m_FinishFaceChanged;	// 終了モーション後の表情を変えたか

	/// <summary>
	/// Rebuilt by InitializeMiniGame; its count sets the maximum score.
	/// </summary>
	private List<MiniGameButtonData>	m_ButtonList = new List<MiniGameButtonData>();	// 譜面（時間順）
	private int				m_Score;				// 得点（Bad 0, Good 1, Perfect 2 の合計）
	private int				m_Combo;				// 譜面順に続けてGood以上を出した数
	/// <summary>
	/// Taken from the last judged button's timeIDNext, which is its own id plus one.
	/// </summary>
	private int				m_NextTimeID;			// コンボが続く次のボタンのID
	/// <summary>
	/// Guards UpdateResult so that rank, WP and display happen once per play.
	/// </summary>
	private bool			m_IsResult;				// リザルトを出したか
	private GameRank		m_Rank;					// 結果のランク
	private RankImgSprite	m_RankImg;				// 表示中のランク画像

	// メニュー画像を使うスプライト
	private TouchSprite[] MenuRoots
	{
		// Builds a new array on each call; InitializeMiniGameMenu and DestroyController treat
		// these four roots alike.
		get { return new TouchSprite[] { m_RootSpriteMenu, m_RootSpriteComboMenu, m_RootSpriteFilter, m_RootSpriteResult }; }
	}

	//===========================================================
	//	初期化・破棄
	//===========================================================
	/// <summary>
	/// 初期化（リソースと女優が揃ってから一度呼ぶ）
	/// </summary>
	public virtual bool Initialize()
	{
		InitializeBackground();
		InitializeMiniGameMenu();
		InitializeMiniGameVoice();
		return (true);
	}

	/// <summary>
	/// 破棄（シーンの破棄時）：ランク画像を消し、テクスチャを外す
	/// </summary>
	public virtual void DestroyController()
	{
		DeleteResultEffect();
		foreach (TouchSprite root in MenuRoots)
		{
			// Detaches the menu texture that InitializeMiniGameMenu put on each root's material.
			root.parentManager.material.mainTexture = null;
		}
	}

	/// <summary>
	/// 背景の初期化
	/// </summary>
	protected virtual void InitializeBackground()
	{
	}

	/// <summary>
	/// メニューの初期化：メニュー画像を設定してスプライトを開始し、リザルトを隠す
	/// </summary>
	protected virtual void InitializeMiniGameMenu()
	{
		// One menu texture is fetched by name through the delegate and put on all four roots'
		// materials.
		Texture tex = m_DelegateMenuResource().GetTexture(ref m_MenuTextureName);
		foreach (TouchSprite root in MenuRoots)
		{
			root.parentManager.material.SetTexture("_MainTex", tex);
			root.SetStart();
		}
		// Filter and result stay hidden until UpdateResult.
		SetResultDraw(false);
	}

	/// <summary>
	/// ボイスの初期化
	/// </summary>
	protected virtual void InitializeMiniGameVoice()
	{
	}

	/// <summary>
	/// ミニゲーム開始時のボイス番号を決める
	/// </summary>
	protected virtual void SetMiniGameVoiceNo()
	{
	}

	/// <summary>
	/// ミニゲームの初期化（開始前・リトライ時）：譜面を組み、得点と演出の状態を戻す
	/// </summary>
	public void InitializeMiniGame()
	{
		// m_MiniGameNo counts from 1, so number 1 uses element 0 of the PV or training scores.
		GameScore score = (m_MiniGameType == MiniGameType.PV ? m_PVScores : m_TrainingScores)[m_MiniGameNo - 1];

		// 譜面を時間順に並べてIDを振る
		m_ButtonList.Clear();
		foreach (ButtonScore b in score.m_Buttons)
		{
			// Random-position buttons get no position here; CreateButton picks one when it spawns
			// them.
			m_ButtonList.Add(b.rndm ? new MiniGameButtonData(b.time, 0, b.type, b.num) : new MiniGameButtonData(b.time, 0, b.type, b.num, b.pos));
		}
		// Sorted by MiniGameButtonData's own comparison before ids are assigned, so the ids follow
		// the sorted order.
		m_ButtonList.Sort();
		for (int i = 0; i < m_ButtonList.Count; i++)
		{
			m_ButtonList[i].timeID		= i;
			// Each button's next id is its own plus one, so the last one's next id equals the
			// count. The combo in CheckMiniGamePoint relies on this chain.
			m_ButtonList[i].timeIDNext	= i + 1;
		}

		m_GameTimer				= 0.0f;
		m_GameEndTime			= score.m_GameEndTime;
		m_EndMotionTime.isBool	= false;
		m_EndMotionTime.time	= score.m_EndMotionTime;
		m_EndVoiceTime.isBool	= false;
		m_EndVoiceTime.time		= score.m_EndVoiceTime;
		m_StartVoice.isBool		= false;
		m_FinishFaceChanged		= false;
		m_Score					= 0;
		m_Combo					= 0;
		m_NextTimeID			= 0;
		m_IsResult				= false;
		SetMiniGameVoiceNo();

		DeleteResultEffect();
		SetResultDraw(false);
		m_BackButton.ButtonCTRL(false);

		// 女優を待機させる
		_actorMotionSpeed();
		// The speed is set before the wait motion starts.
		_actorMotionWait();
	}

	/// <summary>
	/// リトライ：リザルトを隠す（続けてInitializeMiniGameが呼ばれる）
	/// </summary>
	public void RetryMiniGame()
	{
		DeleteResultEffect();
		SetResultDraw(false);
	}

	//===========================================================
	//	更新
	//===========================================================
	/// <summary>
	/// 開始演出の更新：終わったらゲーム時間を0から始めてtrue
	/// </summary>
	public bool UpdateMiniGameStart()
	{
		if (IsMiniGameStartEnd() == false)
		{
			return (false);
		}
		// Main-phase time starts from 0 when the opening ends.
		m_GameTimer = 0.0f;
		return (true);
	}

	/// <summary>
	/// メインの更新：ゲーム時間を進め、出現時間になったボタンを出す。ゲームが終わったらtrue
	/// </summary>
	public bool UpdateMiniGameMain()
	{
		// Uses GameData.deltaTime, not Unity's Time.deltaTime.
		m_GameTimer += GameData.deltaTime;
		foreach (MiniGameButtonData data in m_ButtonList)
		{
			// Every unused entry whose time has come spawns, so several entries due in one frame
			// all appear; the used flag prevents a second spawn.
			if (data.used == false && data.time <= m_GameTimer)
			{
				CreateButton(data);
			}
		}
		// The default end test is game time reaching the score's end time.
		return (IsMiniGameMainEnd());
	}

	/// <summary>
	/// リザルトの更新：最初のフレームでランクを決め、WPを加算して結果を表示する
	/// </summary>
	public void UpdateResult()
	{
		// Only the first call per play does anything; InitializeMiniGame clears the flag.
		if (m_IsResult)
		{
			return;
		}
		m_IsResult	= true;
		// The rank is fixed first, because AddGameWP and CreateResultEffect both index by it.
		m_Rank		= CheckGameRank();
		AddGameWP();
		SetResultDraw(true);
		CreateResultEffect();
	}

	/// <summary>
	/// 開始演出が終わったか
	/// </summary>
	protected virtual bool IsMiniGameStartEnd()
	{
		return (true);
	}

	/// <summary>
	/// メインが終わったか
	/// </summary>
	protected virtual bool IsMiniGameMainEnd()
	{
		return (m_GameEndTime <= m_GameTimer);
	}

	//===========================================================
	//	ボタン
	//===========================================================
	/// <summary>
	/// 譜面のボタンを出す
	/// </summary>
	private void CreateButton(MiniGameButtonData data)
	{
		// Marked first so UpdateMiniGameMain never spawns it again.
		data.used = true;
		if (data.rndm)
		{
			// The position is drawn inside m_RandomArea at spawn time and kept on the data.
			data.pos = new Vector3(Random.Range(m_RandomArea.xMin, m_RandomArea.xMax), Random.Range(m_RandomArea.yMin, m_RandomArea.yMax), 0.0f);
		}
		GameObject obj = Object.Instantiate(m_ButtonPrefab) as GameObject;
		obj.transform.parent		= m_RootSpriteComboMenu.transform;
		obj.transform.localPosition	= data.pos;

		MiniGameBallSprite ball = obj.GetComponent<MiniGameBallSprite>();
		SpriteManager01 man = m_RootSpriteComboMenu.parentManager;
		ball.parentManager	= man;
		ball.parentScene	= parentScene;
		ball.SetSpriteManager(man, man);
		// These delegates let the ball query timings, UVs and slide distances and report its
		// judgement through CheckMiniGamePoint.
		ball.m_GetMiniGameButtonTimer			= GetMiniGameButtonTimer;
		ball.m_GetMiniGameButtonTimes			= GetMiniGameButtonTimes;
		ball.m_CheckMiniGamePoint				= CheckMiniGamePoint;
		ball.m_GetMiniGameBallTexturePos		= GetMiniGameBallTexturePos;
		ball.m_GetMiniGameBallTexturePosPerfect	= GetMiniGamePerfectTexturePos;
		ball.m_GetMiniGameBallTextruePosRing	= GetMiniGameRingTexturePos;
		ball.m_GetAgreeDistance					= GetAgreeDistance;
		// The sorted id and next id travel with the ball so its judgement can continue the combo
		// chain.
		ball.SetInformation(data.type, data.num, data.timeID, data.timeIDNext);
		ball.SetStart();
	}

	/// <summary>
	/// ボタンのある状態の長さ（type：ボタン番号 タップ0〜2, フリック3〜6, スライド7〜9）
	/// </summary>
	public float GetMiniGameButtonTimes(int type, int state)
	{
		// Flat index: for row 3 and state 2 it reads element 3 × ButtonStateNum + 2.
		return (m_ButtonStateTimes[type * ButtonStateNum + state]);
	}

	/// <summary>
	/// ボタンが出てからある状態が終わるまでの時間
	/// </summary>
	public float GetMiniGameButtonTimer(int type, int state)
	{
		float time = 0.0f;
		// Sums states 0 through state inclusive. With times 0.5, 0.3 and 0.2, state 1 ends 0.8 s
		// after the button appears.
		for (int i = 0; i <= state; i++)
		{
			time += GetMiniGameButtonTimes(type, i);
		}
		return (time);
	}

	/// <summary>
	/// ボタンのUV（種類・数字-1・表示(Normal, Bad, Good, Perfect)・要素）
	/// </summary>
	private int GetMiniGameBallTexturePos(int type, int num, int texpostype, int no)
	{
		switch ((MiniGameButtonType)type)
		{
		// Rows run tap from 0, flick from 3 and slide from 7, and num arrives already minus one. A
		// slide with num 1 uses row 8, which is elements 32 to 35.
		case MiniGameButtonType.Flick:	num += 3;	break;
		case MiniGameButtonType.Slide:	num += 7;	break;
		}
		return (RectValue(m_ButtonUV[num * ButtonUVNum + texpostype], no));
	}

	/// <summary>
	/// PerfectのUV
	/// </summary>
	private int GetMiniGamePerfectTexturePos(int typeno, int no)
	{
		return (RectValue(m_PerfectUV[typeno], no));
	}

	/// <summary>
	/// リングのUV
	/// </summary>
	private int GetMiniGameRingTexturePos(int typeno, int no)
	{
		return (RectValue(m_RingUV[typeno], no));
	}

	/// <summary>
	/// スライドに必要な距離
	/// </summary>
	private int GetAgreeDistance(int no)
	{
		return (m_AgreeDistance[no]);
	}

	/// <summary>
	/// UVの矩形から要素（PixelX, PixelY, PixelWidth, PixelHeight）を取り出す
	/// </summary>
	private static int RectValue(Rect rect, int no)
	{
		switch ((TouchSprite.TexturePosType)no)
		{
		case TouchSprite.TexturePosType.PixelX:		return ((int)rect.x);
		case TouchSprite.TexturePosType.PixelY:		return ((int)rect.y);
		case TouchSprite.TexturePosType.PixelWidth:	return ((int)rect.width);
		}
		// Any element other than X, Y and width returns the height.
		return ((int)rect.height);
	}

	//===========================================================
	//	判定と得点
	//===========================================================
	/// <summary>
	/// ボタンの判定を集計し、isPopならその位置に判定をポップアップする
	/// コンボは譜面順に続けてGood以上を出すと続く
	/// </summary>
	public void CheckMiniGamePoint(int timeID, int timeIDNext, MiniGameTouchValue val, Vector3 pos, bool isPop)
	{
		// The judgement is added as its integer value: Bad 0, Good 1, Perfect 2.
		m_Score += (int)val;
		if (val == MiniGameTouchValue.Bad)
		{
			m_Combo = 0;
		}
		else
		{
			// The combo grows only when this button is the one after the last judged button;
			// otherwise it restarts at 1. Judging ids 0 and 1 gives 1 and 2, and then id 3 gives
			// 1. A Bad sets it to zero.
			m_Combo = (timeID == m_NextTimeID) ? m_Combo + 1 : 1;
		}
		// The expected next id follows the judged button even after a Bad.
		m_NextTimeID = timeIDNext;

		if (isPop == false)
		{
			return;
		}
		pos.z -= 0.1f;
		GameObject popup = CreatePopupGameValue(pos);
		PopupGameValueSprite spr = popup.GetComponent<PopupGameValueSprite>();
		spr.parentManager = m_RootSpriteComboMenu.parentManager;
		// The combo display shows only from the second consecutive hit.
		spr.SetInformation((PopupGameValueSprite.PopupValueUV)val, m_Combo >= 2);
		spr.parentScene = parentScene;
		spr.SetStart();
	}

	/// <summary>
	/// 判定のポップアップを作る
	/// </summary>
	public GameObject CreatePopupGameValue(Vector3 pos)
	{
		GameObject obj = Object.Instantiate(m_PopupPrefab, pos, Quaternion.identity) as GameObject;
		obj.transform.parent = m_RootSpriteComboMenu.transform;
		// The popup gets a reference back to this controller.
		obj.GetComponent<PopupGameValueSprite>().m_Controller = this;
		return (obj);
	}

	/// <summary>
	/// 得点率からランクを決める（m_RankRateを満たした数がランク）
	/// </summary>
	protected GameRank CheckGameRank()
	{
		// The maximum is every button judged Perfect.
		int max = m_ButtonList.Count * (int)MiniGameTouchValue.Perfect;
		// An empty list gives a rate of 0.
		float rate = (max > 0) ? (float)m_Score / max : 0.0f;
		int rank = 0;
		// With the default rates, 20 buttons (max 40) and a score of 30 give a rate of 0.75. It
		// passes 0.5 and 0.7 and fails 0.9, so the rank is 2.
		while (rank < m_RankRate.Length && m_RankRate[rank] <= rate)
		{
			rank++;
		}
		return ((GameRank)rank);
	}

	/// <summary>
	/// ランク別のWPを加算する（セーブはシーンを出る時）
	/// </summary>
	private void AddGameWP()
	{
		MiniGameWPDataItem[] list = (m_MiniGameType == MiniGameType.PV) ? m_WPData.m_PVWP : m_WPData.m_TrainingWP;
		foreach (MiniGameWPDataItem item in list)
		{
			// Each item whose id matches the mini game number adds its WP for the rank; no match
			// adds nothing.
			if (item.m_ID == m_MiniGameNo)
			{
				// WP is added through GameData, and nothing is saved here.
				GameData.Instance.CalcWP(item.m_RankWP[(int)m_Rank]);
			}
		}
	}

	//===========================================================
	//	リザルト表示
	//===========================================================
	/// <summary>
	/// フィルターとリザルトの表示切り替え
	/// </summary>
	private void SetResultDraw(bool isDraw)
	{
		m_RootSpriteFilter.SetIsDrawSprite(isDraw);
		m_RootSpriteResult.SetIsDrawSprite(isDraw);
	}

	/// <summary>
	/// ランク画像を出して降臨アニメーションを始める
	/// </summary>
	public void CreateResultEffect()
	{
		// Removes any earlier image so only one rank image exists.
		DeleteResultEffect();
		// The prefab array is indexed by rank.
		GameObject obj = Object.Instantiate(m_RankImgPrefabs[(int)m_Rank]) as GameObject;
		obj.transform.parent = m_RootSpriteResult.transform;
		m_RankImg = obj.GetComponent<RankImgSprite>();
		m_RankImg.parentManager	= m_RootSpriteResult.parentManager;
		m_RankImg.parentScene	= parentScene;
		m_RankImg.SetStart();
		m_RankImg.StartScaleAnim();
	}

	/// <summary>
	/// ランク画像を消す
	/// </summary>
	public void DeleteResultEffect()
	{
		if (m_RankImg == null)
		{
			return;
		}
		// Removed from its sprite manager before the object is destroyed.
		m_RankImg.RemoveSprite(m_RankImg);
		Object.Destroy(m_RankImg.gameObject);
		m_RankImg = null;
	}

	//===========================================================
	//	女優
	//===========================================================
	/// <summary>
	/// ダンスモーション開始
	/// </summary>
	public void ActorMotionDance()
	{
		// These wrappers forward to virtual hooks that do nothing here; subclasses supply the
		// actress behaviour.
		_actorMotionDance();
	}

	/// <summary>
	/// 終了モーション開始
	/// </summary>
	protected void ActorMotionFinish()
	{
		_actorMotionFinish();
	}

	/// <summary>
	/// 終了モーション後の表情変化
	/// </summary>
	protected void ActorFinishChangeFace()
	{
		_actorFinishChangeFace();
	}

	/// <summary>
	/// ランクによる表情変化
	/// </summary>
	protected void ActorFaceChangeFromGameRank(GameRank rank)
	{
		_actorFaceChangeFromGameRank(rank);
	}

	/// <summary>モーション速度の設定</summary>
	protected virtual void _actorMotionSpeed()
	{
	}

	/// <summary>待機モーション</summary>
	protected virtual void _actorMotionWait()
	{
	}

	/// <summary>ダンスモーション</summary>
	protected virtual void _actorMotionDance()
	{
	}

	/// <summary>終了モーション</summary>
	protected virtual void _actorMotionFinish()
	{
	}

	/// <summary>終了モーション後の表情</summary>
	protected virtual void _actorFinishChangeFace()
	{
	}

	/// <summary>ランクによる表情</summary>
	protected virtual void _actorFaceChangeFromGameRank(GameRank rank)
	{
	}
}
