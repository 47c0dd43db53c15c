/*
 * Shows the player's rank screen. Initialize requests an asset bundle, starts the menu music and
 * registers for events. SelfUpdate then polls the bundle each frame until it is ready, puts its
 * textures on three sprite roots and maps CoreData's WP value to a rank from 1 to 10. That rank
 * drives the lit rank plates, the highlighted cursor and the icon height. m_Mode carries the flow:
 * Initalize goes to ShiftingMain, the fade-in callback moves it to Main, and a scene button or the
 * exit dialog leads to ShiftingNextScene, where the fade-out callback changes scene.
 */
using UnityEngine;
using System;

public class RankScene : BaseScene
{
	/// <summary>
	/// Number of rank steps. WPRank has nine thresholds, so it always returns a value from 1 to
	/// this count.
	/// </summary>
	public const int iWPRankMax = 10;

	public enum RankSceneMode
	{
		Initalize,
		ShiftingMain,
		Main,
		ShiftingNextScene,

		ApplicationExitDialog,
		AndroidExit
	}

	/// <summary>
	/// This is never set in Initialize, so it starts at the enum's first value, Initalize, which
	/// SelfUpdate uses to begin polling for resources.
	/// </summary>
	protected RankSceneMode m_Mode;
	protected CommonEventListener m_EventListener;

	public TouchSprite m_RootSprite = null;
	public TouchSprite m_WindowSprite = null;
	public TouchSprite m_BGRootSprite = null;
	GameObject m_ResourceObj = null;

	/// <summary>
	/// WP value to display. RankSpriteCtrl compares it with m_DisplayWPTRG, the last value drawn,
	/// and redraws only when they differ. Setting m_DisplayWPTRG to -1 forces a redraw.
	/// </summary>
	public int m_DisplayWP;
	private int m_DisplayWPTRG;

	// 初期化
	public override void Initialize()
	{
		// 基底クラスへ
		base.Initialize();

		// Touch stays off until the first fade-in into Main completes in CallCompleteFadeIn.
		IsActiveTouch = false;

		// 参照変数の設定
		mGameData = GameData.Instance;

		// One listener receives fade-in end, fade-out end, common button and multi-touch events
		// for this scene.
		m_EventListener = this.gameObject.AddComponent<CommonEventListener>();
		m_EventListener.SetScene( this );
		EventManager em = EventManager.Instance;
		em.AddListener( m_EventListener, EventFadeInEnd.eventType );
		em.AddListener( m_EventListener, EventFadeOutEnd.eventType );
		em.AddListener( m_EventListener, EventCommonButton.eventType );
		em.AddListener( m_EventListener, EventMultiTouchCtrl.eventType );

		// BGMリソースの設定				
		SetBGMResource( BGMRes_Type.BGM_Menu );
		// The bundle handle is kept in m_ResourceObj. ResourceLoad polls it and _OnDestroy
		// releases it.
		string strResPath = string.Format( "RNKMN{0}", ResourceMan.VersionName( this.m_BuildType ) );
		m_ResourceObj = ResourceMan.Instance.ReadAssetBundle( ref strResPath );

		// BGMの再生
		SetBGM( BGM_Type.Menu , true );
		// Playback starts only when no BGM is playing, so a call while music already plays does
		// not restart it.
		if ( !IsPlayBGM() ) {
			PlayBGM();
		}
		
		// フェードイン
		Fade.Instance.FadeIn( 0.0f );	
	}
	
	// 外部リソースから貼り付け
	protected bool ResourceLoad()
	{		
		// リソースがあるかどうか
		int iResourceCount = 0;
		// Returns false until the bundle reports OK. SelfUpdate calls this every frame in
		// Initalize mode, so the scene waits here until loading finishes.
		if ( ResourceMan.Resource( ref m_ResourceObj ).Result == ResourceObj.ResultType.OK ) {
			iResourceCount++;
		}
		if ( iResourceCount == 1 ) {
			
			// 描画テクスチャの差し替え
			ResourceObj robj = ResourceMan.Resource( ref m_ResourceObj );
			// Texture names combine a prefix, ResourceMan.VersionNameUB() and a fixed suffix. The
			// same pattern is used for the menu and window textures below.
			string sBGName = string.Format( "2D{0}proof_menu_bg" , ResourceMan.VersionNameUB() );
			Texture TexBG = robj.GetTexture( ref sBGName );
			m_BGRootSprite.parentManager.material.SetTexture( "_MainTex", TexBG );
			m_BGRootSprite.SetStart();

			// 描画テクスチャの差し替え
			string sName = string.Format( "2D{0}proof_menu" , ResourceMan.VersionNameUB() );
			Texture Tex = robj.GetTexture( ref sName );
			m_RootSprite.parentManager.material.SetTexture( "_MainTex", Tex );
			m_RootSprite.SetStart();

			// 描画テクスチャの差し替え
			string sWindowName = string.Format( "2D{0}window_0" , ResourceMan.VersionNameUB() );
			Texture TexWindow = robj.GetTexture( ref sWindowName );
			m_WindowSprite.parentManager.material.SetTexture( "_MainTex", TexWindow );
			m_WindowSprite.SetStart();
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Clears the three materials' textures before the bundle is destroyed, so no material keeps
	/// pointing at a texture from the released bundle.
	/// </summary>
	protected override void _OnDestroy()
	{
		// テクスチャを開放
		m_BGRootSprite.parentManager.material.mainTexture = null;
		m_RootSprite.parentManager.material.mainTexture = null;
		m_WindowSprite.parentManager.material.mainTexture = null;

		if( m_ResourceObj != null ){
			ResourceMan.Instance.DestroyAssetBundle( ref m_ResourceObj );
			m_ResourceObj = null;
		}
	}

	public override void SelfUpdate()
	{
		base.SelfUpdate();
		
		// Only Initalize, Main and AndroidExit act here. ShiftingMain, ShiftingNextScene and
		// ApplicationExitDialog wait for the fade or dialog callbacks.
		switch(this.m_Mode)
		{
		case RankSceneMode.Initalize:	
			if ( ResourceLoad() == true ) {
				
				// -1 never equals a WP value read from CoreData in practice, so the next
				// RankSpriteCtrl call draws every sprite.
				m_DisplayWPTRG = -1;
				m_DisplayWP = CoreData.Instance.WP;
				RankSpriteCtrl();

				// スコア更新
				if ( CoreData.Instance.GetSaveData.GetPayload.BeforeWP < CoreData.Instance.WP ) {
					// The saved BeforeWP only ever rises, and a save happens only when it changes.
					// For example, with BeforeWP 8000 and WP 12000 it is saved as 12000, while WP
					// 5000 leaves it at 8000.
					CoreData.Instance.GetSaveData.GetPayload.BeforeWP = CoreData.Instance.WP;
					GameData.Instance.GameSave();
				}
				
				// シーン取得
				this.m_Mode = RankSceneMode.ShiftingMain;
				// The mode stays ShiftingMain until CallCompleteFadeIn switches it to Main and
				// enables touch.
				Fade.Instance.FadeIn( Fade.DefaultTime() ); // main

			}
			break;
		case RankSceneMode.Main:
			// An exit request opens a yes/no dialog and disables touch. CallDialogDelegate handles
			// the answer.
			if( BaseScene.IsApplicationExit() ){
				DlgMan.Open( DialogType.YesNo , MSGApplicationExit );
				this.IsActiveTouch = false;				
				this.m_Mode = RankSceneMode.ApplicationExitDialog;
			}else{
				// Runs every frame, but it redraws only when m_DisplayWP has changed since the
				// last draw.
				RankSpriteCtrl();
			}
			break;		
		case RankSceneMode.AndroidExit:
			// Reached after Yes in the exit dialog. The fade-out that ends here makes
			// CallCompleteFadeOut change scene.
			SceneChangePreparation( SceneType.ExitAndroid );
			Fade.Instance.FadeOutNoLogo( Fade.DefaultTime() );
			this.m_Mode = RankSceneMode.ShiftingNextScene;
			break;
		}
	}
    
    /// <summary>
    /// Only ShiftingNextScene reacts. It releases the BGM resource and then switches to
    /// NextScene().
    /// </summary>
    public override void CallCompleteFadeOut()
    {
        switch (this.m_Mode)
        {
	    case RankSceneMode.ShiftingNextScene:
            this.ReleaseBGMResource();
            GameData.SceneChange(this.NextScene(), this);
            break;
        }
		
    }
	
	public override void CallCompleteFadeIn()
	{
		if ( this.m_Mode == RankSceneMode.ShiftingMain ) {
			this.m_Mode = RankSceneMode.Main;
			IsActiveTouch = true;
			return;
		}				
	}

	/// <summary>
	/// The button name must match a SceneType member exactly, because Enum.Parse is case-sensitive
	/// here. Any other name throws ArgumentException, which is caught, and the method returns
	/// false. It also returns false outside Main mode.
	/// </summary>
	public override bool CallButton(string buttonName)
	{
		bool bIsExec = false;
		if ( this.m_Mode == RankSceneMode.Main ) {
			try{
				SceneType sNextScene = (SceneType) Enum.Parse(Type.GetType("SceneType"), buttonName);
				SceneChangePreparation( Fade.DefaultTime() , sNextScene );
				IsActiveTouch = false;
				this.m_Mode = RankSceneMode.ShiftingNextScene;
				bIsExec = true;
			}catch ( System.ArgumentException ){
			}
		}
		return bIsExec;
	}

 	/// <summary>
 	/// Yes goes to AndroidExit, which the next SelfUpdate acts on. No returns to Main and turns
 	/// touch back on. Any other end type keeps the dialog mode.
 	/// </summary>
 	public override void CallDialogDelegate( DialogEndType _type )
	{
        switch (this.m_Mode)
        {
        	case RankSceneMode.ApplicationExitDialog:
				if(_type == DialogEndType.Yes){
	                this.m_Mode = RankSceneMode.AndroidExit;
				}else if(_type == DialogEndType.No){
					this.m_Mode = RankSceneMode.Main;
					IsActiveTouch = true;
				}
				break;
      	}				
	}
	
	
	private void RankSpriteCtrl()
	{
		if ( m_DisplayWPTRG != m_DisplayWP ){
			m_DisplayWPTRG = m_DisplayWP;
			OpenRank( m_DisplayWP );
			CursorRank( m_DisplayWP );
			SnowAnimeICON( m_DisplayWP );
		}
	}
	
	private void SnowAnimeICON( int _wp )
	{
		// Icon Y position for each rank from 1 to 10, indexed by rank-1 and spaced 56 units apart.
		// For example, WP 12000 gives rank 3 and y = -280.
		int[] _positons = new int[] { -168
									, -224
									, -280
									, -336
									, -392
									, -448
									, -504
									, -560
									, -616
									, -672
									}
									;
		
		int iWPRank = RankScene.WPRank( _wp );
		
		TouchSprite icon = m_RootSprite.GetSprite( "crystal_icon" );
		Vector3 v3 = icon.transform.position;
		v3.y = _positons[iWPRank-1];
		
		if( m_BuildType == SceneBuildType.iPhone5 ){
			// iPhone5 builds shift the icon down a further 88 units, so rank 3 ends at y = -368.
			v3.y+=44.0f*-2; // 画面補正
		}
		
		icon.transform.position = v3;
		icon.TransformSprite();
	}
	
	private void CursorRank( int _wp )
	{
		int iWPRank = RankScene.WPRank( _wp );
		
		// Exactly one of the ranks, the current one, gets its "_on" child animation and half-color
		// state turned on. All others are turned off. Rank plates that are missing are skipped.
		for( int i=1; i<=iWPRankMax; ++i ){
			bool bIsOn = false;
			if ( iWPRank == i ){ bIsOn = true;}			
			ToggleSprite tg = GetRankSprite( i );
			if ( tg != null ){
				string onName = tg.spriteName + "_on";
				Transform trs = tg.gameObject.transform.FindChild( onName );
				AlphaAnimSprite alp = trs.GetComponent<AlphaAnimSprite>();
				alp.DrawCtrl( bIsOn );	
				
				tg.SetHalfColor( bIsOn );
			}
		}
	}

	private void OpenRank( int _wp )
	{
		int iWPRank = RankScene.WPRank( _wp );
		
		// Ranks 1 through the current rank are toggled on and the rest off, so the plates show
		// progress. WP 12000 lights plates 1 to 3.
		for( int i=1; i<=iWPRank; ++i ){
			ToggleSprite tg = GetRankSprite( i );
			if ( tg == null ) {
				continue;
			}
			tg.Toggle = true;	
		}
		
		for( int i=iWPRank+1; i<=iWPRankMax; ++i ){
			ToggleSprite tg = GetRankSprite( i );
			if ( tg == null ) {
				continue;
			}
			tg.Toggle = false;	
		}
	}

	ToggleSprite GetRankSpriteWP( int _wp )
	{
		return GetRankSprite( WPRank( _wp ));
	}

	ToggleSprite GetRankSprite( int _name_index )
	{
		// D2 pads the index to two digits, so index 3 looks up "p_proof_03". It returns null when
		// the sprite is missing or is not a ToggleSprite.
		string sname = string.Format("p_proof_{0:D2}",_name_index);
		TouchSprite tsp = m_RootSprite.GetSprite( sname );
		if ( tsp == null ) {
			return null;
		}
		ToggleSprite toggle = tsp as ToggleSprite;
		if ( toggle == null ) {
			return null;
		}
		return toggle;
	}

	static public int WPRank( int _wp )
	{
		int[] segments = new int[] {  5000
									,10000
									,20000
									,50000
									,100000
									,200000
									,400000
									,600000
									,800000
									};

		// The rank is 1 plus the number of thresholds at or below _wp. The thresholds rise in
		// order, so this equals the band the value falls in. For example, 4999 gives 1, 5000 gives
		// 2, 12000 gives 3, and 800000 or more gives 10. Zero and negative values give 1.
		int iWPRank = 0+1;
		for( int i=0; i<segments.Length; ++i )
		{
			if ( segments[i] <= _wp ) {
				++iWPRank;
			}
		}
		return iWPRank;
	}



}
