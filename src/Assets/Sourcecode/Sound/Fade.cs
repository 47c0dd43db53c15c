/*
 * Drives a full-screen GUITexture overlay that fades between clear and covered, and can draw a
 * cycling set of loading frames at the centre of the screen. The first instance survives scene
 * loads, and any later copy destroys its own GameObject. The public Fade* methods choose the
 * texture and tint, then call _FadeOut or _FadeIn, which reset the state and enable the component.
 * Update then advances a per-frame step, writes the resulting alpha to the texture and posts the
 * matching end event through EventManager. A finished fade-in hides the overlay, while a finished
 * fade-out leaves it enabled and covering the screen.
 */
using UnityEngine;

public class Fade : MonoBehaviour {

	//---------------------------------------

	// 移動元
	public Texture[] nowLoadingTextures;
	/// <summary>
	/// When true, OnGUI draws the current loading frame; FadeInEnd clears it.
	/// </summary>
	public bool m_drawObjects;


	//---------------------------------------

	// シングルトン
	protected static Fade m_Instance;

    //---------------------------------------
    // イベントデータ
    protected EventFadeInEnd m_EventFadeInEnd;
	protected EventFadeOutEnd m_EventFadeOutEnd;

	//---------------------------------------

	// フェードが終わったか
	protected bool m_FadeEnd;

	// NowOadingアニメパラメータ
	private int m_NowLoadingIndex;

	//---------------------------------------

	// 内部パラメータ
	private bool m_FadeIn;
	private bool m_FadeInEnd;
	private bool m_FadeOut;
	private bool m_FadeOutEnd;
	private float m_Alpha;
	private float m_FadeAnimeTime;
	/// <summary>
	/// Seconds each loading frame stays up before anime moves to the next one, measured with
	/// Time.deltaTime.
	/// </summary>
	public float m_AnimeWait = 0.15f;
	private float m_FadeSpeed;
	/// <summary>
	/// Position of the fade from 0 to 1; it grows by m_FadeSpeed on every Update and is clamped at
	/// 1.
	/// </summary>
	private float m_FadeStep;
	private bool m_AnimeTRG;
	/// <summary>
	/// While set, Update only steps the loading frames and the fade does not progress; FadeInWait
	/// sets it and FadeInWaitRelease clears it.
	/// </summary>
	private bool m_NowLoadingStepMode;

	//---------------------------------------

	public Texture[] textures = new Texture[2];

	//---------------------------------------
	// 標準のフェード時間
	public static float DefaultTime()
	{
		return 1.5f;
	}

	//---------------------------------------
	// インスタンス取得
	public static Fade Instance
	{
		get
        {
			return m_Instance;
		}
	}

	//---------------------------------------
	// 初期化
	protected virtual void Initalize()
	{
		// A second Fade removes its own GameObject, so the first instance keeps its state and
		// events.
		if(m_Instance != null)
		{
			// 二重起動防止
			Destroy(gameObject);
		}else{
            //---------------------------------------

			m_Instance = this;
			DontDestroyOnLoad(gameObject);

            //---------------------------------------
            // ステージのWidthが足りない場合の対応
			float aSize;
			// Makes the overlay a square as large as the longer screen side; for example, a
			// 1136x640 screen gets a 1136x1136 inset that covers both dimensions.
			aSize = Screen.height;
			if(aSize < Screen.width)
			{
				aSize = Screen.width;
			}
			guiTexture.pixelInset = new Rect(0,0,aSize,aSize);

            //---------------------------------------
            // イベントデータの作成
            m_EventFadeInEnd = gameObject.AddComponent<EventFadeInEnd>();
			m_EventFadeOutEnd = gameObject.AddComponent<EventFadeOutEnd>();

            //---------------------------------------

			StopUpdate();
		}
	}

	private void Awake()
	{
		Initalize();
	}

    //---------------------------------------
    // フェード処理
	protected void _FadeOut(float time){
		m_FadeEnd = false;
		m_FadeOutEnd = false;
		m_FadeOut = true;
		m_FadeIn = false;

		m_AnimeTRG = true;

		// The speed is a per-frame step rather than a time-based one: at 30 updates per second a
		// 1.5 s fade steps about 0.0222 each call and takes 45 calls, and at a higher frame rate
		// it finishes sooner.
		m_FadeSpeed = ( 1.0f / 30.0f ) / time;
		m_FadeStep = 0.0f;
		
		// Fade-out always starts fully transparent; only the alpha of the tint already set by the
		// caller is replaced.
		m_Alpha = 0.0f;
		m_FadeAnimeTime = 0.0f;

		GUITexture texture = GetComponent<GUITexture>();
		if(texture != null)
		{
			texture.color = new Color(
				texture.color.r,
				texture.color.g,
				texture.color.b,
				m_Alpha
			);
		}

		StartUpdate();
	}

	protected void _FadeIn(float time){
		m_FadeEnd = false;
		m_FadeInEnd = false;
		m_FadeOut = false;
		m_FadeIn = true;

		m_AnimeTRG = true;

		// A zero or negative time sets the speed to 0 instead of dividing by it, so the step stays
		// at 0.
		if(time <= 0.0f)
		{
			m_FadeSpeed = 0.0f;
		}
		else
		{
			m_FadeSpeed = ( 1.0f / 30.0f ) / time;
		}
		m_FadeStep = 0.0f;
		
		m_Alpha = 1.0f;

		GUITexture texture = GetComponent<GUITexture>();
		if(texture != null)
		{
			texture.color = new Color(
				texture.color.r,
				texture.color.g,
				texture.color.b,
				m_Alpha
			);
		}

		StartUpdate();
	}


	//---------------------------------------
	private void Update () {
		// In wait mode the loading frame advances on every call and nothing else runs, so the
		// overlay keeps its current alpha.
		if(m_NowLoadingStepMode == true)
		{
			anime(true);
			return;
		}

		if(
			m_FadeEnd &&
			m_FadeOut
		)
		{
			m_AnimeTRG = true;
		}

		if(
			m_FadeOut ||
			m_FadeIn
		)
		{

			GUITexture texture = GetComponent<GUITexture>();
			if(texture != null)
			{
				// The alpha written here was computed on the previous call, so the texture trails
				// m_Alpha by one frame.
				texture.color = new Color(
					texture.color.r,
					texture.color.g,
					texture.color.b,
					m_Alpha
				);
			}

			if(m_FadeIn == true)
			{
				
				anime(false);
				
				if(m_FadeInEnd == false)
				{
					m_Alpha = Mathf.Lerp(1.0f,0.0f,m_FadeStep);
					// The end fires only once the clamped step has already reached 1; for example,
					// with speed 0.5 the steps seen are 0, 0.5 and 1, and the event fires on the
					// third call.
					if(m_FadeStep >= 1.0f)
					{
						FadeInEnd();
					}
				}
			}else{
				

				anime(false);

				if(m_FadeOutEnd == false)
				{
					m_Alpha = Mathf.Lerp(0.0f,1.0f,m_FadeStep);
					if(m_FadeStep >= 1.0f)
					{
						FadeOutEnd();
					}
				}
			}

			m_FadeStep += m_FadeSpeed;
			if(m_FadeStep > 1.0f)
			{
				m_FadeStep = 1.0f;
			}			
		}
	}

	//---------------------------------------

	private void OnGUI()
	{
		// Loading frames take the overlay's alpha so that they fade together with it.
		GUI.color = new Color(
			Color.white.r,
			Color.white.g,
			Color.white.b, 
			guiTexture.color.a
		);
		if(m_drawObjects == true)
		{

            Rect rect = new Rect();

			// Equivalent to index < Length, so an empty array draws nothing.
			if(nowLoadingTextures.Length >= m_NowLoadingIndex+1)
			{
				Texture nowLoadingTexture = nowLoadingTextures[m_NowLoadingIndex];
				if(nowLoadingTexture != null)
				{
					// Integer division centres the frame; for example, a 200x100 frame on a
					// 960x640 screen lands at (380, 270).
					rect.x = Screen.width/2-nowLoadingTexture.width/2;
					rect.y = Screen.height/2-nowLoadingTexture.height/2;
					rect.width = nowLoadingTexture.width;
					rect.height = nowLoadingTexture.height;
					
					GUI.DrawTexture(rect, nowLoadingTexture);
					
				}
			}
		}
		// Resets the colour so that later GUI drawing is not tinted by this alpha.
		GUI.color = Color.white;
	}

	//---------------------------------------

	// アニメのとまーりー
	private void StopUpdate()
	{
		// Disabling the component also stops Update and OnGUI.
		enabled = false;
		GetComponent<GUITexture>().enabled = false;
	}

	// アニメのすたーとー
	private void StartUpdate()
	{
		enabled = true;
		GetComponent<GUITexture>().enabled = true;
	}


	// Oadinアニメの処理
	private void anime( bool _fourceNext ){
		if( _fourceNext == true )
		{
			m_FadeAnimeTime = 0.0f;
			m_NowLoadingIndex++;
			if( m_NowLoadingIndex >= nowLoadingTextures.Length )
			{
				m_NowLoadingIndex = 0;
			}
		}
		else
		{
			// With the default 0.15 s wait at 60 fps, about nine calls pass between image changes.
			m_FadeAnimeTime += Time.deltaTime;
			if( m_FadeAnimeTime >= m_AnimeWait )
			{
				m_FadeAnimeTime = 0.0f;
				m_NowLoadingIndex++;
				if( m_NowLoadingIndex >= nowLoadingTextures.Length )
				{
					m_NowLoadingIndex = 0;
				}
			}
		}
	}

	// フェード完了
	private void FadeOutEnd()
	{
        // 待ち合わせの処理
        EventManager.Instance.TriggerEvent(m_EventFadeOutEnd);
        // Unlike FadeInEnd, this keeps the component running, so the covered overlay stays drawn
        // until the next fade.
        m_FadeEnd = true;
		m_FadeOutEnd = true;
	}

    // フェード完了
	private void FadeInEnd()
	{
        // 待ち合わせの処理
        EventManager.Instance.TriggerEvent(m_EventFadeInEnd);
        m_FadeEnd = true;
		m_FadeInEnd = true;
		// Hides the loading frames and stops updating, so the finished fade-in leaves nothing on
		// screen.
		m_drawObjects = false;
		StopUpdate();
	}

	//---------------------------------------
	// フェードアウト
	public void FadeOutW( float time )
	{
		GUITexture texture = GetComponent<GUITexture>();
		// _FadeOut overwrites this alpha with 0, so only the RGB part of the tint takes effect.
		texture.texture = textures[1];
		texture.color = new Color(1,1,1,m_Alpha);
		_FadeOut(time);
		m_drawObjects = false;
	}
	public void FadeOutColor( float time ,Color color)
	{
		GUITexture texture = GetComponent<GUITexture>();
		texture.texture = textures[1];
		texture.color = color;
		_FadeOut(time);
		m_drawObjects = false;
	}

	public void FadeOutColor( float time ,float r,float g,float b)
	{
		// The alpha passed here is replaced inside _FadeOut; only r, g and b matter.
		FadeOutColor(time,new Color(r,g,b,m_Alpha));
	}
	// ロゴ無しでFadeOut
	public void FadeOutNoLogo(float time){
		// FadeOut turns the loading frames on, so they are switched off again afterwards.
		FadeOut(time);
		m_drawObjects = false;
	}
	// ロゴを表示したままでFadeOut
	public void FadeOut(float time){
		GUITexture texture = GetComponent<GUITexture>();
		texture.texture = textures[0];
		texture.color = new Color(0.5f,0.5f,0.5f,m_Alpha);
		_FadeOut(time);
		m_drawObjects = true;
	}

	// フェードイン
	public void FadeInW( float time )
	{
		GUITexture texture = GetComponent<GUITexture>();
		texture.texture = textures[1];
		texture.color = new Color(1,1,1,m_Alpha);
		_FadeIn(time);
		m_drawObjects = false;
	}

	public void FadeInColor( float time ,Color color)
	{
		GUITexture texture = GetComponent<GUITexture>();
		texture.texture = textures[1];
		texture.color = color;
		_FadeIn(time);
		m_drawObjects = false;
	}

	public void FadeInColor( float time ,float r,float g,float b)
	{
		// As with fade-out, _FadeIn replaces this alpha with 1.
		FadeInColor(time,new Color(r,g,b,m_Alpha));
	}

	// ロゴ無しでFadeIn
	public void FadeInNoLogo(float time)
	{
		// FadeIn enables the loading frames; they are turned off again right after.
		FadeIn(time);
		m_drawObjects = false;
	}

    // ロゴを表示したままでFadeIn
	public void FadeIn(float time)
	{
		GUITexture texture = GetComponent<GUITexture>();
		texture.texture = textures[0];
		texture.color = new Color(0.5f,0.5f,0.5f,m_Alpha);
		_FadeIn(time);
		m_drawObjects = true;
	}

	// 完了まで待機
	public void FadeInWait(float time)
	{
		FadeIn(time);
		// Set after FadeIn, so the overlay stays fully covered at alpha 1 with cycling loading
		// frames until FadeInWaitRelease lets the fade continue.
		m_NowLoadingStepMode = true;
	}

	public void FadeInWaitRelease()
	{
		m_NowLoadingStepMode = false;
	}
}
