/*
 * Runs one PV playback scene as a state machine driven by SelfUpdate through the PVSceneMode
 * values. Initialize takes the PV and stage numbers from static fields, registers an event
 * listener and sets ResInit. ResWait calls ResourceLoad once per frame, which moves through
 * ResReadSeq to load the menu bundle, the PV component prefab and, in user mode only, the PVEdit
 * prefab. Main runs the PVComponent sequence until it returns false, then the scene stops updating
 * and retries StartSceneChange each frame. CallButton handles button presses: CharaSelect fades
 * out and leaves the scene, and in user mode the camera buttons switch cameras and refresh the
 * button sprites.
 */
using System;
using UnityEngine;

//! シーン
public class PVBaseScene : BaseScene
{
	//! リソース取得用のクラス列挙
	private enum SceneResourceType
	{
		//! PV再生シーンボタン3D
		PVSMN = 0,
	}
	//! リソース読み込みシーケンス
	private enum ResReadSeq
	{
		//! メニュー系モデルデーター読み込み
		Menu,
		//! メニュー系モデルデーター読込待ち
		MenuWait,
		//! PV系コンポーネントロード
		Component,
		//! PV系コンポーネントロード待ち
		ComponentWait,
		//! カメラ編集用コンポーネントロード
		EditCamera,
		//! カメラ編集用コンポーネントロード待ち
		EditCameraWait,
		//! リソース読込完了指示
		Over,
	}
	//! モード列挙
	public enum PVSceneMode
	{
		//! はじめまして
		Initalize,
		//! リソース初期化
		ResInit,
		//! リソース初期化待ち
		ResWait,
		//! シーン遷移確定
		ShiftingMain,
		//! 次シーンへの遷移
		ShiftingNextScene,
		//! 次シーン遷移要求確認
		ShiftingNextSceneTry,
		//! シーン遷移準備待ち
		ShiftingWait,
		//! メインシーンモード
		Main,
	}
	//! ステータス列挙
	public enum PVSceneState
	{
		//! 正常動作中
		Ready,
		//! モード交換禁止
		ModeLock,
	}

	//! ボタン名前
	private enum ModeButtonType
	{
		//! 視点切替:至近距離
		BtnNear = 0,
		//! 視点切替:中間距離
		BtnMiddle,
		//! 視点切替:遠距離
		BtnFar,
		//! 視点切替:いどう
		BtnMove,
		//! 視点切替:ズームイン
		BtnZoomIn,
		//! 視点切替:ズームアウト
		BtnZoomOut,
	}
	//! ボタン名前
	private enum ModeButtonFixType
	{
		/// <summary>
		/// Each value equals its ModeButtonType counterpart, so the two enums are compared through
		/// int casts. Member names are passed to GetSprite through ToString, so they must match the
		/// sprite names.
		/// </summary>
		BtnNear = ModeButtonType.BtnNear,
		BtnMiddle = ModeButtonType.BtnMiddle,
		BtnFar = ModeButtonType.BtnFar,
	}
	/// <summary>
	/// Alpha given to the return button once loading completes in ResWait.
	/// </summary>
	private const float fReturnButtonAlpha = 0.7f;
	/// <summary>
	/// Camera ID used in user mode both as the first camera passed to EPV_SwitchCamera1st and as
	/// the starting FixCameraID.
	/// </summary>
	private const int PVEdit1stCameraID = 14;

	//! 本シーンモード
	public PVSceneMode	m_Mode = PVSceneMode.Initalize;
	//! 本シーンステータス
	private PVSceneState m_Stat = PVSceneState.Ready;
	//! 破棄したかどうかのフラグ
	//! これがtrueになったらUpdateを呼ばないようにするためのもの
	private bool m_DestroySignal = false;
	/// <summary>
	/// Created in Initialize and registered for fade-end, common-button and multi-touch events.
	/// </summary>
	protected CommonEventListener m_EventListener;

	/// <summary>
	/// Instance values that Initialize overwrites from the static fields when those are nonzero.
	/// </summary>
	public int	m_StageNum;
	public int	m_PVNum;

	/// <summary>
	/// Static fields keep their values beyond a single scene instance; they are reached through the
	/// PVNum, StageNum and UserMode properties.
	/// </summary>
	public static int m_sPVNum;
	public static int m_sStageNum;
	public static bool m_sUserMode;

	/// <summary>
	/// Set by StopUpdate. SelfUpdate skips its work only while the mode is also Main, so the
	/// transition modes still run after a stop.
	/// </summary>
	private bool m_StopUpdate = false;
	/// <summary>
	/// ResourceLoad moves this forward with ++ and +=2, so the order of the ResReadSeq members is
	/// part of the loading logic.
	/// </summary>
	private ResReadSeq m_ResReadSeq = ResReadSeq.Menu;

	// PVシーンで読み込むリソースに対するGameObject
	private GameObject[] m_ResourceObjs = new GameObject[Enum.GetValues(typeof(SceneResourceType)).Length];
	/// <summary>
	/// Always created during ResourceLoad; StopUpdate and the Main mode use it without a null
	/// check.
	/// </summary>
	private GameObject m_PVComponent = null;
	/// <summary>
	/// Stays null unless UserMode is set, so every PVEdit access in button handling depends on user
	/// mode.
	/// </summary>
	private GameObject m_PVEdit = null;
	
	/// <summary>
	/// Root of the menu sprites; child buttons are looked up by name, and its manager's material
	/// receives the menu texture.
	/// </summary>
	public TouchSprite	m_PlayMenuSpriteRoot = null;
	public SpriteText	m_Title = null;
		
	//! 初期化関数.
	public override void Initialize()
	{
		// Example: static PVNum 3 gives m_PVNum 3. With a static 0 and an inspector value of 2,
		// the value stays 2. With both at 0, it falls back to 1. StageNum follows the same rule.
		if( PVNum != 0 )
		{
			m_PVNum = PVNum ;
		}
		else if( m_PVNum == 0 )
		{
			m_PVNum = 1;
		}
		if( StageNum != 0 )
		{
			m_StageNum = StageNum ;
		}
		else if( m_StageNum == 0 )
		{
			m_StageNum = 1 ;
		}
		
		base.Initialize();
		
		// Touch stays off here; only CallCompleteFadeIn turns it back on, and only when the mode
		// is ShiftingMain.
		IsActiveTouch = false;
		mGameData		= GameData.Instance;
		
		// イベントリスナー
		m_EventListener = gameObject.AddComponent<CommonEventListener>();
		m_EventListener.SetScene( this );
		
		EventManager _eventManager = EventManager.Instance;
		
		// m_EventListener was given this scene through SetScene, so these four event types are
		// routed back to the scene.
		_eventManager.AddListener( m_EventListener, EventFadeInEnd.eventType );
		_eventManager.AddListener( m_EventListener, EventFadeOutEnd.eventType );
		_eventManager.AddListener( m_EventListener, EventCommonButton.eventType );
		_eventManager.AddListener( m_EventListener, EventMultiTouchCtrl.eventType );
		
		// The next SelfUpdate moves on from ResInit to ResWait.
		SceneMode = PVSceneMode.ResInit;
		
		// A fade-in with zero duration.
		Fade.Instance.FadeIn(0.0f);		
	}
	public static int PVNum
	{
		get{
			return m_sPVNum;
		}
		set{
			m_sPVNum = value ;
		}
	}
	public static int StageNum
	{
		get{
			return m_sStageNum;
		}
		set{
			m_sStageNum = value ;
		}
	}
	public static bool UserMode
	{
		get{
			return m_sUserMode;
		}
		set{
			m_sUserMode = value ;
		}
	}
	/// <summary>
	/// The setter ignores every write while the scene is in ModeLock. After StartSceneChange locks
	/// the scene in ShiftingWait, any later assignment has no effect.
	/// </summary>
	private PVSceneMode SceneMode{
		get{
			return m_Mode;
		}
		set{
			if( IsSceneLock() ){
				return;
			}
			m_Mode = value;
		}
	}
	//! ロック状態確認
	private bool IsSceneLock(){
		if( m_Stat == PVSceneState.ModeLock ){
			return true;
		}
		return false;
	}
	//! ロック状態設定
	private void SetSceneLock(bool _Enable){
		if( _Enable ){
			m_Stat = PVSceneState.ModeLock;
		}
		else{
			m_Stat = PVSceneState.Ready;
		}
	}
	/// <summary>
	/// Writes m_Mode directly and so skips the lock check in SceneMode. This lets the lock and its
	/// final mode be set together.
	/// </summary>
	private void SetSceneLock(bool _Enable, PVSceneMode _Mode){
		m_Mode = _Mode;
		SetSceneLock(_Enable);
	}
	//! 次シーンへ遷移してよいかどうか確認する。万が一ロック状況なら無視する
	private bool StartSceneChange(){
		if( !IsSceneLock() ){
			if( IsPlayBGM() ){
				return false;
			}
			SetSceneLock(true, PVSceneMode.ShiftingWait);
			ReleaseBGMResource();
			ResourceFree();
			GameData.SceneChange(NextScene(), this);
			return true;
		}
		return false;
	}
	
	//! メニューボタンの表示非表示
	private void ModeButtonDispCtrl(bool _enable){
		// Does nothing until the root sprite is initialized. It shows or hides all six buttons.
		// When showing them, it also enables the move and zoom buttons, but only where
		// StoreManager allows those features.
		if( m_PlayMenuSpriteRoot.IsInitialized ){
			foreach( ModeButtonType _name in Enum.GetValues(typeof(ModeButtonType)) ){
				TouchSprite _sprite = m_PlayMenuSpriteRoot.GetSprite(_name.ToString());
				_sprite.DrawCtrl(_enable);
			}
			if( _enable ){
				if( StoreManager.Instance.IsPVEditMoveEnable() ){
					ButtonSprite _sprite = m_PlayMenuSpriteRoot.GetSprite(ModeButtonType.BtnMove.ToString()) as ButtonSprite;
					_sprite.ButtonCTRL(true);
				}
				if( StoreManager.Instance.IsPVEditZoomEnable() ){
					ButtonSprite _sprite = m_PlayMenuSpriteRoot.GetSprite(ModeButtonType.BtnZoomIn.ToString()) as ButtonSprite;
					_sprite.ButtonCTRL(true);
					_sprite = m_PlayMenuSpriteRoot.GetSprite(ModeButtonType.BtnZoomOut.ToString()) as ButtonSprite;
					_sprite.ButtonCTRL(true);
				}
			}
		}
	}
	//! メニューボタンの有効化
	private void ModeButtonActiveCtrlEnable(ModeButtonType _active, ModeButtonType _flashing){
		// Sets UV 1 on the _active button and UV 0 on the others. Only the _flashing button
		// blinks; the rest stop blinking and return to full alpha. Zoom and move buttons are
		// handled only when their StoreManager feature is enabled. Example: _active BtnNear,
		// _flashing BtnMiddle gives Near on UV 1 and steady, Middle on UV 0 and blinking, Far on
		// UV 0 and steady.
		FAButtonSprite _sprite = null;
		// ボタン種別で判断
		if( StoreManager.Instance.IsPVEditZoomEnable() ){
			ModeButtonType[] _checkTypes = new ModeButtonType[]{ModeButtonType.BtnZoomIn,ModeButtonType.BtnZoomOut};
			foreach( ModeButtonType _button_type in _checkTypes ){
				_sprite = m_PlayMenuSpriteRoot.GetSprite(_button_type.ToString()) as FAButtonSprite;
				if( _active == _button_type ){
				_sprite.ChangeUVNo(1);
			}
			else{
				_sprite.ChangeUVNo(0);
			}
			if( _flashing == _button_type ){
				_sprite.Flashing = true;
			}
			else{
				_sprite.Flashing = false;
				_sprite.SetAlpha(1.0f);
			}
			// 参照を空に
			_sprite = null;
		}
		}
		if( StoreManager.Instance.IsPVEditMoveEnable() ){
			_sprite = m_PlayMenuSpriteRoot.GetSprite(ModeButtonType.BtnMove.ToString()) as FAButtonSprite;
			if( _active == ModeButtonType.BtnMove ){
				_sprite.ChangeUVNo(1);
			}
			else{
				_sprite.ChangeUVNo(0);
			}
			if( _flashing == ModeButtonType.BtnMove ){
				_sprite.Flashing = true;
			}
			else{
				_sprite.Flashing = false;
				_sprite.SetAlpha(1.0f);
			}
			// 参照を空に
			_sprite = null;
		}
		// The near, middle and far buttons always exist, so they are updated with no feature
		// check.
		foreach( ModeButtonFixType _button_type in Enum.GetValues(typeof(ModeButtonFixType)) ){
			_sprite = m_PlayMenuSpriteRoot.GetSprite(_button_type.ToString()) as FAButtonSprite;
			int _uvno = 0;
			if( (int)_active == (int)_button_type ){
				_uvno = 1;
			}
			if( (int)_flashing == (int)_button_type ){
				_sprite.Flashing = true;
			}
			else{
				_sprite.Flashing = false;
				_sprite.SetAlpha(1.0f);
			}
			_sprite.ChangeUVNo(_uvno);
		}
	}
	//! メニューボタンの全部無効化
	private void ModeButtonActiveCtrlDisable(ModeButtonType _flashing){
		FAButtonSprite _sprite = null;
		
		// ボタン種別で判断
		if( StoreManager.Instance.IsPVEditZoomEnable() ){
			ModeButtonType[] _checkTypes = new ModeButtonType[]{ModeButtonType.BtnZoomIn,ModeButtonType.BtnZoomOut};
			foreach( ModeButtonType _button_type in _checkTypes ){
				_sprite = m_PlayMenuSpriteRoot.GetSprite(_button_type.ToString()) as FAButtonSprite;
				_sprite.ChangeUVNo(0);
				if( _flashing == _button_type ){
					_sprite.Flashing = true;
				}
				else{
					_sprite.Flashing = false;
					_sprite.SetAlpha(1.0f);
				}
				// 参照を空に
				_sprite = null;
			}
		}
		if( StoreManager.Instance.IsPVEditMoveEnable() ){
			_sprite = m_PlayMenuSpriteRoot.GetSprite(ModeButtonType.BtnMove.ToString()) as FAButtonSprite;
			_sprite.ChangeUVNo(0);
			if( _flashing == ModeButtonType.BtnMove ){
				_sprite.Flashing = true;
			}
			else{
				_sprite.Flashing = false;
				_sprite.SetAlpha(1.0f);
			}
			// 参照を空に
			_sprite = null;
		}
		foreach( ModeButtonFixType _button_type in Enum.GetValues(typeof(ModeButtonFixType)) ){
			_sprite = m_PlayMenuSpriteRoot.GetSprite(_button_type.ToString()) as FAButtonSprite;
			_sprite.ChangeUVNo(0);
			if( (int)_flashing == (int)_button_type ){
				_sprite.Flashing = true;
			}
			else{
				_sprite.Flashing = false;
				_sprite.SetAlpha(1.0f);
			}
		}
	}
	//! 視点変更ボタンの点滅設定初期化
	//! 近中遠どのボタンを光らせるか設定
	//! 光らせるボタンによる差分の表示はなし
	private void InitFixCameraTypeButtonFlashingCtrl(ModeButtonType _flashing){
		foreach( ModeButtonFixType _type in Enum.GetValues(typeof(ModeButtonFixType)) ){
			FAButtonSprite _sprite = m_PlayMenuSpriteRoot.GetSprite(_type.ToString()) as FAButtonSprite;
			if( (int)_flashing == (int)_type ){
				_sprite.Flashing = true;
			}
			else{
				_sprite.Flashing = false;
				_sprite.SetAlpha(1.0f);
			}
			_sprite.ChangeUVNo(0);
		}
	}
	
	//! カメラモード変更
	//! 変更後のモードと、今指していたカメラのIDを渡してください
	private void SetCameraMode(PVEdit.EditCameraMode _mode, int _fix_cam_id){
		// _old comes from PVEdit.SetEditCameraMode, the mode the callers save before the change,
		// and that button is the one made to blink. Move and None keep the BtnMove default.
		// Example: a saved Middle with _mode None calls ModeButtonActiveCtrlDisable(BtnMiddle), so
		// every button shows UV 0 and Middle blinks.
		ModeButtonType _old = ModeButtonType.BtnMove;
		switch(PVEdit.SetEditCameraMode){
			case PVEdit.EditCameraMode.Far:
			_old = ModeButtonType.BtnFar;
			break;
			case PVEdit.EditCameraMode.Middle:
			_old = ModeButtonType.BtnMiddle;
			break;
			case PVEdit.EditCameraMode.Near:
			_old = ModeButtonType.BtnNear;
			break;
			case PVEdit.EditCameraMode.ZoomIn:
			_old = ModeButtonType.BtnZoomIn;
			break;
			case PVEdit.EditCameraMode.ZoomOut:
			_old = ModeButtonType.BtnZoomOut;
			break;
		}
		switch(_mode){
			case PVEdit.EditCameraMode.None:
			ModeButtonActiveCtrlDisable(_old);
			break;
			case PVEdit.EditCameraMode.Move:
			ModeButtonActiveCtrlEnable(ModeButtonType.BtnMove, _old);
			break;
			case PVEdit.EditCameraMode.Far:
			ModeButtonActiveCtrlEnable(ModeButtonType.BtnFar, _old);
			break;
			case PVEdit.EditCameraMode.Middle:
			ModeButtonActiveCtrlEnable(ModeButtonType.BtnMiddle, _old);
			break;
			case PVEdit.EditCameraMode.Near:
			ModeButtonActiveCtrlEnable(ModeButtonType.BtnNear, _old);
			break;
			case PVEdit.EditCameraMode.ZoomIn:
			ModeButtonActiveCtrlEnable(ModeButtonType.BtnZoomIn, _old);
			break;
			case PVEdit.EditCameraMode.ZoomOut:
			ModeButtonActiveCtrlEnable(ModeButtonType.BtnZoomOut, _old);
			break;
		}
		// NowEditCamera is updated last, after the buttons have been drawn from the old and new
		// modes.
		PVEdit.NowEditCamera = _mode;
	}
	//! 戻るボタンを消す
	private void ReturnButtonDrawOff(){
		// 戻るボタンが表示中なら
		TouchSprite _sprite = GetReturnButton();
		// Only hides the button; OnTap is what toggles it back on.
		if( _sprite.IsDraw ){
			// 消す
			_sprite.DrawCtrl(false);
		}
	}
	//! 戻るボタンの参照を取得
	private TouchSprite GetReturnButton(){
		// Fetched by name from the menu root each time it is needed.
		return m_PlayMenuSpriteRoot.GetSprite("b_return");
	}
	//! リソース破棄
	private void ResourceFree(){
		// Set first, so SelfUpdate returns early from now on and does not touch the objects being
		// destroyed.
		m_DestroySignal	= true;
		
		// リソースを破棄する
		for(int _id=0;_id<m_ResourceObjs.Length;_id++){
			GameObject _resourceObj = m_ResourceObjs[_id];
			if( _resourceObj == null ){
				continue;
			}
			// The slot is cleared before DestroyAssetBundle is given a ref to the local copy.
			m_ResourceObjs[_id] = null;
			ResourceMan.Instance.DestroyAssetBundle( ref _resourceObj );
		}
		// The array is dropped here, so ResourceLoad cannot run again after this call.
		m_ResourceObjs = null ;
		if( m_PVComponent != null ){
			m_PVComponent.GetComponent<PVComponent>().ResourceFree();
			GameObject.Destroy( m_PVComponent );
			m_PVComponent = null;
		}
		if( m_PVEdit != null ){
			m_PVEdit.GetComponent<PVEdit>().ResourceFree();
			GameObject.Destroy( m_PVEdit );
			m_PVEdit = null;
		}
	}
	//! リソースロード開始
	protected bool ResourceLoad(){
		// Does at most one step per call and returns true only once the sequence reaches Over. The
		// caller polls it every frame while in ResWait.
		bool result = false;
		switch(m_ResReadSeq){
		case ResReadSeq.Menu:{
				// The bundle name is the enum member name followed by ResourceMan.VersionName().
				string _bundle_name = string.Format("{0}{1}", SceneResourceType.PVSMN.ToString(), ResourceMan.VersionName() );
				// リソースを得る
				m_ResourceObjs[(int)SceneResourceType.PVSMN] = ResourceMan.Instance.ReadAssetBundle(ref _bundle_name);		//	PV Select Menu
				m_ResReadSeq++;
			}
			break;
		case ResReadSeq.MenuWait:
			{
				// リソースを得る
				ResourceObj _resourceObj = ResourceMan.Resource(ref m_ResourceObjs[(int)SceneResourceType.PVSMN]);
				// リソース確認
				if(ResourceObj.ResultType.OK == _resourceObj.Result){
					string _name = string.Format("2D{0}pvedit_menu", ResourceMan.VersionNameUB());
					SetMenuTexture(_resourceObj.GetTexture(ref _name));
					m_ResReadSeq++;
				}
			}
			break;
		case ResReadSeq.Component:
			// iPhone5 builds load a different prefab variant; the same choice is made for PVEdit
			// below.
			if(m_BuildType == BaseScene.SceneBuildType.iPhone5){
				m_PVComponent = UnityEngine.GameObject.Instantiate(Resources.Load("PV/PVComp5")) as GameObject;
			}else{
				m_PVComponent = UnityEngine.GameObject.Instantiate(Resources.Load("PV/PVComp")) as GameObject;
			}
			m_PVComponent.GetComponent<PVComponent>().Initialize( this, m_PVNum, m_StageNum );
			m_PVComponent.GetComponent<PVComponent>().PVEditMode = UserMode;
			// This first call starts the component's loading; ComponentWait calls the same method
			// again until it returns true.
			m_PVComponent.GetComponent<PVComponent>().ResourceLoad();
			m_ResReadSeq++;
			break;
		case ResReadSeq.ComponentWait:
			if( m_PVComponent.GetComponent<PVComponent>().ResourceLoad() ){
				m_ResReadSeq++;
			}
			break;
		case ResReadSeq.EditCamera:
			if( UserMode ){
				if(m_BuildType == BaseScene.SceneBuildType.iPhone5){
					m_PVEdit = UnityEngine.GameObject.Instantiate(Resources.Load("PV/PVEdit5V6")) as GameObject;
				}else{
					m_PVEdit = UnityEngine.GameObject.Instantiate(Resources.Load("PV/PVEditV6")) as GameObject;
				}
				m_PVEdit.GetComponent<PVEdit>().Initialize( m_PVComponent.GetComponent<PVComponent>() );
				m_PVEdit.GetComponent<PVEdit>().ResourceLoad();
				m_ResReadSeq++;		
			}
			else{
				// Without user mode, no PVEdit is created, so EditCameraWait is skipped and the
				// sequence goes straight to Over.
				m_ResReadSeq += 2 ;
			}
			break;
		case ResReadSeq.EditCameraWait:
			if( m_PVEdit.GetComponent<PVEdit>().ResourceLoad() ){
				m_ResReadSeq++;
			}
			break;
		case ResReadSeq.Over:
			result = true;
			break;
		}
		return result;
	}
	//! テクスチャをスプライトにセットする
	private void SetMenuTexture(Texture _texture){
		SetMenuTexture(ref m_PlayMenuSpriteRoot, _texture);
	}
	//! テクスチャをスプライトにセットする
	//! スタティック関数
	public static void SetMenuTexture(ref TouchSprite _rootSprite, Texture _texture){
		// A null texture is still set on the material but also turns off the manager's updates; a
		// real texture restarts the sprite animation instead.
		_rootSprite.parentManager.material.SetTexture("_MainTex", _texture);
		if( _texture == null ){
			_rootSprite.parentManager.IsUpdateEnable = false;
		}
		else{
			// SetStartでスプライトのアニメーション状態を初期化する
			_rootSprite.SetStart();
		}
	}
	/// <summary>
	/// Hides the menu sprites and stops the PV component and, if present, the editor. m_PVComponent
	/// must already exist when this is called.
	/// </summary>
	protected void StopUpdate(){
		m_StopUpdate = true;
		m_PlayMenuSpriteRoot.SetIsDrawSprite(false);
		m_PVComponent.GetComponent<PVComponent>().StopUpdate();
		if( m_PVEdit != null ){
			m_PVEdit.GetComponent<PVEdit>().StopUpdate();
		}
	}
	//! 更新関数.
	public override void SelfUpdate()
	{
		base.SelfUpdate();

		// Once ResourceFree has run, no mode logic runs again.
		if( m_DestroySignal ) return;
		if( m_StopUpdate && SceneMode == PVSceneMode.Main ){
			return;
		}

		switch( SceneMode ){
			case PVSceneMode.ResInit:
				SceneMode = PVSceneMode.ResWait;
				break;
			case PVSceneMode.ResWait:
				// Returns true only after every loading step is done, including the editor load in
				// user mode.
				if( ResourceLoad() ){
					// フェードイン許可
					Fade.Instance.m_drawObjects = false;
					// !< ユーザーの編集可能モード
					if( UserMode ){
						// User-mode start: camera 14 is the fixed camera, nothing is being edited
						// (None), and Middle is stored as the previous mode, so the Middle button
						// blinks.
						m_PVComponent.GetComponent<PVComponent>().SetPVEditModePVEffect();
						m_PVComponent.GetComponent<PVComponent>().EPV_SwitchCamera1st(PVEdit1stCameraID);
						ModeButtonDispCtrl(true);
						m_PVEdit.GetComponent<PVEdit>().SetMenu( PVEdit.PVEditMode.Free );
						PVEdit.NowEditCamera = PVEdit.EditCameraMode.None;
						PVEdit.SetEditCameraMode = PVEdit.EditCameraMode.Middle;
						m_PVEdit.GetComponent<PVEdit>().FixCameraID = PVEdit1stCameraID;
						m_PVEdit.GetComponent<PVEdit>().MoveCameraID = 0;
						m_PVEdit.GetComponent<PVEdit>().ZoomCameraID = 0;
						InitFixCameraTypeButtonFlashingCtrl(ModeButtonType.BtnMiddle);
					}
					// !< 戻るボタンはアルファダウン
					GetReturnButton().SetAlpha(fReturnButtonAlpha);
					m_PVComponent.GetComponent<PVComponent>().PVCameraClipSet();
					m_PVComponent.GetComponent<PVComponent>().StartPVEffect();
					SceneMode = PVSceneMode.Main;
				}
				break;
			case PVSceneMode.Main:
				// A false result ends playback. Updates stop, the PVSelect change is prepared, and
				// the mode switches to retrying the scene change.
				if( !ExecuteSequence() ){
					StopUpdate();
					SceneChangePreparation( SceneType.PVSelect );
					SceneMode = PVSceneMode.ShiftingNextSceneTry;
					IsActiveTouch = false;
				}
				break;
			case PVSceneMode.ShiftingNextScene:
				break;
			case PVSceneMode.ShiftingNextSceneTry:
				// Called again every frame until it succeeds; after that the lock holds the mode
				// at ShiftingWait.
				StartSceneChange();
				break;
		}
	}
	//! シーケンス実行
	private bool ExecuteSequence(){
		return m_PVComponent.GetComponent<PVComponent>().ExecuteSequence();
	}
	//! フェードアウト完了通知
	public override void CallCompleteFadeOut()
	{
		// フェードアウトが終了したら、次へ進みます。
		switch(SceneMode){
			// Only the fade-out started by the CharaSelect button moves on to the scene change.
			case PVSceneMode.ShiftingNextScene:
				StopUpdate();
				SceneMode = PVSceneMode.ShiftingNextSceneTry;
				break;
		}
	}

	//! フェードイン完了通知.
	public override void CallCompleteFadeIn()
	{
		// Touch is turned back on only when the fade-in completes while the mode is ShiftingMain.
		if( SceneMode == PVSceneMode.ShiftingMain )
		{
			SceneMode = PVSceneMode.Main;

			IsActiveTouch = true;
		}
	}
	public override void CallDialogDelegate(DialogEndType _type){

	}
	//! 他所からのボタン連絡
	public override bool CallButton(string _buttonName)
	{
		// The do/while(false) lets each handled case leave with break. _called becomes true only
		// for CharaSelect, so the camera buttons return false even when they are handled.
		bool _called = false;
		do{
			if( "CharaSelect" == _buttonName ){
				SceneChangePreparation( SceneType.PVSelect );
				Fade.Instance.FadeOutNoLogo( Fade.DefaultTime() );
				SceneMode = PVSceneMode.ShiftingNextScene;
				_called = true;
				break;
			}
			if( UserMode ){
				// 視点変更ボタンが押下されたとき→カメラパラメータをセットし、戻るボタンを押すと元に戻る
				// 視点変更ボタンが押下されたときのボタンの差分非表示
				// 戻るボタンが押下されたとき→カメラパラメータを戻す
				// →ズームイン、ズームアウトは固定カメラの遷移
				int _fix_camera_id = PVEdit.FixCamBtnName2ID(_buttonName);
				// A positive ID means a fixed-camera button. EditCameraModesFixCamID then maps it
				// so that near, middle and far do not switch among one another.
				if( _fix_camera_id > 0 ){
					PVEdit _pvEdit = m_PVEdit.GetComponent<PVEdit>();
					// 遠中近から遠中近へは切り替わらない
					_fix_camera_id = _pvEdit.EditCameraModesFixCamID(_fix_camera_id);
					// Pressing the camera that is already fixed changes nothing, yet the press
					// still counts as handled through the break below.
					if( _pvEdit.FixCameraID != _fix_camera_id ){
						//カメラを戻すための情報をセットする
						PVEdit.SetEditCameraMode = PVEdit.NowEditCamera;
						// カメラ変更（遠中近から遠中近へは切り替わらない）
						PVEdit.EditCameraMode _mode = PVEdit.FixCamID2EditCameraMode(_fix_camera_id);
						// Near cameras start EPV_MoveCamStart with true and use the near random
						// animation; all other fixed cameras pass false.
						if( _mode == PVEdit.EditCameraMode.Near ){
							// 至近距離のカウントダウ呼び出し
							m_PVComponent.GetComponent<PVComponent>().EPV_MoveCamStart(true);
							m_PVComponent.GetComponent<PVComponent>().EPV_SwitchRandomAnimationNearCamera(_fix_camera_id);
						}
						else{
							m_PVComponent.GetComponent<PVComponent>().EPV_MoveCamStart( false );
							m_PVComponent.GetComponent<PVComponent>().EPV_SwitchRandomAnimationCamera(_fix_camera_id);
						}
						// 疑似的にカメラボタンを押した--無効状態
						SetCameraMode(PVEdit.EditCameraMode.None, _fix_camera_id );
						_pvEdit.SetMenu( PVEdit.PVEditMode.Free );
						_pvEdit.FixCameraID = _fix_camera_id;
						_pvEdit.MoveCameraID = 0;
						_pvEdit.ZoomCameraID = 0;
					}
					break;
				}
				else{
					// カメラの向きをかえるタイプの処理
					int _zoom_camera_id = PVEdit.ZoomCamBtnName2ID(_buttonName);
					int _move_camera_id = PVEdit.MoveCamBtnName2ID(_buttonName);
					// If both IDs are positive, the move branch takes priority. Either branch
					// makes its own ID the only nonzero one of the three camera IDs.
					if( _move_camera_id > 0 || _zoom_camera_id > 0 ){
						PVEdit.SetEditCameraMode = PVEdit.NowEditCamera;
						// カメラ変更
						PVEdit _pvEdit = m_PVEdit.GetComponent<PVEdit>();
						if( _move_camera_id > 0 ){
							_fix_camera_id = PVEdit.MoveCamID2FixCamID( _move_camera_id );
							if( _pvEdit.MoveCameraID != _move_camera_id ){
								m_PVComponent.GetComponent<PVComponent>().EPV_MoveCamStart(true);
								// カメラ遷移
								m_PVComponent.GetComponent<PVComponent>().EPV_SwitchCamera(_fix_camera_id, _move_camera_id);
								// 疑似的にカメラボタンを押した--無効状態
								SetCameraMode(PVEdit.EditCameraMode.None, 0 );
								_pvEdit.SetMenu( PVEdit.PVEditMode.Free );
								_pvEdit.MoveCameraID = _move_camera_id;
								_pvEdit.FixCameraID = 0;
								_pvEdit.ZoomCameraID = 0;
							}
						}
						else{
							// The zoom ID is also turned into a fixed camera through
							// MoveCamID2FixCamID.
							_fix_camera_id = PVEdit.MoveCamID2FixCamID( _zoom_camera_id );
							if( _pvEdit.ZoomCameraID != _zoom_camera_id ){
								m_PVComponent.GetComponent<PVComponent>().EPV_MoveCamStart(true);
								// カメラ遷移
								m_PVComponent.GetComponent<PVComponent>().EPV_SwitchZoomCamera(_fix_camera_id, _zoom_camera_id);
								// 疑似的にカメラボタンを押した
								SetCameraMode(PVEdit.EditCameraMode.None, 0);
								_pvEdit.SetMenu( PVEdit.PVEditMode.Free );
								_pvEdit.ZoomCameraID = _zoom_camera_id;
								_pvEdit.FixCameraID = 0;
								_pvEdit.MoveCameraID = 0;
							}
						}
						break;
					}
				}
				// 戻る
				if( "BtnCancel" == _buttonName ){
					// やめた
					PVEdit _pvEdit = m_PVEdit.GetComponent<PVEdit>();
					// Cancel leaves edit mode and keeps the current camera; the buttons show the
					// fixed-camera state again.
					SetCameraMode(PVEdit.EditCameraMode.None, _pvEdit.FixCameraID );
					_pvEdit.SetMenu( PVEdit.PVEditMode.Free );
					break;
				}

				try{
					// カメラの方向が設定できないパターン
					PVEdit _pvEdit = m_PVEdit.GetComponent<PVEdit>();
					// Enum.Parse throws ArgumentException for any name that is not a
					// ModeButtonType, and the catch below turns that into an unhandled press.
					ModeButtonType _button_type = (ModeButtonType)Enum.Parse(typeof(ModeButtonType),_buttonName);
					switch(_button_type){
						case ModeButtonType.BtnFar:
							// Each button toggles: pressing the mode that is already active
							// returns to None and the Free menu; any other press enters that
							// mode's edit menu. In both cases the return button is then hidden.
							if( PVEdit.NowEditCamera == PVEdit.EditCameraMode.Far ){
								SetCameraMode(PVEdit.EditCameraMode.None, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.Free );
							}
							else{
								SetCameraMode(PVEdit.EditCameraMode.Far, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.CamFix );
							}
							ReturnButtonDrawOff();
							break;
						case ModeButtonType.BtnMiddle:
							if( PVEdit.NowEditCamera == PVEdit.EditCameraMode.Middle ){
								SetCameraMode(PVEdit.EditCameraMode.None, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.Free );
							}
							else{
								SetCameraMode(PVEdit.EditCameraMode.Middle, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.CamFix );
							}
							ReturnButtonDrawOff();
							break;
						case ModeButtonType.BtnNear:
							if( PVEdit.NowEditCamera == PVEdit.EditCameraMode.Near ){
								SetCameraMode(PVEdit.EditCameraMode.None, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.Free );
							}
							else{
								SetCameraMode(PVEdit.EditCameraMode.Near, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.CamFix );
							}
							ReturnButtonDrawOff();
							break;
						case ModeButtonType.BtnMove:
							if( PVEdit.NowEditCamera == PVEdit.EditCameraMode.Move ){
								SetCameraMode(PVEdit.EditCameraMode.None, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.Free );
							}
							else{
								SetCameraMode(PVEdit.EditCameraMode.Move, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.CamMove );
							}
							ReturnButtonDrawOff();
							break;
						case ModeButtonType.BtnZoomIn:
							if( PVEdit.NowEditCamera == PVEdit.EditCameraMode.ZoomIn ){
								SetCameraMode(PVEdit.EditCameraMode.None, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.Free );
							}
							else{
								SetCameraMode(PVEdit.EditCameraMode.ZoomIn, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.CamZoomIn );
							}
							ReturnButtonDrawOff();
							break;
						case ModeButtonType.BtnZoomOut:
							if( PVEdit.NowEditCamera == PVEdit.EditCameraMode.ZoomOut ){
								SetCameraMode(PVEdit.EditCameraMode.None, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.Free );
							}
							else{
								SetCameraMode(PVEdit.EditCameraMode.ZoomOut, _pvEdit.FixCameraID );
								_pvEdit.SetMenu( PVEdit.PVEditMode.CamZoomOut );
							}
							ReturnButtonDrawOff();
							break;
					}
				}
				catch(ArgumentException){
					// Names that are not mode buttons are reported as unhandled.
					_called = false;
					break;
				}
			}
		}while(false);
		
		return _called;
	}
	protected override void OnTap (Vector3 pos)
	{
		// タブで何かする動作
		if( SceneMode != PVSceneMode.Main ){
			return;
		}
		// 編集中はタブで何もしない
		if( UserMode && PVEdit.NowEditCamera != PVEdit.EditCameraMode.None ){
			return;
		}
		// 戻るボタンのタブ処理
		TouchSprite _sprite = GetReturnButton();
		if( _sprite.IsDraw ){
			_sprite.DrawCtrl(false);
		}
		else{
			_sprite.DrawCtrl(true);
		}
	}
}
