/*
 * Base MonoBehaviour that scenes derive from; it handles screen setup, input, BGM and in-app
 * purchase events, and calls virtual hooks that subclasses override. Awake records the instance as
 * the static SceneObject, makes sure a persistent "Core Data" object exists, requests the screen
 * orientation, builds letterbox curtains once the screen size settles, and creates a DialogMan.
 * Each Update routes touch or mouse input through a raycast that picks a TouchSprite, keeps the
 * accepted sprites and finger ids in two lists, and forwards each later touch phase to those
 * sprites. Update then handles at most one queued store event. TouchControl is a separate gesture
 * state machine, fed by its caller, that classifies taps, flicks, drags and pinches. Product lists
 * are cached in static fields for three hours so that later scenes can reuse them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BaseScene : MonoBehaviour {

	/// <summary>
	/// Values index m_ExPointerSpriteMans in DrawExPointerSprite, so the order of the members must
	/// match the order of the array entries.
	/// </summary>
	public enum ExPointerSpriteType{
		Tap,
		Flick,
		Drag
	}

	/// <summary>
	/// iPhone5 makes _BuildDropCurtain use the taller 640x1136 reference frame instead of 640x960;
	/// SelfAwake also copies the value into CoreData.BuildType.
	/// </summary>
	public enum SceneBuildType{
		Default,
		iPhone5
	}

	/// <summary>
	/// Z depth given to the dialog manager's position in SelfAwake.
	/// </summary>
	public const float ScreenZ_Dialog	= -7.0f;
	public const float ScreenZ_Curtain	= -9.0f;

	/// <summary>
	/// States of TouchControl. Only Standby, FirstCheck, Drag and Pinch are ever stored in
	/// mTouchSequence; Flick, Tap, Cancel and None are results returned by OffTriggerAction.
	/// </summary>
	private enum TouchControlSequence {
		Standby,
		FirstCheck,
		Flick,
		Drag,
		Pinch,
		Tap,
		Cancel,
		None
	};
	/// <summary>
	/// Sizes mFingerId: slot 0 is the first finger of a gesture and slot 1 the second, with -1
	/// meaning no second finger yet.
	/// </summary>
	private enum FingerIDTYpe{
		One	= 0,
		Two	= 1,
		Max	= 2
	}
	/// <summary>
	/// Sizes mTouchPos. Slots 0 and 1 form a two-entry ring for the first finger while dragging,
	/// and hold its start and current position during a pinch; slots 2 and 3 are the second
	/// finger's start and current position.
	/// </summary>
	private enum TouchPosTYpe{
		One1st	= 0,
		One2nd	= 1,
		Two1st	= 2,
		Two2nd	= 3,
		Max		= 4
	}

	public const string MSGCommunicateExit			= "モード選択に戻りますか？";
	public const string MSGSaveDataFalsification	= "セーブデータに異常が見られたため削除しました";
	public const string MSGCoordinateExit			= "この衣装と背景に変更しますか？";
	public const string MSGApplicationExit			= "アプリケーションを終了しますか？";
	public const string MSGIAPTimeOut				= "タイムアウトしました。";

	/// <summary>
	/// Black1024のテクスチャ.
	/// </summary>
	public static string Black1024TextureName	= "Texture/main_menu_def";

	/// <summary>
	/// プロダクトタイムアウトの制限時間.
	/// </summary>
	public static float m_ProductTimeOutSec	= 90.0f;

	/// <summary>
	/// Start calls this after the input lists exist. m_IsTouchAddSprite starts false, so an
	/// override that skips the base call leaves BeginTouch* unable to pick any sprite until
	/// IsTouchAddSprite is set.
	/// </summary>
	public virtual void  Initialize() {
		m_IsTouchAddSprite = true;
	}

	/// <summary>
	/// Set in Awake to the most recently awoken scene; OnDestroy does not reset it.
	/// </summary>
	public static BaseScene SceneObject { get { return m_this; } }

	private static BaseScene m_this = null;

	/// <summary>
	/// Input is processed only while at least one of these three flags is true. The dialog flag
	/// also limits raycasts to the GUI1 layer, and the screen-button flag adds the TouchScreen
	/// layer.
	/// </summary>
	protected bool m_IsActiveTouch;
	protected bool m_IsActiveTouchDialog;
	protected bool m_IsActiveTouchScreenButton;
	/// <summary>
	/// Gates whether a touch or mouse press raycasts for a TouchSprite.
	/// </summary>
	protected bool m_IsTouchAddSprite;
	public UnityEngine.Camera targetCamera;
	public Transform pointerSprite;
	public GameObject pointerSpriteMan;
	public Transform transform2D;
	public GameObject[] m_ExPointerSpriteMans;
	public Transform dropCurtain;
	public GameObject coreData;
	public SceneType sceneType;
	/// <summary>
	/// A held mouse button reports Moved when the cursor moved more than this many pixels since the
	/// last sample, and Stationary otherwise; the check compares squared lengths.
	/// </summary>
	public float mouseDeadZone = 1.0f;

	protected SceneUpdate		mUpdateMethods;
	protected SceneType		m_NextScene;

	public SceneBuildType	m_BuildType;

	/// <summary>
	/// Screen size captured before an orientation change is requested; isScreenRotationOperation
	/// waits until both the width and the height differ from it.
	/// </summary>
	protected Vector2					m_OriginalScreenSize;
	private bool						m_NowScreenRotation;
	private ScreenOrientation			m_ReqScreenOrientation;

	protected GameData mGameData;
	protected DialogMan m_DialogMan;
	/// <summary>
	/// The two curtain objects built by _BuildDropCurtain; a rebuild destroys the previous occupant
	/// of each slot.
	/// </summary>
	private GameObject[] m_DropCurtain = new GameObject[2];

	/// <summary>
	/// A single last-seen mouse position shared by both mouse buttons.
	/// </summary>
	private Vector3	mLastMousePosition;
	private Vector3	mMousePositionDiff;

	/// <summary>
	/// Sprites that accepted a touch begin, kept without duplicates; mFingerIdList holds the finger
	/// ids, or the mouse button indexes, that started them.
	/// </summary>
	private List<TouchSprite>	mActiveSpriteList;
	private List<int>			mFingerIdList;

	///////////////
	//BGM
	///////////////
	public bool 		BGMFadeOut;			/* フェードアウト */
	/// <summary>
	/// When BGMFadeOut is set, _SceneChangePreparation fades the current BGM over this many
	/// seconds.
	/// </summary>
	public float		BGMFadeOutTime;		/* フェードアウト時間 */
	private bool		m_BGMFadeIn;
	private bool		m_BGMFadeOut;
	private float		m_FadeStep;
	/// <summary>
	/// m_PlayBGMType is the id used by play, stop, pause and fade. m_PreviousCreateBGMType is the
	/// id of the sound currently created, or None; destroy and volume calls use it.
	/// </summary>
	private BGM_Type	m_PlayBGMType;
	private BGM_Type	m_PreviousCreateBGMType;

	#region Sound プロパティ系

	/// <summary>
	/// A FINISHED status also counts as playing; every other status returns false.
	/// </summary>
	public bool IsPlayBGM() {
		if(  ( BGMController.Manager.GetStatus( (int)m_PlayBGMType ) == SoundManager.STATUS_PLAYING )
		  || ( BGMController.Manager.GetStatus( (int)m_PlayBGMType ) == SoundManager.STATUS_FINISHED )
		  ){
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// 再生再生開始.
	/// </summary>
	public void PlayBGM(){
		// Plays whatever m_PlayBGMType holds, so SetBGM must run first.
		BGMController.Manager.StartSound( (int)m_PlayBGMType );	
	}

	/// <summary>
	/// 再生停止.
	/// </summary>
	public void StopBGM(){
		BGMController.Manager.StopSound( (int)m_PlayBGMType );
	}

	/// <summary>
	/// 再生一時停止.
	/// </summary>
	public void PauseBGM(){
		BGMController.Manager.Pause((int)m_PlayBGMType, true);
	}

	/// <summary>
	/// 再生フェードアウトする.
	/// </summary>
	/// <param name="_attenuationTime">フェードアウトする秒数.</param>
	public void FadeOutBGM( float	_attenuationTime ){
		BGMController.Manager.FadeOutSound( (int)m_PlayBGMType, _attenuationTime );
	}

	/// <summary>
	/// 再生フェードアウトする.
	/// </summary>
	public void FadeOutBGM( ){
		// Same as the overload above, with a fixed 1.5 second fade.
		BGMController.Manager.FadeOutSound( (int)m_PlayBGMType, 1.5f );
	}

	/// <summary>
	/// フェードイン再生開始する.
	/// </summary>
	public void FadeInBGM( ){
		BGMController.Manager.FadeStartSound( (int)m_PlayBGMType, 1.5f );
	}

	/// <summary>
	/// 指定されたBGMリソースのロード.
	/// </summary>
	/// <param name="_resType">BGMリソースタイプ.</param>
	public void SetBGMResource( BGMRes_Type _resType ) {
		BGMController.Manager.SetBGMResource( _resType );
	}

	/// <summary>
	/// 指定されているBGMリソースの破棄.
	/// </summary>
	public void ReleaseBGMResource(){
		// Clearing the record here means a later SetBGM will not try to destroy a sound that was
		// already released, and SetFadeVolume returns -1.
		m_PreviousCreateBGMType = BGM_Type.None;

		BGMController.Manager.Release();
	}

	/// <summary>
	/// BGMの破棄.
	/// </summary>
	public void ReleaseBGM(){
		// Afterwards the record is None, so SetFadeVolume returns -1 until the next SetBGM.
		BGMController.Manager.DestroySound( (int)m_PreviousCreateBGMType );
		m_PreviousCreateBGMType = BGM_Type.None;
	}

	/// <summary>
	/// 再生BGM設定.
	/// </summary>
	/// <param name="_BGMType">BGMタイプ.</param>
	/// <param name="_isSceneBGM">SceneBGMならば<c>true</c>.</param>
	public void SetBGM( BGM_Type _BGMType, bool _isSceneBGM ){
		// Destroys the sound created last before creating the new one, so at most one sound
		// created through these methods exists at a time; calling again with the same type
		// recreates it.
		if( m_PreviousCreateBGMType != BGM_Type.None ){
			BGMController.Manager.DestroySound( (int)m_PreviousCreateBGMType );
			m_PreviousCreateBGMType = BGM_Type.None;
		}
		BGMController.Manager.CreateSound( (int)_BGMType, _isSceneBGM );
		// After this, both ids name the new type, so playback and volume calls act on the same
		// sound.
		m_PlayBGMType = _BGMType;
		m_PreviousCreateBGMType = _BGMType;	//直前に生成されたBGM
	}

	/// <summary>
	/// BGMのボリューム変更
	/// </summary>
	/// <returns>フェード番号　-1の場合はm_PlayBGMTypeにサウンドが存在していない事になる.</returns>
	/// <param name="volume">設定後のボリューム.</param>
	/// <param name="fadeTime">目標ボリュームになるまでの変化時間（秒）.</param>
	public int SetFadeVolume( float volume, float fadeTime = 0.0f ) {
		// Returns -1 when no sound has been created; otherwise returns the controller's result
		// unchanged. A fadeTime of 0 is the default.
		if( m_PreviousCreateBGMType == BGM_Type.None ) {
			return -1;
		}
		return BGMController.Manager.SetFadeVolume( (int)m_PreviousCreateBGMType, volume, fadeTime );
	}
	#endregion

	private bool		mPrevCanSound;

	protected void		SelfAwake( ScreenOrientation _ScreenOrientation ){
		//コアデータを取得
		GameObject	_GameObject	= GameObject.Find( "Core Data" );
		if( _GameObject != null ){
			coreData	= _GameObject;
		} else {
			_GameObject	= new GameObject( "Core Data" );
			_GameObject.AddComponent<CoreData>();
			coreData	= _GameObject;
			//コアデータのゲームオブジェクトをデストロイし無いようにする
			DontDestroyOnLoad( _GameObject );
		}
		// Written again on every scene's awake, so the most recently awoken scene's build type
		// wins.
		CoreData.BuildType	= m_BuildType;

		// Starts false and is set from _BuildDropCurtain's result, either right away or after the
		// rotation completes.
		UICamera.s_Fiting			= false;
		m_ReqScreenOrientation		= _ScreenOrientation;
		// If the orientation must change, the current size is saved and the curtain build is
		// deferred to isScreenRotationOperation, which waits for the reported size to change.
		if( Screen.orientation != m_ReqScreenOrientation ){
			m_OriginalScreenSize.x	= Screen.width;
			m_OriginalScreenSize.y	= Screen.height;
			Screen.orientation		= _ScreenOrientation;
			m_NowScreenRotation		= true;
		} else {
			UICamera.s_Fiting	= _BuildDropCurtain( m_ReqScreenOrientation );
		}

		//ダイアログ初期化
		m_DialogMan			= gameObject.AddComponent<DialogMan>();
		Vector3				_Position	= new Vector3( 320.0f, -480.0f, ScreenZ_Dialog );
		// Registers CallDialogDelegate as the callback, so subclasses receive dialog results by
		// overriding it.
		m_DialogMan.Initalize( CallDialogDelegate, transform, ref _Position );
	}

	void Awake () {
		m_this = this;
		// Passing the current orientation means a plain scene keeps whatever orientation the
		// device already has.
		SelfAwake( Screen.orientation );
	}

	void Start( ) {
		// The lists are created here rather than in Awake; CheckTouch and OnDestroy both use them,
		// and Unity runs Start before the first Update.
		mActiveSpriteList	= new List<TouchSprite>();
		mFingerIdList		= new List<int>();
		Initialize();
	}

	void OnDestroy(){
		// The subclass hook runs first, while the dialog manager and the curtains still exist.
		_OnDestroy();

		Destroy( m_DialogMan );
		m_DialogMan			= null;

		// The loop count of 2 matches the length of m_DropCurtain.
		for( int i = 0; i < 2; i++ ){
			if( m_DropCurtain[i] != null ){
				GameObject.Destroy( m_DropCurtain[i] );
				m_DropCurtain[i]	= null;
			}
		}
		mFingerIdList.Clear();
		mFingerIdList		= null;
		mActiveSpriteList.Clear();
		mActiveSpriteList	= null;
	}

	protected virtual void _OnDestroy(){
	}

	public DialogMan DlgMan{
		get{
			return m_DialogMan;
		}
	}
	
	// Update is called once per frame
	void Update () {
		SelfUpdate();
	}

	/// <summary>
	/// シーンの更新処理を行います
	/// </summary>
	void FixedUpdate() {
		SelfFixedUpdate();
	}

	/// <summary>
	/// Runs input, then store events, then the rotation check; an override must call the base
	/// method to keep all three.
	/// </summary>
	public virtual void SelfUpdate()
	{
		CheckTouch();

		UpdateAppPurchase();

		isScreenRotationOperation();

	}
	public virtual void SelfFixedUpdate()
	{
	}

	/// <summary>
	/// Same preparation as the overload below, followed by a screen fade of fade_time seconds.
	/// </summary>
	protected void SceneChangePreparation(float fade_time , SceneType next_scene)
	{
		_SceneChangePreparation(next_scene);

		// フェードアウト指定
		Fade.Instance.FadeOut( fade_time );
	}
	protected void SceneChangePreparation(SceneType next_scene)
	{
		_SceneChangePreparation(next_scene);
	}

	private void _SceneChangePreparation(SceneType next_scene)
	{
		// Only the general touch flag is cleared; the dialog and screen-button flags keep whatever
		// they were, so those inputs can still be processed.
		IsActiveTouch	= false;

		//BGM正常フェードアウト
		if( BGMFadeOut ) {
			BGMController.Manager.FadeOutSound( (int)m_PlayBGMType, BGMFadeOutTime );
		}

		//次のシーンを記録
		m_NextScene = next_scene;
	}

	/// <summary>
	/// 次のシーンの取得.
	/// </summary>
	/// <returns>The scene.</returns>
	protected SceneType		NextScene() {
		return m_NextScene;
	}

	/// <summary>
	/// Returns true while still waiting for a requested rotation. On a device, the curtains are
	/// built once both dimensions differ from the saved size, for example from 640x960 to 960x640.
	/// In the Windows editor they are built on the first call.
	/// </summary>
	protected bool isScreenRotationOperation()
	{
		if( m_NowScreenRotation ) {
			if( Application.platform != RuntimePlatform.WindowsEditor ) {
				if( (Screen.width != m_OriginalScreenSize.x) && (Screen.height != m_OriginalScreenSize.y) ) {
					UICamera.s_Fiting	= _BuildDropCurtain( m_ReqScreenOrientation );
					m_NowScreenRotation	= false;
				}
			} else {
				UICamera.s_Fiting	= _BuildDropCurtain( m_ReqScreenOrientation );
				m_NowScreenRotation	= false;
			}
		}

		return m_NowScreenRotation;
	}

	/// <summary>
	/// Builds two curtains covering the gap between a reference frame and the device screen. In
	/// portrait the frame is 640x960 (aspect 0.667). On a 1080x1920 screen (aspect 0.5625): 480 /
	/// (0.5625 / 0.667) = 568.9, so the offset is 88.9, the curtains are Up/Down and the method
	/// returns true. On a 1536x2048 screen (aspect 0.75): 480 / 1.125 = 426.7, which is negative
	/// after subtracting, so the curtains become Left/Right with offset (1536 * 960 / 2048 - 640) /
	/// 2 = 40, and it returns false.
	/// </summary>
	protected bool _BuildDropCurtain( ScreenOrientation _ScreenOrientation ){
		bool		_IsFiting	= false;
		 if( dropCurtain != null ){
			Rect		frameRect					= new Rect( 0.0f , 0.0f , 640.0f , 960.0f );
			if( m_BuildType == SceneBuildType.iPhone5 ){
				frameRect	= new Rect( 0.0f , 0.0f , 640.0f , 1136.0f );
			}
			DropCurtain.DropCurtainType	_up		= DropCurtain.DropCurtainType.Up;
			DropCurtain.DropCurtainType	_down	= DropCurtain.DropCurtainType.Down;
			// In landscape the frame is swapped to 960x640 and the curtains start as Left/Right.
			if( _ScreenOrientation == ScreenOrientation.LandscapeLeft ) {
				float		_tmp		= frameRect.height;
				frameRect.height	= frameRect.width;
				frameRect.width		= _tmp;
				_up		= DropCurtain.DropCurtainType.Left;
				_down	= DropCurtain.DropCurtainType.Right;
			}
			float		frameAspect				= frameRect.width / frameRect.height;
			float		deviceAspect			= (float) Screen.width / (float) Screen.height;

			//アスペクトが違うので幅調整
			if( frameAspect != deviceAspect ){
				float			frameHarfHeight			= frameRect.height / 2.0f;
				float			deviceMaxCheck			= frameHarfHeight / ( deviceAspect / frameAspect );
				float			_offsetSubject			= deviceMaxCheck - frameHarfHeight;

				//液晶がでかすぎる
				if( _offsetSubject < 0 ){
					if( _ScreenOrientation != ScreenOrientation.LandscapeLeft ){
						_up		= DropCurtain.DropCurtainType.Left;
						_down	= DropCurtain.DropCurtainType.Right;
					}
					_offsetSubject		= (float)Screen.width * ( frameRect.height / Screen.height ) - frameRect.width;
					_offsetSubject		/= 2.0f;
					frameAspect			= deviceAspect;
					deviceMaxCheck		= frameHarfHeight;
				}
				else {
					// Otherwise the device is relatively taller; the frame fits the width, and the
					// bars go above and below even in landscape.
					_IsFiting	= true;
					//横持ちであれば
					if( _ScreenOrientation == ScreenOrientation.LandscapeLeft ) {
						_up		= DropCurtain.DropCurtainType.Up;
						_down	= DropCurtain.DropCurtainType.Down;
					}
				}

				GameObject		_newObj;
				DropCurtain		_scriptPointer;
				
				// Each new curtain is parented under transform2D and replaces the previous one in
				// its slot, which is destroyed only after the new one exists.
				Transform	_tmp		= (Transform)Instantiate( dropCurtain );
				_newObj					= _tmp.gameObject;
				_newObj.transform.parent	= transform2D;
				_scriptPointer			= _newObj.GetComponent<DropCurtain>();
				_scriptPointer.Initalize( _up, frameRect, _offsetSubject );
				if( m_DropCurtain[0] != null ){
					GameObject.Destroy( m_DropCurtain[0] );
					m_DropCurtain[0]	= null;
				}
				m_DropCurtain[0]	= _newObj;
				
				_tmp		= (Transform)Instantiate( dropCurtain );
				_newObj					= _tmp.gameObject;
				_newObj.transform.parent	= transform2D;
				_scriptPointer			= _newObj.GetComponent<DropCurtain>();
				_scriptPointer.Initalize( _down, frameRect, _offsetSubject );
				if( m_DropCurtain[1] != null ){
					GameObject.Destroy( m_DropCurtain[1] );
					m_DropCurtain[1]	= null;
				}
				m_DropCurtain[1]	= _newObj;
			}
		}

		return _IsFiting;
	}

	public virtual ModelCamera GetModelCamera()
	{
		// Looks the object up by name on every call; returns null when there is no such object or
		// it has no ModelCamera.
		GameObject game_object = GameObject.Find("MainCamera");

		if(game_object != null)
		{
			ModelCamera model_camera = game_object.GetComponent<ModelCamera>();
			return model_camera;
		}

		return null;
	}

	public virtual UICamera GetUICamera()
	{
		// targetCamera must be assigned, or this throws.
		UICamera ui_camera = targetCamera.GetComponent<UICamera>();
		return ui_camera;
	}

	/// <summary>
	/// 背景カメラの参照
	/// </summary>
	/// <returns></returns>
	public virtual UnityEngine.Camera GetBGCamera()
	{
		ModelCamera model_camera = GetModelCamera();

		if(model_camera != null)
		{
			return model_camera.bgCamera;
		}
		return null;
	}

	public bool IsActiveTouch
	{
		get{
			return	m_IsActiveTouch;
		}
		set{
			m_IsActiveTouch	= value;
		}
	}

	public bool IsTouchAddSprite{
		get{
			return	m_IsTouchAddSprite;
		}
		set{
			m_IsTouchAddSprite	= value;
		}
	}

	/// <summary>
	/// ダイアログのタッチの可否を設定.
	/// </summary>
	/// <value><c>true</c> if this is active touch dialog; otherwise, <c>false</c>.</value>
	public bool IsActiveTouchDialog{
		get{
			return	m_IsActiveTouchDialog;
		}
		set{
			m_IsActiveTouchDialog	= value;
		}
	}

	/// <summary>
	/// タッチスクリーンボタンのタッチの可否を設定.
	/// </summary>
	/// <value><c>true</c> if this is active touch screen button; otherwise, <c>false</c>.</value>
	public bool IsActiveTouchScreenButton{
		get{
			return	m_IsActiveTouchScreenButton;
		}
		set{
			m_IsActiveTouchScreenButton	= value;
		}
	}

	private void CheckTouch(){

		// Android and iPhone read touches; every other platform, editors included, reads the
		// mouse.
		if (targetCamera != null && ( m_IsActiveTouch || m_IsActiveTouchDialog || m_IsActiveTouchScreenButton) ) {
			switch (Application.platform) {
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				TouchCheckTouch();
				break;
			default:
				//Androidエミュレーターでもマウスとして判定する
				TouchCheckMouse ();
				break;
			}
		}
	}

	/// <summary>
	/// For each touch: a Began touch is hit-tested first and gets a pointer effect, then every
	/// touch runs the focus check, then the Moved, Stationary, Ended or Canceled phase is
	/// forwarded. Began itself sends no phase message.
	/// </summary>
	private void TouchCheckTouch(){
		for( int i=0;i<Input.touchCount;i++ ){
			Touch touch = Input.touches[i];
			if(touch.phase == TouchPhase.Began) {
				//開始時の処理
				BeginTouchCheckTouch( touch );

				if(pointerSpriteMan != null && pointerSprite != null && transform2D != null) {
					//動的にインスタンス化
					DrawPointerSprite( touch.position );
				}
			}
			
			SpriteFocusCheck( touch.position , touch.fingerId , Input.touchCount );
			switch (touch.phase){
			case TouchPhase.Moved:
				SendMovedMessage( touch.position , touch.fingerId, Input.touchCount );
				break;
			case TouchPhase.Stationary:
				SendStationaryMessage( touch.position , touch.fingerId , Input.touchCount );
				break;
			case TouchPhase.Ended:
				SendEndedMessage( touch.position , touch.fingerId , Input.touchCount );
				break;
			case TouchPhase.Canceled:
				SendCanceledMessage( touch.position , touch.fingerId , Input.touchCount);
				break;
			}
		}

	}
	
	/// <summary>
	/// Returns true only when the hit sprite became active after TouchBegan; that sprite and the
	/// finger are then tracked. Multi-touch sprites also receive the finger id.
	/// </summary>
	private bool BeginTouchCheckTouch( Touch touch ){
		bool _Endblc	= false;
		if( IsTouchAddSprite ) {
			Ray ray2d = targetCamera.ScreenPointToRay(touch.position);
			TouchSprite touchSprite = GetHitSprite(ray2d);
			//ヒットしたスプライトが存在した場合
			if(touchSprite != null) {
				if(touchSprite.isTouch ) {
					if(touchSprite.isMultiTouch == false) {
						touchSprite.TouchBegan(touch.position);
						if(touchSprite.IsActive){
							AddActiveSprite(touchSprite);
							AddFingerID(touch.fingerId);
							_Endblc	= true;
						}
					} else {
						touchSprite.TouchBegan(touch.position,touch.fingerId);
						if(touchSprite.IsActive){
							AddActiveSprite(touchSprite);
							AddFingerID(touch.fingerId);
							_Endblc	= true;
						}
					}
				}
			}
		}

		return _Endblc;
	}

	/// <summary>
	/// Mouse buttons 0 and 1 stand in for finger ids 0 and 1. Only the left button draws the
	/// pointer effect.
	/// </summary>
	private void TouchCheckMouse () {
		if ( Input.GetMouseButtonDown( 0 ) && pointerSpriteMan != null && pointerSprite != null && transform2D != null ) { 
			//動的にインスタンス化
			DrawPointerSprite( Input.mousePosition );
		}

		//押されている(長押し)ボタンを数える
		int i;
		// n counts the buttons pressed down this frame and is passed on as the touch count.
		int n	= 0;
		for(  i=0; i<2; i++ ) {
			if( Input.GetMouseButtonDown(i) ) {
				n++;
			}
		}

		for( i=0; i<2; i++ ) {
			//該当するマウスボタンが押された
			if( Input.GetMouseButtonDown(i) ) {
				BeginTouchCheckMouse( i );
			} else {
				//該当するマウスボタンが離された
				if( Input.GetMouseButtonUp(i) ) {
					SendEndedMessage( Input.mousePosition , i , n);
				} else {
					//該当するマウスボタンが押されている
					if( Input.GetMouseButton(i) ) {
						SpriteFocusCheck( Input.mousePosition, i, n );
						// The difference is measured against the last sample, not the press
						// position, so a slow drag under the dead zone each frame keeps reporting
						// Stationary. When both buttons are held, button 1 is checked after button
						// 0 has already updated the sample, so it sees no movement.
						mMousePositionDiff	= mLastMousePosition - Input.mousePosition;
						if( mMousePositionDiff.sqrMagnitude > ( mouseDeadZone * mouseDeadZone ) ){
							SendMovedMessage( Input.mousePosition , i , n);
						}
						else {
							SendStationaryMessage( Input.mousePosition , i , n);
						}
						mLastMousePosition	= Input.mousePosition;
					}
				}
			}
		}
	}

	/// <summary>
	/// mLastMousePosition is reset on press only when sprite hit testing is enabled.
	/// </summary>
	private bool BeginTouchCheckMouse( int id_btn )
	{
		bool		_Endblc	= false;
		if( IsTouchAddSprite ) {
			Ray ray2d = targetCamera.ScreenPointToRay(Input.mousePosition);	//マウスの位置から放射された光線（2Dカメラから見たマウスの位置）
			TouchSprite touchSprite = GetHitSprite(ray2d);					//光線にあたった物を探す
			if(touchSprite != null ) {										//あたったらスプライトオブジェクトを返す
				if(touchSprite.isTouch){
					if(touchSprite.isMultiTouch) {							//TouchをMultiTouchで動作させます
						touchSprite.TouchBegan(Input.mousePosition,id_btn);	//そして、そのButton情報を渡します。
					}else{
						touchSprite.TouchBegan(Input.mousePosition);		//通常のTouchはButton情報を送りません。
					}
					if(touchSprite.IsActive){
						AddActiveSprite(touchSprite);
						AddFingerID(id_btn);							//どのButtonかを渡してもらうためにFingerID情報に変更します
						_Endblc	= true;
					}
				}
			}
			mLastMousePosition		= Input.mousePosition;
		}

		return _Endblc;
	}

	//タッチ位置にポインタを描画
	private void DrawPointerSprite( Vector3 pos ) {
		//生成上限数の範囲内ならば
		if( PointerSprite.sCounter < 4 ) {
			PointerSprite.sCounter++;
			Vector3				pointpos		= targetCamera.ScreenToWorldPoint( pos );	//マウス位置を簡易化してベクトルとする
			// Moves the converted point one world unit along +z.
			pointpos.z++;
			//マウス位置を描画
			Transform			_tmptransform	= (Transform)Instantiate( pointerSprite, pointpos, Quaternion.identity );
			GameObject			_newObject		= _tmptransform.gameObject;
			TouchSprite			_newTouchSprite	= _newObject.GetComponent<TouchSprite> ();
			_newTouchSprite.parentManager		= pointerSpriteMan.GetComponent<SpriteManager01> ();
			_tmptransform.parent				= transform2D;
		}
	}

	//指定したマネージャでタッチ位置にポインタを描画
	private void _DrawPointerSprite( Vector3 _pos, SpriteManager01 _man ) {
		//生成上限数の範囲内ならば
		if( PointerSprite.sCounter < 4 ) {
			PointerSprite.sCounter++;
			Vector3				pointpos		= targetCamera.ScreenToWorldPoint( _pos );	//マウス位置を簡易化してベクトルとする
			pointpos.z++;
			//マウス位置を描画
			Transform			_tmptransform	= (Transform)Instantiate( pointerSprite, pointpos, Quaternion.identity );
			GameObject			_newObject		= _tmptransform.gameObject;
			TouchSprite			_newTouchSprite	= _newObject.GetComponent<TouchSprite> ();
			_newTouchSprite.parentManager		= _man;
			_tmptransform.parent				= transform2D;
		}
	}


	/// <summary>
	/// Draws only when the array has at least one entry per ExPointerSpriteType value (three); the
	/// entry at the type's index must carry a SpriteManager01.
	/// </summary>
	protected void DrawExPointerSprite( Vector3 _pos , ExPointerSpriteType _type ) {
		if( m_ExPointerSpriteMans != null && m_ExPointerSpriteMans.Length >= Enum.GetValues( typeof( ExPointerSpriteType ) ).Length ) {
			_DrawPointerSprite( _pos , m_ExPointerSpriteMans[ (int)_type ].GetComponent<SpriteManager01>() );
		}
	}

	//Ray情報からヒットしたスプライトを得ます
	public TouchSprite GetHitSprite(Ray _ray) {
		int	_layerMask	= 0;
		if( m_IsActiveTouchDialog ){
			_layerMask	|= ( 1 << ( LayerMask.NameToLayer( "GUI1" ) & 31 ) );
		} else {
			_layerMask	|= ( 1 << ( LayerMask.NameToLayer( "GUI0" ) & 31 ) );
			if( m_IsActiveTouchScreenButton ){
				_layerMask	|= ( 1 << ( LayerMask.NameToLayer( "TouchScreen" ) & 31 ) );
			}
		}
		TouchSprite		touchSprite	= null;
		RaycastHit[]	hit			= Physics.RaycastAll( _ray, targetCamera.farClipPlane, _layerMask );
		if( hit != null && hit.Length >= 1 ) {
			//ソートの種類を設定
			System.Collections.IComparer myComparer	= new RaycastHitComparer();
			Array.Sort( hit, myComparer );
			touchSprite	= hit[0].collider.gameObject.GetComponent<TouchSprite>();
		}
		hit	= null;

		return	touchSprite;
	}
	

	/// <summary>
	/// Equality is by reference; returns false, adding nothing, when the sprite is already tracked.
	/// </summary>
	private bool AddActiveSprite( TouchSprite newSprite )
	{
		foreach( TouchSprite sprite	in mActiveSpriteList ){
			if( sprite == newSprite ){
				return false;
			}
		}
		
		mActiveSpriteList.Add( newSprite );
		
		return true;
	}
	
	/// <summary>
	/// Returns false, adding nothing, when the id is already tracked.
	/// </summary>
	private bool AddFingerID( int id )
	{
		foreach( int fingerId in mFingerIdList ){
			if(fingerId == id)
			{
				return false;
			}
		}
		mFingerIdList.Add(id);
		
		return true;
	}
	
	/// <summary>
	/// Sent to every tracked sprite, whichever finger moved.
	/// </summary>
	private void SendMovedMessage( Vector3 touchPos , int fingerId , int touchCount )
	{
		foreach( TouchSprite sprite	in mActiveSpriteList ){

			if( sprite.IsTouch && sprite.IsDraw ) {
				//タッチ座標の正誤を判定するのは、各スプライトでするものとする。
				if(sprite.isMultiTouch) {
					sprite.TouchMoved(touchPos,fingerId);
				} else {
					sprite.TouchMoved(touchPos);
				}
			}
		}
	}
	
	private void SendStationaryMessage( Vector3 touchPos,int fingerId , int touchCount )
	{
		foreach( TouchSprite sprite	in mActiveSpriteList ){
			if( sprite.IsTouch && sprite.IsDraw ) {
				//タッチ座標の正誤を判定するのは、各スプライトでするものとする。
				if(sprite.isMultiTouch) {
					sprite.TouchStationary(touchPos,fingerId);
				} else {
					sprite.TouchStationary(touchPos);
				}
			}
		}
	}

	/// <summary>
	/// The lifted id is removed at most once, the first time a touchable, drawn sprite is met. For
	/// a multi-touch sprite, stillTouch is true when other ids remain. If no tracked sprite
	/// qualifies, the id stays in the list and the sprites are kept.
	/// </summary>
	private void SendEndedMessage( Vector3 touchPos, int fingerId , int touchCount )
	{
		foreach( TouchSprite sprite	in mActiveSpriteList ){

			//今までは、IsTouchのチェックをするやり方でアクティブスプライトを管理していた。
			//でもそれでは、Center領域は外れていても、Scale20領域の中にいると、Endedメッセージをスルーしてしまい、トラブルに。
			if( sprite.IsTouch && sprite.IsDraw ) {

				//このスプライトのタッチが今離されたfingerIdであった場合（、Endedメッセージを送ることになるので）、管理リストから削除
				foreach( int _fingerId	in mFingerIdList ){
					if( _fingerId == fingerId ){
						mFingerIdList.Remove( _fingerId );
						break;
					}
				}
				if(sprite.isMultiTouch) {
					bool	_stillTouch;
					//作成後、まだ一度も削除が繰り返されていなければ（リストの中身が空でない）、複数タッチ継続中　TRUE
					if( mFingerIdList.Count > 0 ){
						_stillTouch	= true;
					}else {
						_stillTouch	= false;
					}

					sprite.TouchEnded(touchPos,fingerId,_stillTouch);
				} else {
					sprite.TouchEnded(touchPos);
				}
			}
		}

		//タッチが全て離されたら、管理リストをクリア
		if( mFingerIdList.Count == 0 ){
			mActiveSpriteList.Clear();
		}
	}
	
	/// <summary>
	/// A cancel from any finger ends every tracked touch, because both lists are cleared
	/// afterwards.
	/// </summary>
	private void SendCanceledMessage( Vector3 touchPos , int fingerId , int touchCount)
	{
		//イベント中の全アクティブスプライトを捜査
		foreach( TouchSprite sprite	in mActiveSpriteList ) {
			if( sprite.IsTouch && sprite.IsDraw ) {
				if(sprite.isMultiTouch) {
					sprite.TouchCanceled(touchPos,fingerId);
				} else {
					sprite.TouchCanceled(touchPos);
				}
			}
		}
		
		mActiveSpriteList.Clear();
		mFingerIdList.Clear();
	}
	
	/// <summary>
	/// Walks the list backwards so RemoveAt does not skip entries. Sprites flagged IsTouchCansel
	/// are canceled at once. Other sprites are canceled only when focus checking is on and the ray
	/// misses their BoxCollider, which must exist. A removed sprite's finger id stays in
	/// mFingerIdList.
	/// </summary>
	private void SpriteFocusCheck( Vector3 touchPos , int fingerId , int touchCount)
	{
		Ray ray2d = targetCamera.ScreenPointToRay(touchPos);		//マウスの位置から放射された光線（2Dカメラから見たマウスの位置）

		for( int i = (mActiveSpriteList.Count-1) ; i >= 0 ; i-- ) {
			TouchSprite	_sprite		= mActiveSpriteList[i];

			//タッチ対象でなければ、次へ
			if( ! _sprite.IsTouch ){
				continue;
			}
			//描画中でなければ、次へ
			if( ! _sprite.IsDraw ){
				continue;
			}

			//マルチタッチ移行しているスプライトの場合
			if( _sprite.isMultiTouch ){
				continue;
			}

			//キャンセル対象でないスプライトの場合
			if( !_sprite.IsTouchCansel ){
				//フォーカスのコライダーチェックをしないなら、次へ。
				if( ! _sprite.IsFocusColliderCheck ){
					continue;
				}
				RaycastHit _outRaycastHit;
				bool	_IsTouchCollider	= _sprite.GetComponent< BoxCollider >().Raycast( ray2d, out _outRaycastHit, targetCamera.farClipPlane );
				//まだ当っているなら、次へ。
				if( _IsTouchCollider ){
					continue;
				}
			}

			//clicked did not hit the sprite.. cancel it.
			if( _sprite.isMultiTouch ){
				_sprite.TouchCanceled(touchPos,fingerId);
			} else {
				_sprite.TouchCanceled(touchPos);
			}

			mActiveSpriteList.RemoveAt(i);
		}
	}

	public void RequestTouchCanceled( TouchSprite _sprite ){
	}


	/// <summary>
	/// Lets a caller run the begin hit test for one finger or button outside Update, under the same
	/// flag gate; returns false when that finger is not currently touching.
	/// </summary>
	public bool ManualTouchFunc( int _finger ){

		if( targetCamera != null && ( m_IsActiveTouch || m_IsActiveTouchDialog || m_IsActiveTouchScreenButton) ) {
			switch( Application.platform ) {
				case RuntimePlatform.Android:
				case RuntimePlatform.IPhonePlayer:
					return ManualTouchCheckTouch( _finger );
				default:
					return ManualTouchCheckMouse( _finger );
			}
		}
		return false;
	}

	private bool ManualTouchCheckTouch( int _finger ){
		for( int i = 0; i < Input.touchCount; i++ ) {
			Touch		_touch	= Input.touches[i];
			if( _touch.fingerId == _finger ){
				return BeginTouchCheckTouch( _touch );
			}
		}
		return false;
	}

	private bool ManualTouchCheckMouse( int id_btn ){
		return BeginTouchCheckMouse( id_btn );
	}

	/// <summary>
	/// Both timers hold Time.realtimeSinceStartup seconds: the first from the first touch, the end
	/// from the latest move, end or cancel.
	/// </summary>
	public float				FirstInputTimer { get { return		mFirstInputTimer; } }
	public float				EndInputTimer { get { return		mEndInputTimer; } }
	float						mFirstInputTimer;
	float						mEndInputTimer;

	/// <summary>
	/// Thresholds for OffTriggerAction: at most 0.01 s is canceled, at most 0.20 s may be a flick,
	/// under 1.5 s may still be a tap, and a tap must move less than 60 units of
	/// EventMultiTouchCtrl.NowPosition.
	/// </summary>
	public float				fInputTimerTapCancel	= 1.5f;
	public float				fInputTimerFlick		= 0.20f;
	const float					fInputTimerCancel		= 0.01f;

	public float				DistanceTap { get { return		fDistanceTap; } }
	const float					fDistanceTap			= 60.0f;

	TouchControlSequence		mTouchSequence;
	Vector3[]					mTouchPos		= new Vector3[( int )TouchPosTYpe.Max];
	int[]						mFingerId		= new int[( int )FingerIDTYpe.Max];
	int							mIndexTouchPos;

	Vector3						mFirstTouchPos;		//Tapフリックを分離するために、初回のタッチ座標は、特別に知らなければならない。

	float						mTouchDistance;
	float						mCenterSize;
	
	/// <summary>
	/// Starts a gesture: both ring slots and the start position take the touch point, the second
	/// finger is cleared to -1, and the start time is recorded.
	/// </summary>
	private void TouchControlFirstCheckInit( int FingerId, Vector3 NowPosition ){
		mTouchSequence		= TouchControlSequence.FirstCheck;
		mFingerId[0]		= FingerId;
		mFingerId[1]		= -1;
		mTouchPos[0]		= NowPosition;
		mTouchPos[1]		= NowPosition;
		mFirstTouchPos		= NowPosition;
		mIndexTouchPos		= 0;

		mFirstInputTimer	= Time.realtimeSinceStartup;
	}

	/// <summary>
	/// 2本目のタッチであればピンチを開始する
	/// </summary>
	/// <returns><c>true</c>、ピンチに移行した.</returns>
	private bool CheckPinch( int FingerId, Vector3 NowPosition ){
		//最初のタッチと同じならピンチではない
		if( mFingerId[0] == FingerId ){
			return false;
		}
		//2本目のタッチが未登録ならば登録
		if( mFingerId[1] == -1 ){
			mPinchTRG		= false;
			mFingerId[1]	= FingerId;
			mTouchPos[2]	= NowPosition;
			mTouchPos[3]	= NowPosition;
			mCenterSize		= Vector3.Distance( mTouchPos[0], mTouchPos[2] );
			mTouchSequence	= TouchControlSequence.Pinch;
			return true;
		}
		return false;
	}

	/// <summary>
	/// タッチ終了時に、タップかフリックかを判定する
	/// </summary>
	private TouchControlSequence OffTriggerAction( EventMultiTouchCtrl _event ){
		float	_inputTime	= mEndInputTimer - mFirstInputTimer;

		//短すぎる入力はキャンセル
		if( _inputTime <= fInputTimerCancel ){
			return TouchControlSequence.Cancel;
		}

		//フリック判定時間内
		if( _inputTime <= fInputTimerFlick ){
			Vector3	_endPos		= _event.NowPosition;
			Vector3	_startPos	= mFirstTouchPos;
			// Zeroing z makes the distance depend on x and y only.
			_endPos.z		= 0.0f;
			_startPos.z		= 0.0f;
			mTouchDistance	= Vector3.Distance( _endPos, _startPos );
			//移動距離が短ければタップ
			if( fDistanceTap > mTouchDistance ){
				OnTap( mFirstTouchPos );
				return TouchControlSequence.Tap;
			}
			float	_power		= mTouchDistance / _inputTime;
			Vector3	_direction	= Vector3.Normalize( _endPos - _startPos );
			// True whenever the x direction is zero or positive; all three OnFlick overloads are
			// then called in turn.
			bool	_isLeft		= !( _direction.x < 0.0f );
			OnFlick( _isLeft, _power );
			OnFlick( _isLeft, _power, mFirstTouchPos );
			OnFlick( _isLeft, _power, mFirstTouchPos, _event.NowPosition );
			return TouchControlSequence.Flick;
		}

		//タップキャンセル時間内
		if( _inputTime < fInputTimerTapCancel ){
			Vector3	_endPos		= _event.NowPosition;
			Vector3	_startPos	= mFirstTouchPos;
			_endPos.z		= 0.0f;
			_startPos.z		= 0.0f;
			mTouchDistance	= Vector3.Distance( _endPos, _startPos );
			if( fDistanceTap > mTouchDistance ){
				OnTap( mFirstTouchPos );
				return TouchControlSequence.Tap;
			}
		}

		return TouchControlSequence.None;
	}

	/// <summary>
	/// Makes a Stationary event run _onPinch only once per pinch; CheckPinch resets it.
	/// </summary>
	bool		mPinchTRG=false;
	/// <summary>
	/// Must be fed events by its caller; Update does not call it. The sequence starts at Standby,
	/// the enum's zero value. Each Ended or Canceled that finishes a gesture returns it to Standby.
	/// </summary>
	public void TouchControl( EventMultiTouchCtrl _event ){
		switch( mTouchSequence ) {
			case TouchControlSequence.Standby:
				if( _event.Phase == TouchPhase.Began ) {
					//基本情報の更新
					TouchControlFirstCheckInit( _event.FingerId, _event.NowPosition );
				}
				break;

			case TouchControlSequence.FirstCheck:
				//Cansel
				if( _event.Phase == TouchPhase.Canceled ) {
					mTouchSequence	= TouchControlSequence.Standby;
					break;
				}
				//Began
				else if( _event.Phase == TouchPhase.Began ) {
                    // A new Began while only one touch exists restarts the gesture; with more
                    // touches it is tried as a pinch.
                    if (Input.touchCount == 1) {
                        //基本情報の更新
                        TouchControlFirstCheckInit(_event.FingerId, _event.NowPosition);
                    }
                    //このタッチは、ピンチに聞く。
					else if( CheckPinch( _event.FingerId, _event.NowPosition ) ) {
					}
					break;
				}
				//Ended
				else if( _event.Phase == TouchPhase.Ended ) {
					// Releasing any finger before the first move classifies the touch as tap,
					// flick or nothing.
					mEndInputTimer		= Time.realtimeSinceStartup;
					OffTriggerAction( _event );
					mTouchSequence		= TouchControlSequence.Standby;
					break;
				}
				//Moved
				else if( _event.Phase == TouchPhase.Moved ) {
					//最初のタッチがあったインデックスならば
					if( mFingerId[0] == _event.FingerId ) {
						//タイミング記録　今から最後までの時間を記録するので。
						mEndInputTimer		= Time.realtimeSinceStartup;
						//正常な移動なので、正常にドラッグフェーズへ
						mTouchSequence		= TouchControlSequence.Drag;

						// OnDrag receives the cached start point. The index then toggles 0→1 or
						// 1→0 through "& 1", the new point is stored there, and ContinueDrag
						// receives it.
						OnDrag( mTouchPos[ mIndexTouchPos ] );

						//キャッシュ情報と更新
						mIndexTouchPos++;
						mIndexTouchPos		&= 1;
						mTouchPos[ mIndexTouchPos ]	= _event.NowPosition;

						ContinueDrag( mTouchPos[ mIndexTouchPos ] );
					}
					//このタッチは、ピンチに聞く。
					else if( CheckPinch( _event.FingerId, _event.NowPosition ) ) {
					}
				}
			break;

			case TouchControlSequence.Drag:

				//ピンチとの重複を確認
				if( _event.Phase == TouchPhase.Began && CheckPinch( _event.FingerId, _event.NowPosition ) ) {
					//タイミング記録　
					mEndInputTimer		= Time.realtimeSinceStartup;
					//前のフェーズを終了。内容は、初期値が同じなので、重複で送る。
					OffDrag( _event.NowPosition );
					break;
				}

				//最初に送ったFingerIDが途中でUpされた場合の処理
				if( mFingerId[0] == _event.FingerId ) {
					//Cansel
					if( _event.Phase == TouchPhase.Canceled ) {
						//タイミング記録　
						mEndInputTimer		= Time.realtimeSinceStartup;

						//キャッシュ情報と更新
						OffDrag( mTouchPos[ mIndexTouchPos ] );

						//最初に戻ります。
						mTouchSequence			= TouchControlSequence.Standby;
					}

					//Ended
					else if( _event.Phase == TouchPhase.Ended ) {
						//タイミング記録　
						mEndInputTimer		= Time.realtimeSinceStartup;

						//キャッシュ情報と更新
						mTouchPos[ mIndexTouchPos ]	= _event.NowPosition;
						OffDrag( mTouchPos[ mIndexTouchPos ] );
						OffTriggerAction( _event );

						//最初に戻ります。
						mTouchSequence			= TouchControlSequence.Standby;
					}
					//Moved
					else if( _event.Phase == TouchPhase.Moved ) {
						//タイミング記録　移動している時も
						mEndInputTimer		= Time.realtimeSinceStartup;

						//キャッシュ情報と更新
						mIndexTouchPos++;
						mIndexTouchPos		&= 1;
						mTouchPos[ mIndexTouchPos ]	= _event.NowPosition;
						ContinueDrag( mTouchPos[ mIndexTouchPos ] );
					}
				}
				//このタッチは、ピンチに聞く。
				else if( CheckPinch( _event.FingerId , _event.NowPosition) ) {
					//タイミング記録　
					mEndInputTimer		= Time.realtimeSinceStartup;

					//キャッシュ情報と更新
					OffDrag( _event.NowPosition );
					break;
				}
			break;

			//=============================================
			case TouchControlSequence.Pinch:

				//フリックしたFingerIDが離された、Cansel
				if( _event.Phase == TouchPhase.Canceled ) {
					int			_indexOf	= 0;
					int			_indexTo	= 1;
					if( mFingerId[_indexOf] == _event.FingerId ||  mFingerId[_indexTo] == _event.FingerId ) {
						OffPinch();

						// ピンチモードが存在したが、終了　ｔｒｇさせない為には、ここで開始シーケンスを変更する
						mTouchSequence		= TouchControlSequence.Standby;
					}
				}

				//フリックしたFingerIDが離された、Ended
				else if( _event.Phase == TouchPhase.Ended ) {
					OffPinch();

					// ピンチモードが存在したが、終了　ｔｒｇさせない為には、ここで開始シーケンスを変更する
					mTouchSequence		= TouchControlSequence.Standby;
				}
				else if( _event.Phase == TouchPhase.Moved ) {
					_onPinch( _event );
				}
				else if( _event.Phase == TouchPhase.Stationary && ! mPinchTRG ) {
					_onPinch( _event );
					mPinchTRG	= true;
				}
			break;
		}
	}

	/// <summary>
	/// Events from unregistered fingers are ignored. OnPinch first receives the change in finger
	/// distance since the last call, for example +30 when the distance goes from 100 to 130, then
	/// the first finger's start point and the second finger's current point.
	/// </summary>
	private void _onPinch( EventMultiTouchCtrl _event ){
		bool _IsFirst	= true;
		if( mFingerId[0] == _event.FingerId ) {
			//FirstならFalse
			mTouchPos[1]	= _event.NowPosition;
			_IsFirst		= false;
		}
		else if( mFingerId[1] == _event.FingerId ) {
			//FirstならFalse
			mTouchPos[3]	= _event.NowPosition;
			_IsFirst		= false;
		}

		if( ! _IsFirst ) {
			//距離
			float	_newSize		= Vector3.Distance( mTouchPos[1] , mTouchPos[3] );
			OnPinch( mTouchPos[0] , _newSize - mCenterSize );
			OnPinch( mTouchPos[0] , mTouchPos[3] );

			mCenterSize		= _newSize;
		}
	}


	protected virtual void OnPress(Vector3 pos) {}
	protected virtual void OnTap(Vector3 pos) {}
	protected virtual void OffTRG(Vector3 pos) {}
	protected virtual void OnFlick(bool isLeft,float power) {}
	protected virtual void OnFlick(bool isLeft,float power,Vector3 pos) {}
    protected virtual void OnFlick(bool _isLeft, float _power, Vector3 _pos, Vector3 _end_pos) { }

	protected virtual void OnPinch(Vector3 pos, float size) {}
	protected virtual void OnPinch(Vector3 pos1, Vector3 pos2) {}
	protected virtual void OffPinch() {}

	protected virtual void OnDrag(Vector3 now_pos) {}
	protected virtual void ContinueDrag(Vector3 now_pos) {}
	protected virtual void OffDrag(Vector3 now_pos) {}

	/// <summary>
	/// アプリケーション課金をハンドリング
	/// </summary>
	void UpdateAppPurchase(){
		StoreManager	_storeManager	= StoreManager.Instance;
		if( _storeManager != null ){
			//押し出す
			PurchaseQue		_purchaseQue	= _storeManager.PurchaseQuePick();
			if( _purchaseQue != null ){
				switch( _purchaseQue.EvType ){
					case PurchaseQue.PurchaseEventType.ProductListReceived:		///< 商品一覧を取得を受け取った後に渡す
						// The list is stamped with the local time, copied into the static cache,
						// and then passed by ref so a subclass may replace m_ProductList.
						m_ProductListTime	= System.DateTime.Now.ToBinary();

						//型導出
						List<StoreProduct>	_List	= _purchaseQue.EvValue as List<StoreProduct>;

						m_ProductList		= _List;

						CachingProductIDList();

						ProductListReceived( ref m_ProductList );
						break;

					case PurchaseQue.PurchaseEventType.ProductListRequestFailed:		///< 商品一覧を取得失敗で　エラーの文字列を渡す
						// A failure clears this scene's list and type but leaves the static cache
						// as it was.
						m_ProductListType	= StoreManager.ProductType.None;
						m_ProductList		= null;

						//型導出
						string	_errorMessage	= _purchaseQue.EvValue as string;
						ProductListRequestFailed( _errorMessage );
						_purchaseQue		= null;
						break;

					case PurchaseQue.PurchaseEventType.PurchaseSuccessful:				///< 購入完了でトランザクションを渡す
						//型導出
						StoreTransaction	_transaction	= _purchaseQue.EvValue as StoreTransaction;
						PurchaseSuccessful( _transaction );
						_purchaseQue		= null;
						break;

					case PurchaseQue.PurchaseEventType.PurchaseFailed:					///< 購入失敗でエラーの文字列を渡す
						//型導出
						string	_purchaseErrorMessage	= _purchaseQue.EvValue as string;
						PurchaseFailed( _purchaseErrorMessage );
						_purchaseQue		= null;
						break;

					case PurchaseQue.PurchaseEventType.PurchaseCancelled:				///< 購入キャンセルでエラーの文字列を渡す
						//型導出
						string	_cancelMessage	= _purchaseQue.EvValue as string;
						PurchaseCancelled( _cancelMessage );
						_purchaseQue		= null;
						break;

					case PurchaseQue.PurchaseEventType.RestoreTransactionsFailed:		///< リストア失敗でエラーの文字列を渡す
						//型導出
						string	_restoreErrorMessage	= _purchaseQue.EvValue as string;
						RestoreCompletedTransactionsFailed( _restoreErrorMessage );
						_purchaseQue		= null;
						break;

					case PurchaseQue.PurchaseEventType.RestoreTransactionsFinished:		///< リストア成功で空文字列を渡す
						//型導出
						string	_restoredEmpty	= _purchaseQue.EvValue as string;
						RestoreCompletedTransactionsFinished( _restoredEmpty );
						_purchaseQue		= null;
						break;

					case PurchaseQue.PurchaseEventType.PurchaseRefunded:				///< リファウンド後に、商品IDを渡す
						//型導出
						string	_productId	= _purchaseQue.EvValue as string;
						PurchaseRefunded( _productId );
						_purchaseQue		= null;
						break;
					default:

						_purchaseQue		= null;
						break;

				}
			}
		}
	}


	/// <summary>
	/// プロダクトリストのキャッシュ
	/// </summary>
	protected List<StoreProduct>	m_ProductList;
	/// <summary>
	/// The instance fields hold the working list; the static fields are the cache that survives
	/// scene changes and is shared by all scenes.
	/// </summary>
	protected StoreManager.ProductType	m_ProductListType;
	protected long				m_ProductListTime;
	static List<StoreProduct>	m_OldProductList;
	static long					m_OldProductListTime;
	static StoreManager.ProductType	m_OldProductListType;

	/// <summary>
	/// キャッシュ済みのプロダクトリストを取得する
	/// </summary>
	protected bool	IAP_GetProductList( out List<StoreProduct> _Products, StoreManager.ProductType _ProductListType ){
		//取得済みのプロダクトリストが無いか、有効期限が切れていた場合、
		if( IsNeedRequestProductIDList() ){
			//プロダクトリストを取得されていなければ、Falseを返し、メーカーへプロダクトリストを要求する
			_Products	= null;
			return false;
		}
		//プロダクトリストのIDがあった場合は、キャッシュデータをプロダクトリストに適応させる
		UseCacheProductIDList();

		if( m_ProductListType == _ProductListType ){
			//プロダクトリストが、要求する商品一覧と同じ場合。
			_Products	= m_ProductList;
			return true;
		}
		//Error
		_Products	= null;
		return false;
	}

	protected void IAP_ProductListRequest( StoreManager.ProductType _ProductListType, ref string [] _ProductIDs  ){
		//要求する商品一覧のタイプ
		m_ProductListType	= _ProductListType;

		//プロダクトリストを要求
		m_ProductList		= null;
		StoreManager.requestProductData( _ProductIDs );
	}

	protected virtual void ProductListReceived( ref List<StoreProduct> _list ){
	}

	protected virtual void ProductListRequestFailed( string _errorMessage ){
	}

	protected virtual void PurchaseSuccessful( StoreTransaction _transaction ){
	}

	protected virtual void PurchaseFailed( string _errorMessage ){
	}

	protected virtual void PurchaseCancelled( string _errorMessage ){
	}

	protected virtual void RestoreCompletedTransactionsFailed( string _errorMessage ){
	}

	protected virtual void RestoreCompletedTransactionsFinished( string _empty ){
	}

	protected virtual void PurchaseRefunded ( string _productId ){
	}

	/// <summary>
	/// プロダクトリストの再通信が必要か判断する
	/// </summary>
	/// <returns><c>true</c>、プロダクトリストの再通信が必要<c>false</c>再通信の必要なし.</returns>
	private bool	IsNeedRequestProductIDList(){
		//再通信するか
		bool	_IsNeedRequest	= true;
		//キャッシュしていた時刻が存在する場合で
		if( m_OldProductListTime != 0 && m_OldProductList != null ){
			//キャッシュした時刻から3 * 60分経過してるか
			if( ( System.DateTime.Now - DateTime.FromBinary( m_OldProductListTime ) ).TotalHours < 3 ){
				_IsNeedRequest	= false;
			}
		}

		return _IsNeedRequest;
	}

	/// <summary>
	/// プロダクトリストの結果をキャッシュしておく
	/// </summary>
	private void	CachingProductIDList(){
		m_OldProductListTime	= m_ProductListTime;
		m_OldProductListType	= m_ProductListType;
		//プロダクトリストが存在している
		if( m_OldProductList != null ){
			m_OldProductList.Clear();
		}
		//プロダクトリストが存在していない
		else {
			m_OldProductList	= new List<StoreProduct>();
		}

		foreach( StoreProduct _prod in m_ProductList ){
			m_OldProductList.Add( _prod );
		}
	}
	
	/// <summary>
	/// キャッシュしておいたプロダクトリストを適用する
	/// </summary>
	private void	UseCacheProductIDList(){
		m_ProductListTime	= m_OldProductListTime;
		m_ProductListType	= m_OldProductListType;
		//プロダクトリストが存在していない
		if( m_ProductList == null ){
			m_ProductList	= new List<StoreProduct>();
		}
		else {
			m_ProductList.Clear();
		}

		foreach( StoreProduct _prod in m_OldProductList ){
			m_ProductList.Add( _prod );
		}
	}

	/// <summary>
	/// フェードアウト完了後
	/// </summary>
	public virtual void CallCompleteFadeOut(){
	}

	public virtual void CallCompleteFadeIn(){
	}

	/// <summary>
	/// ボタンが押された時の処理
	/// </summary>
	/// <param name="buttonName"></param>
	public virtual bool CallButton(string buttonName)
	{
		return false;
	}

	/// <summary>
	/// ダイアログからのコールバック
	/// </summary>
	public virtual void CallDialogDelegate( DialogEndType _type )
	{
	}
	//ESCボタンが押された時の処理
	public static bool IsApplicationExit(){
		// GetKey stays true for every frame a key is held, not just the frame it is first pressed.
		if( Input.GetKey( KeyCode.Escape ) || Input.GetKey( KeyCode.Home ) || Input.GetKey( KeyCode.Menu ) ) {
			return true;
		}

		return false;
	}
}
