/*
 * Runs the communication screen. It loads the menu bundles and the heroine, then in Main mode
 * turns touches, button presses, scene entry and calendar dates into talk events queued in
 * m_EventQue. Each frame SelfUpdate advances a small state machine held in m_Mode. UpdateEvent
 * waits for the current talk (m_TalkEvent) to finish, then starts the first queued event whose Ev
 * component reports IsReady. StartEvent shows the line through m_Cockpit, drives the actor's
 * motion and face, changes favorability and WP, and stamps once-per-period talks in PlayData.
 * Scene changes go through a fade, after which CallCompleteFadeOut saves, releases resources and
 * switches scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// コミュニケーション画面
/// ヒロインを表示し、タッチや日時に応じた会話イベントをキューで順に再生する。
/// 子にコックピット（CommunicateCockpit）を持つ。
/// </summary>
public class CommunicateScene : BaseScene
{
	/// <summary>
	/// 会話イベントの種類（値の小さい順に優先して再生する）
	/// </summary>
	public enum GameEventType {
		FavorableZeroTalk = 0,		// 親密度ゼロの会話
		DateTalk,					// 記念日の会話
		CountdownTalk,				// カウントダウンキャンペーンの会話
		TimeTalk,					// 時間帯の会話
		TouchClockTalk,				// 時計を触った時の時報
		TouchTalkCombo,				// タッチのコンボ会話
		CheerTalk,					// 応援の会話
		TouchCostumeTalk,			// 衣装別のタッチ会話
		TouchTalk,					// タッチ会話
		FavorableZeroTouchTalk,		// 親密度ゼロのタッチ会話
		FarewellTalk,				// 別れの会話
	}

	/// <summary>メニューリソース（アセットバンドル）の種類</summary>
	public enum ResourceType {
		COMBG = 0,		// 背景（COMBG + 背景番号）
		COMMN,			// メニュー
	}

	public enum SceneMode {
		Initalize = 0,
		ShiftingMain,
		Main,
		Farewell,
		ShiftingNextScene,
		CommunicateExitDialog,
		ApplicationExitDialog,
	}

	/// <summary>抽選イベント（応援・衣装別）の当選確率をタッチ毎に上げる幅</summary>
	private const float EvChanceStep = 0.05f;

	/// <summary>
	/// Starts in Initalize. SelfUpdate, the fade callbacks, dialog results and buttons move it
	/// between states, and touches and buttons only act in Main.
	/// </summary>
	public SceneMode m_Mode = SceneMode.Initalize;

	public CommunicateCockpit m_Cockpit;
	public GameObject m_MainCamera;
	/// <summary>
	/// Indexed by PlayCharacter cast to int to give the heroine's Y position. The array holds two
	/// entries.
	/// </summary>
	public float[] m_ActorYofs = new float[2];

	protected CommunicateEventListener m_EventListener;
	protected GameObject m_Actor;

	/// <summary>
	/// One slot per ResourceType, indexed by the enum's int value, so the array grows with the
	/// enum.
	/// </summary>
	private GameObject[] m_ResourceGameObjs = new GameObject[Enum.GetValues(typeof(ResourceType)).Length];

	private SwipeMan m_SwipeMan;
	private ComboMan m_ComboMan;
	private LineMan m_LineMan;
	private BGMChange m_BGMChange;
	private BGM_Type m_BGMType;

	private EvTouchTalk m_EvTouchTalk;
	private EvTouchTalkCombo m_EvTouchTalkCombo;
	private EvTouchCostumeTalk m_EvTouchCostumeTalk;
	private EvTimeTalk m_EvTimeTalk;
	private EvDateTalk m_EvDateTalk;
	private EvCheerTalk m_EvCheerTalk;
	private EvCountdownTalk m_EvCountdownTalk;
	private EvFarewellTalk m_EvFarewellTalk;
	private EvFavorableZeroTalk m_EvFavorableZeroTalk;
	private EvFavorableZeroTouchTalk m_EvFavorableZeroTouchTalk;
	private EvTouchClockTalk m_EvTouchClockTalk;
	private EvCountdownNet m_EvCountdownNet;

	/// <summary>
	/// Pending talks. An entry is taken out only once its resources are ready, so entries can wait
	/// here across frames.
	/// </summary>
	private List<GameEventQue> m_EventQue = new List<GameEventQue>();
	/// <summary>
	/// The talk now playing, or null. While it is set, touches cut the talk short instead of
	/// queuing new ones, and UpdateEvent starts nothing else.
	/// </summary>
	private GameEventQue m_TalkEvent;
	/// <summary>
	/// One-shot flags, so the date and countdown checks in UpdateEventCheck run once per scene
	/// instance, as soon as their data is available.
	/// </summary>
	private bool m_DateTalkCheck;
	private bool m_CountdownCheck;

	/// <summary>
	/// 初期化：リスナー登録、会話イベント・BGM・メニューリソース・ヒロインの読み込み開始
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();

		// Touch stays off until the fade-in that follows loading completes in CallCompleteFadeIn.
		IsActiveTouch = false;

		mGameData = GameData.Instance;

		m_EventListener = gameObject.AddComponent<CommunicateEventListener>();
		m_EventListener.SetScene(this);

		EventManager _event = EventManager.Instance;
		_event.AddListener(m_EventListener, EventFadeInEnd.eventType);
		_event.AddListener(m_EventListener, EventFadeOutEnd.eventType);
		_event.AddListener(m_EventListener, EventCommonButton.eventType);
		_event.AddListener(m_EventListener, EventMultiTouchCtrl.eventType);

		// 通信時間・WPの集計開始（コーディネートから戻った時は継続）
		CoreData.Instance.CommunicateSceneStart();

		m_SwipeMan = gameObject.AddComponent<SwipeMan>();
		m_ComboMan = gameObject.AddComponent<ComboMan>();
		m_LineMan = gameObject.AddComponent<LineMan>();

		// 会話イベント（リソース名はキャラの頭文字で決まる）
		EvTouchTalk.EventChType = mGameData.PlayCharacter;
		m_EvTouchTalk = gameObject.AddComponent<EvTouchTalk>();
		m_EvTouchTalkCombo = gameObject.AddComponent<EvTouchTalkCombo>();
		m_EvTouchCostumeTalk = gameObject.AddComponent<EvTouchCostumeTalk>();
		m_EvTimeTalk = gameObject.AddComponent<EvTimeTalk>();
		m_EvDateTalk = gameObject.AddComponent<EvDateTalk>();
		m_EvDateTalk.InitEventMonth = GameData.DateTimeNow.Month;
		m_EvCheerTalk = gameObject.AddComponent<EvCheerTalk>();
		m_EvCountdownTalk = gameObject.AddComponent<EvCountdownTalk>();
		m_EvFarewellTalk = gameObject.AddComponent<EvFarewellTalk>();
		m_EvFavorableZeroTalk = gameObject.AddComponent<EvFavorableZeroTalk>();
		m_EvFavorableZeroTouchTalk = gameObject.AddComponent<EvFavorableZeroTouchTalk>();
		m_EvTouchClockTalk = gameObject.AddComponent<EvTouchClockTalk>();
		m_EvCountdownNet = gameObject.AddComponent<EvCountdownNet>();

		// BGM（好感度レベルの曲）
		m_BGMType = LevelBGM();
		SetBGMResource(LevelBGMRes());
		SetBGM(m_BGMType, false);

		// メニューリソース
		PlayData pd = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();
		foreach (ResourceType _type in Enum.GetValues(typeof(ResourceType))) {
			string _str = _type.ToString();
			// The bundle name is the enum name; for COMBG it is followed by the background number
			// as two digits, then by the suffix from ResourceMan.VersionName. For BGPicture 3 the
			// COMBG name therefore starts with COMBG03.
			if (_type == ResourceType.COMBG)	_str += pd.BGPicture.ToString("D2");
			_str += ResourceMan.VersionName(m_BuildType);
			m_ResourceGameObjs[(int)_type] = ResourceMan.Instance.ReadAssetBundle(ref _str);
		}

		// ヒロイン作成
		int[] accessories = WA2Actress.AccessoriesArray();
		byte[] motion = WA2Actress.MotionLists[(int)mGameData.PlayCharacter][0];
		m_Actor = WA2Actress.Initalize(
										mGameData.PlayCharacter,
										WA2Data.MotionPackType.Communication,
										1,
										WA2Actress.HairNumFromHeadAccessory(pd.HeadAccessory),
										pd.Costume,
										ref accessories,
										ref motion,
										null);
		Vector3 pos = m_Actor.transform.position;
		// Y comes from m_ActorYofs for the character, while X and Z keep the actor's spawn
		// position.
		pos.y = m_ActorYofs[(int)mGameData.PlayCharacter];
		m_Actor.transform.position = pos;

		Fade.Instance.FadeIn(0.0f);
	}

	/// <summary>メニューリソースの取得</summary>
	public ResourceObj MenuResource(ResourceType _type)
	{
		GameObject _obj = m_ResourceGameObjs[(int)_type];
		return ResourceMan.Resource(ref _obj);
	}

	/// <summary>メインアクター（ヒロイン）</summary>
	public WA2Actress MainActor()
	{
		if (m_Actor != null)	return m_Actor.GetComponent<WA2Actress>();
		else					return null;
	}

	/// <summary>コンボ会話テーブル（ComboManが参照）</summary>
	public EvTouchTalkCombo GetEvTouchTalkCombo()
	{
		return m_EvTouchTalkCombo;
	}

	/// <summary>BGMの切り替え完了（BGMChangeから呼ばれる）</summary>
	public void BGMResetCompleted()
	{
		m_BGMChange = null;
	}

	/// <summary>メニューリソースとヒロインの読み込み待ち</summary>
	protected bool ResourceLoad()
	{
		foreach (GameObject _obj in m_ResourceGameObjs) {
			if (ResourceMan.Resource(_obj).Result != ResourceObj.ResultType.OK)	return false;
		}
		// The actor is checked only after every bundle reports OK.
		return MainActor().IsReady;
	}

	/// <summary>ローカルリソースの破棄</summary>
	private void ResourceFree()
	{
		m_Cockpit.ResourceFree();
		for (int _cnt = 0; _cnt < m_ResourceGameObjs.Length; _cnt++) {
			GameObject _obj = m_ResourceGameObjs[_cnt];
			if (_obj == null)	continue;
			// The slot is cleared before the bundle is destroyed, so a second call skips it.
			m_ResourceGameObjs[_cnt] = null;
			ResourceMan.Instance.DestroyAssetBundle(ref _obj);
		}
		Destroy(m_Actor);
		m_Actor = null;
	}

	public override void SelfUpdate()
	{
		base.SelfUpdate();

		switch (m_Mode) {
		case SceneMode.Initalize:
			// Stays in Initalize and polls each frame until all bundles and the actor are ready.
			if (ResourceLoad()) {
				m_Cockpit.Initialize();
				WA2Actress _actor = MainActor();
				_actor.FavorableFacialSet(true);
				_actor.FavorableMotionSet(true);
				_actor.TargetCamera = m_MainCamera;
				PlayBGM();
				Fade.Instance.FadeIn(Fade.DefaultTime());
				m_Mode = SceneMode.ShiftingMain;
			}
			break;
		case SceneMode.Main:
			// An exit request takes priority, and the frame ends without updating events or BGM.
			if (IsApplicationExit()) {
				OpenDialog(MSGApplicationExit, SceneMode.ApplicationExitDialog);
				break;
			}
			UpdateEventCheck();
			UpdateEvent();
			UpdateBGM();
			break;
		case SceneMode.Farewell:
			// 別れの会話が終わったらキャラ選択へ
			UpdateEvent();
			// Waits until both the current talk and the queue are empty. If no farewell talk was
			// queued, this happens on the first frame with no talk playing.
			if (m_TalkEvent == null && m_EventQue.Count == 0) {
				SceneChangePreparation(Fade.DefaultTime(), SceneType.CharaSelect);
				m_Mode = SceneMode.ShiftingNextScene;
			}
			break;
		}
	}

	public override void CallCompleteFadeIn()
	{
		// Fade-in completions outside ShiftingMain are ignored, so only the fade started after
		// loading finishes switches to Main.
		if (m_Mode != SceneMode.ShiftingMain)	return;
		m_Mode = SceneMode.Main;
		IsActiveTouch = true;
		m_Cockpit.GUIEnable = true;

		// 入室時の会話
		PlayData pd = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();
		DateTime now = GameData.DateTimeNow;
		if (mGameData.Favorable == 0) {
			AddEvent(GameEventType.FavorableZeroTalk, null);
		}
		else {
			DateTime _dt = DateTime.FromBinary(pd.TimeTalkDT);
			// TimeTalk plays once per clock hour. If the last time talk was at 10:15 today,
			// entering at 10:50 adds nothing, while entering at 11:05 adds it.
			if (_dt.Date != now.Date || _dt.Hour != now.Hour)	AddEvent(GameEventType.TimeTalk, null);
		}
	}

	public override void CallCompleteFadeOut()
	{
		if (m_Mode != SceneMode.ShiftingNextScene)	return;

		mGameData.GameSave();
		// コーディネートへ行く時は通信を継続
		if (NextScene() != SceneType.Coordinate)	CoreData.Instance.CommunicateSceneEnd();
		// The BGM resource is released on every exit except application exit.
		if (NextScene() != SceneType.ExitAndroid)	ReleaseBGMResource();
		// Runs after the save and the BGM release, and before SceneChange hands over to the next
		// scene.
		ResourceFree();
		GameData.SceneChange(NextScene(), this);
	}

	public override void CallDialogDelegate(DialogEndType _type)
	{
		if (m_Mode == SceneMode.CommunicateExitDialog) {
			if (_type == DialogEndType.Yes) {
				// 別れの会話をしてから戻る
				m_EventQue.Clear();
				if (m_EvFarewellTalk.IsReady)	AddEvent(GameEventType.FarewellTalk, null);
				m_Mode = SceneMode.Farewell;
			}
			else if (_type == DialogEndType.No) {
				BackToMain();
			}
		}
		else if (m_Mode == SceneMode.ApplicationExitDialog) {
			if (_type == DialogEndType.Yes) {
				// This overload takes no fade time, so the fade-out is started explicitly on the
				// next line.
				SceneChangePreparation(SceneType.ExitAndroid);
				Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
				m_Mode = SceneMode.ShiftingNextScene;
			}
			else if (_type == DialogEndType.No) {
				BackToMain();
			}
		}
	}

	public override bool CallButton(string buttonName)
	{
		if (m_Mode != SceneMode.Main)	return false;

		switch (buttonName) {
		case "b_win":		// メニューの表示切り替え
			m_Cockpit.MainMenuEnable = !m_Cockpit.MainMenuEnable;
			return true;
		case "b_clothes":	// 着替え
			m_Cockpit.GUIEnable = false;
			SceneChangePreparation(Fade.DefaultTime(), SceneType.Coordinate);
			m_Mode = SceneMode.ShiftingNextScene;
			return true;
		case "b_return":	// モード選択に戻る
			OpenDialog(MSGCommunicateExit, SceneMode.CommunicateExitDialog);
			return true;
		case "b_clock":		// 時計
			// Clock announcements are queued only when nothing is playing.
			if (m_TalkEvent == null)	AddEvent(GameEventType.TouchClockTalk, null);
			return true;
		}
		return false;
	}

	private void OpenDialog(string _msg, SceneMode _mode)
	{
		DlgMan.Open(DialogType.YesNo, _msg);
		IsActiveTouch = false;
		m_Cockpit.GUIEnable = false;
		m_Mode = _mode;
	}

	private void BackToMain()
	{
		m_Mode = SceneMode.Main;
		IsActiveTouch = true;
		m_Cockpit.GUIEnable = true;
	}

	#region タッチ
	/// タップ
	override protected void OnTap(Vector3 pos)
	{
		TouchAction(EvTouchTalk.EvTouchTalkActionType.Tap, pos);
	}

	/// フリック
	override protected void OnFlick(bool _isLeft, float _power, Vector3 _pos, Vector3 _end_pos)
	{
		m_LineMan.StartFlick(_pos, _end_pos);
		TouchAction(EvTouchTalk.EvTouchTalkActionType.Flick, _pos);
	}

	/// ドラッグ開始
	override protected void OnDrag(Vector3 now_pos)
	{
		m_SwipeMan.OnDrag(now_pos);
		m_LineMan.SetColorType(LineMan.LineType.Default);
		m_LineMan.StartLine(now_pos);
	}

	/// ドラッグ継続中
	override protected void ContinueDrag(Vector3 now_pos)
	{
		m_LineMan.ContinueLine(now_pos);
		if (m_SwipeMan.ContinueDrag(now_pos))	Swipe(now_pos);
	}

	/// ドラッグ終了
	override protected void OffDrag(Vector3 now_pos)
	{
		m_LineMan.EndLine(now_pos);
		if (m_SwipeMan.OffDrag(now_pos))	Swipe(now_pos);
	}

	private void Swipe(Vector3 pos)
	{
		m_LineMan.SetColorType(LineMan.LineType.Swipe);
		TouchAction(EvTouchTalk.EvTouchTalkActionType.Drag, pos);
	}

	/// <summary>
	/// タッチ動作：会話中ならスキップ、それ以外はコンボ・抽選を経て会話イベントを積む
	/// </summary>
	private void TouchAction(EvTouchTalk.EvTouchTalkActionType _type, Vector3 _pos)
	{
		if (m_Mode != SceneMode.Main)	return;
		// While a talk plays, a touch only cuts it short (clock voice stop or cockpit skip) and
		// queues nothing.
		if (m_TalkEvent != null) {
			if (m_TalkEvent.EvType == GameEventType.TouchClockTalk)	m_EvTouchClockTalk.VoiceStop();
			else													m_Cockpit.TalkSkip();
			return;
		}
		// Converts the screen position to world space and flattens z to 0 for the touch effect.
		Vector3 _wpos = targetCamera.ScreenToWorldPoint(_pos);
		_wpos.z = 0;
		m_Cockpit.CreateTouchEffect((CommunicateCockpit.EfeTouchEventType)_type, _wpos);

		// The talk is chosen in fixed priority: a completed combo, then zero-favorability touch
		// talk, then the cheer and costume lotteries, then ordinary touch talk. A lottery is drawn
		// only for an event whose data is ready, and the costume lottery only when the cheer
		// branch did not win.
		m_ComboMan.EventNotification(_type);
		int _idx;
		// Combo events carry the combo index from ComboMan, while the other touch events carry the
		// action type.
		if (m_ComboMan.IsEvent(out _idx))			AddEvent(GameEventType.TouchTalkCombo, _idx);
		else if (mGameData.Favorable == 0)			AddEvent(GameEventType.FavorableZeroTouchTalk, _type);
		else if (m_EvCheerTalk.IsReady && Lottery(GameEventType.CheerTalk))	AddEvent(GameEventType.CheerTalk, _type);
		else if (m_EvTouchCostumeTalk.IsReady && Lottery(GameEventType.TouchCostumeTalk))	AddEvent(GameEventType.TouchCostumeTalk, _type);
		else										AddEvent(GameEventType.TouchTalk, _type);
	}

	/// <summary>
	/// 抽選：外れる毎に確率を上げ（セーブデータに保存）、当たったら戻す
	/// </summary>
	private bool Lottery(GameEventType _type)
	{
		float[] chances = CoreData.Instance.GetSaveData.GetPayload.GetPlayData().EvChances;
		// The chance rises before the roll and is kept in PlayData.EvChances, so it builds up
		// across touches and saves. Starting from 0, the first draw tests 0.05 and the fourth
		// tests about 0.2.
		chances[(int)_type] += EvChanceStep;
		// A roll at or above the chance is a miss. A hit resets this event's chance to 0.
		if (UnityEngine.Random.Range(0f, 1f) >= chances[(int)_type])	return false;
		chances[(int)_type] = 0f;
		return true;
	}
	#endregion

	#region 会話イベント
	private void AddEvent(GameEventType _type, object _value)
	{
		// Each entry records the time it was queued, plus its type and a type-specific value.
		m_EventQue.Add(new GameEventQue(GameData.DateTimeNow.ToBinary(), _type, _value));
	}

	/// <summary>
	/// 読み込みが済んだら条件付きの会話（記念日・カウントダウン）を積む
	/// </summary>
	private void UpdateEventCheck()
	{
		PlayData pd = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();
		DateTime now = GameData.DateTimeNow;
		// Date talk needs its table loaded first. It is queued only if today has an entry and the
		// last date talk was on another day.
		if (!m_DateTalkCheck && m_EvDateTalk.IsReady) {
			m_DateTalkCheck = true;
			if (m_EvDateTalk.EventItem(now.Day, now.Month) != null && DateTime.FromBinary(pd.DateTalkDT).Date != now.Date) {
				AddEvent(GameEventType.DateTalk, null);
			}
		}
		// Waits while the countdown request is Busy. Any result other than OK ends the check
		// without queuing a talk.
		if (!m_CountdownCheck && m_EvCountdownNet.CommunicationStatus != EvCountdownNet.ResultType.Busy) {
			m_CountdownCheck = true;
			if (m_EvCountdownNet.CommunicationStatus == EvCountdownNet.ResultType.OK && DateTime.FromBinary(pd.CountdownTalkDT).Date != now.Date) {
				AddEvent(GameEventType.CountdownTalk, null);
			}
		}
	}

	/// <summary>
	/// 会話の終了待ちと、キューから次の会話（読み込み済みで優先度の高いもの）の開始
	/// </summary>
	private void UpdateEvent()
	{
		WA2Actress _actor = MainActor();
		if (m_TalkEvent != null) {
			// A clock talk ends when its voice stops; any other talk ends when the cockpit reports
			// TalkTerm.
			if (m_TalkEvent.EvType == GameEventType.TouchClockTalk ? m_EvTouchClockTalk.IsVoicePlay() : !m_Cockpit.TalkTerm)	return;
			m_Cockpit.VoiceStop();
			m_Cockpit.TalkWindowEnable = false;
			// Restores the favorability-driven face and motion that StartEvent turned off.
			_actor.FavorableFacialSet(true);
			_actor.FavorableMotionSet(true);
			m_TalkEvent = null;
		}

		// Sorted by GameEventQue's own comparison before the scan.
		m_EventQue.Sort();
		foreach (GameEventQue _que in m_EventQue) {
			if (!IsReadyEvent(_que.EvType))	continue;
			// Removing inside the foreach works only because the loop breaks right after;
			// continuing the enumeration would throw.
			m_EventQue.Remove(_que);
			StartEvent(_que);
			break;
		}
	}

	private bool IsReadyEvent(GameEventType _type)
	{
		switch (_type) {
		case GameEventType.FavorableZeroTalk:		return m_EvFavorableZeroTalk.IsReady;
		case GameEventType.DateTalk:				return m_EvDateTalk.IsReady;
		case GameEventType.CountdownTalk:			return m_EvCountdownTalk.IsReady;
		case GameEventType.TimeTalk:				return m_EvTimeTalk.IsReady;
		case GameEventType.TouchClockTalk:			return m_EvTouchClockTalk.IsReady;
		case GameEventType.TouchTalkCombo:			return m_EvTouchTalkCombo.IsReady;
		case GameEventType.CheerTalk:				return m_EvCheerTalk.IsReady;
		// Costume talk also needs the ordinary touch table, because EventItem falls back to it
		// when no costume line exists.
		case GameEventType.TouchCostumeTalk:		return m_EvTouchCostumeTalk.IsReady && m_EvTouchTalk.IsReady;
		case GameEventType.TouchTalk:				return m_EvTouchTalk.IsReady;
		case GameEventType.FavorableZeroTouchTalk:	return m_EvFavorableZeroTouchTalk.IsReady;
		case GameEventType.FarewellTalk:			return m_EvFarewellTalk.IsReady;
		}
		return false;
	}

	/// <summary>
	/// 会話の開始：セリフ・ボイス・モーション・表情と、好感度・WPの増減
	/// </summary>
	private void StartEvent(GameEventQue _que)
	{
		PlayData pd = CoreData.Instance.GetSaveData.GetPayload.GetPlayData();
		DateTime now = GameData.DateTimeNow;
		m_TalkEvent = _que;
		// A clock talk only plays a voice, with no line, motion, timestamp or favorability change.
		if (_que.EvType == GameEventType.TouchClockTalk) {
			m_EvTouchClockTalk.VoicePlay(now);
			return;
		}
		TalkEventItem item = EventItem(_que, pd, now);
		// With no line available, the talk is dropped so the next queued event can start on a
		// later frame.
		if (item == null) {
			m_TalkEvent = null;
			return;
		}
		switch (_que.EvType) {
		// These timestamps drive the once-per-day date and countdown checks and the once-per-hour
		// time talk check.
		case GameEventType.DateTalk:		pd.DateTalkDT = now.ToBinary();			break;
		case GameEventType.CountdownTalk:	pd.CountdownTalkDT = now.ToBinary();	break;
		case GameEventType.TimeTalk:		pd.TimeTalkDT = now.ToBinary();			break;
		case GameEventType.TouchTalkCombo:	pd.ComboTalkDT = now.ToBinary();		break;
		}

		m_Cockpit.SetTalkVoiceText(item.m_Message, item.m_VoiceNum, (uint)mGameData.PlayCharacter, 0f);
		WA2Actress _actor = MainActor();
		// The favorability-driven face and motion are turned off so that the item's motion, eye
		// and mouth stay in effect until UpdateEvent restores them.
		_actor.FavorableFacialSet(false);
		_actor.FavorableMotionSet(false);
		_actor.MotionPlay(item.m_Motion);
		_actor.SetEyeIndex(item.m_Eye);
		_actor.SetMouthIndex(item.m_Mouth);

		// Favorability changes only when the value is nonzero, with an up or down effect chosen by
		// its sign. WP is applied even when it is zero.
		if (item.m_Favorability != 0) {
			mGameData.CalcFavorable(item.m_Favorability);
			m_Cockpit.CreateSceneEffect(item.m_Favorability > 0 ? CommunicateCockpit.EffectType.EfeFavoUp : CommunicateCockpit.EffectType.EfeFavoDown,
										mGameData.PlayCharacter);
		}
		mGameData.CalcWP(item.m_WP);
		CoreData.Instance.CommunicateTotalWP = item.m_WP;	// 加算される
	}

	/// <summary>イベントの種類に応じたセリフの取得</summary>
	private TalkEventItem EventItem(GameEventQue _que, PlayData _pd, DateTime _now)
	{
		int level = mGameData.FavorableLevel;
		EvTouchTalk.EvTouchTalkActionType _action = EvTouchTalk.EvTouchTalkActionType.Tap;
		// Touch events carry their action type; any other value (null or a combo index) defaults
		// to Tap.
		if (_que.EvValue is EvTouchTalk.EvTouchTalkActionType)	_action = (EvTouchTalk.EvTouchTalkActionType)_que.EvValue;

		switch (_que.EvType) {
		case GameEventType.FavorableZeroTalk:		return m_EvFavorableZeroTalk.LotteryEventItem();
		case GameEventType.DateTalk:				return m_EvDateTalk.EventItem(_now.Day, _now.Month);
		// The campaign status minus one is the index, so a status of 1 selects item 0.
		case GameEventType.CountdownTalk:			return m_EvCountdownTalk.EventItem((int)m_EvCountdownNet.CampaignStatus - 1);
		case GameEventType.TimeTalk:				return ToItem(m_EvTimeTalk.LotteryEventItem(_now.Hour));
		// For combo events, EvValue holds the combo index queued by TouchAction.
		case GameEventType.TouchTalkCombo:			return ToItem(m_EvTouchTalkCombo.GetEventItem((int)_que.EvValue));
		case GameEventType.CheerTalk:				return m_EvCheerTalk.LotteryEventItem(0, level);
		case GameEventType.TouchCostumeTalk:
			TalkEventItem item = ToItem(m_EvTouchCostumeTalk.GetEventItem(_action, _pd.Costume, 0));
			if (item != null)	return item;
			// With no costume-specific line for this action and costume, falls back to an ordinary
			// touch talk.
			goto case GameEventType.TouchTalk;
		case GameEventType.TouchTalk:
			int count = m_EvTouchTalk.EventCount(_action);
			// An empty table for this action yields no talk instead of an out-of-range pick.
			if (count == 0)	return null;
			return ToItem(m_EvTouchTalk.GetEventItem(_action, UnityEngine.Random.Range(0, count)));
		case GameEventType.FavorableZeroTouchTalk:	return m_EvFavorableZeroTouchTalk.LotteryEventItem();
		// The level starts at 1, so level 3 selects item 2.
		case GameEventType.FarewellTalk:			return m_EvFarewellTalk.EventItem(level - 1);
		}
		return null;
	}

	/// <summary>
	/// タッチ系のセリフを好感度レベルの感情（Low/Normal/Hight）で1つのセリフにする
	/// </summary>
	private TalkEventItem ToItem(TouchTalkItem _touch)
	{
		if (_touch == null)	return null;
		int level = mGameData.FavorableLevel;
		EvTouchTalk.EvTouchTalkEmotionType _emo = EvTouchTalk.EvTouchTalkEmotionType.Normal;
		// Level 1 or below uses Low, FavorableLevelMax or above uses Hight, and anything between
		// uses Normal. For example, level 2 gives Normal whenever the maximum is above 2.
		if (level <= 1)								_emo = EvTouchTalk.EvTouchTalkEmotionType.Low;
		else if (level >= GameData.FavorableLevelMax)	_emo = EvTouchTalk.EvTouchTalkEmotionType.Hight;
		// m_Emotions is indexed by the emotion's enum value. Only eye, mouth and voice vary by
		// emotion; message, motion, WP and favorability come from the shared entry.
		TouchTalkEmotionItem _emoItem = _touch.m_Emotions[(int)_emo];

		TalkEventItem item = new TalkEventItem();
		item.m_WP = _touch.m_WP;
		item.m_Favorability = _touch.m_Favorability;
		item.m_Message = _touch.m_Message;
		item.m_Motion = _touch.m_Motion;
		item.m_Eye = _emoItem.m_Eye;
		item.m_Mouth = _emoItem.m_Mouth;
		item.m_VoiceNum = _emoItem.m_VoiceNum;
		return item;
	}
	#endregion

	#region BGM
	/// <summary>好感度レベル（1～4）のBGM</summary>
	private BGM_Type LevelBGM()
	{
		// Level 1 maps to Communicate_1 and each higher level adds one, so level 3 gives
		// Communicate_1 + 2. LevelBGMRes uses the same offset.
		return BGM_Type.Communicate_1 + (mGameData.FavorableLevel - 1);
	}

	private BGMRes_Type LevelBGMRes()
	{
		return BGMRes_Type.BGM_Communicate1 + (mGameData.FavorableLevel - 1);
	}

	/// <summary>好感度レベルが変わったらBGMを切り替える</summary>
	private void UpdateBGM()
	{
		// No new change starts while one is running, because m_BGMChange is cleared only by
		// BGMResetCompleted.
		if (m_BGMChange != null || m_BGMType == LevelBGM())	return;
		// m_BGMType is updated at once, so later frames do not start the same change again.
		m_BGMType = LevelBGM();
		m_BGMChange = gameObject.AddComponent<BGMChange>();
		m_BGMChange.NextBGMNum = (int)LevelBGMRes();
		m_BGMChange.PlayBGMType = m_BGMType;
		m_BGMChange.PlayON = true;
	}
	#endregion
}
