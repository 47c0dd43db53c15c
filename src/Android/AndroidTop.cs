/*
 * Android startup scene that waits for the main expansion (OBB) file, then fades in and moves on
 * to the top scene. SelfUpdate runs a mode machine once per frame. Fade completions reach it
 * through the AndroidEventListener registered in Initialize, and dialog answers through
 * CallDialogDelegate. If the OBB is missing and the device is offline, the fade-in ends at an
 * error dialog whose Yes answer leads to the Android exit scene.
 */
using UnityEngine;
public class AndroidTop : BaseScene
{
	public enum AndroidTopSceneMode
	{
		Initalize,
		ShiftingMain,
		NetworkDown,
		Main,
		ShiftingNextScene,
		ApplicationExitDialog,
		AndroidExit
	}

	private const float OBBDownloadCheckWaitTime = 5f;

	protected AndroidTop.AndroidTopSceneMode m_Mode;

	protected AndroidEventListener m_EventListener;

	private bool m_bFetchOBB;

	private float m_fFetchOBB;

	private bool m_NetworkDisable;

	/// <summary>
	/// Touch stays off until the first fade-in completes in ShiftingMain mode. The listener is
	/// registered before any fade starts so that the fade-end callbacks that advance the mode are
	/// delivered.
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();
		base.IsActiveTouch = false;
		this.mGameData = GameData.Instance;
		this.m_EventListener = base.gameObject.AddComponent<AndroidEventListener>();
		this.m_EventListener.SetScene(this);
		EventManager eventManager = EventManager.Instance;
		eventManager.AddListener(this.m_EventListener, EventFadeInEnd.eventType);
		eventManager.AddListener(this.m_EventListener, EventFadeOutEnd.eventType);
		Fade.Instance.FadeIn(0f);
	}

	/// <summary>
	/// Returns true once the main OBB is found, and always returns true off Android. On a call with
	/// no fetch started and the OBB missing, it starts a fetch; if the device is offline it sets
	/// m_NetworkDisable and returns false instead. After a fetch starts, it rechecks every 5
	/// seconds of summed frame time, about every 300 frames at 60 fps, and resets the timer after
	/// each failed check.
	/// </summary>
	private bool ResourceLoad()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return true;
		}
		if (!this.m_bFetchOBB)
		{
			string expansionFilePath = GooglePlayDownloader.GetExpansionFilePath();
			if (expansionFilePath != null)
			{
				string mainOBBPath = GooglePlayDownloader.GetMainOBBPath(expansionFilePath);
				if (mainOBBPath == null)
				{
					this.m_NetworkDisable = (Application.internetReachability == NetworkReachability.NotReachable);
					if (this.m_NetworkDisable)
					{
						return false;
					}
					GooglePlayDownloader.FetchOBB();
					this.m_bFetchOBB = true;
				}
				else
				{
					return true;
				}
			}
		}
		else
		{
			this.m_fFetchOBB += Time.deltaTime;
			if (this.m_fFetchOBB >= OBBDownloadCheckWaitTime)
			{
				string expansionFilePath = GooglePlayDownloader.GetExpansionFilePath();
				if (expansionFilePath != null)
				{
					string mainOBBPath = GooglePlayDownloader.GetMainOBBPath(expansionFilePath);
					if (mainOBBPath != null)
					{
						return true;
					}
				}
				this.m_fFetchOBB = 0f;
			}
		}
		return false;
	}

	/// <summary>
	/// In Initalize mode, ResourceLoad is polled every frame. Both success and the offline case
	/// fade in and wait in ShiftingMain, where CallCompleteFadeIn picks Main or NetworkDown. Main
	/// and AndroidExit start a fade-out and park in ShiftingNextScene, so the scene change fires
	/// once, from CallCompleteFadeOut.
	/// </summary>
	public override void SelfUpdate()
	{
		base.SelfUpdate();
		switch (this.m_Mode)
		{
		case AndroidTop.AndroidTopSceneMode.Initalize:
			if (this.ResourceLoad())
			{
				ResourceMan.MainOBBFetch = true;
				this.m_Mode = AndroidTop.AndroidTopSceneMode.ShiftingMain;
				Fade.Instance.FadeIn(Fade.DefaultTime());
			}
			else if (this.m_NetworkDisable)
			{
				this.m_Mode = AndroidTop.AndroidTopSceneMode.ShiftingMain;
				Fade.Instance.FadeIn(Fade.DefaultTime());
			}
			break;
		case AndroidTop.AndroidTopSceneMode.Main:
			base.SceneChangePreparation(SceneType.SceneTypeTop);
			Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
			this.m_Mode = AndroidTop.AndroidTopSceneMode.ShiftingNextScene;
			break;
		case AndroidTop.AndroidTopSceneMode.NetworkDown:
			DlgMan.Open(DialogType.Yes, "ネットワークからリソースを\n取得できません。\n終了します。");
			// Touch is switched off while the exit dialog is open; the answer returns through
			// CallDialogDelegate.
			base.IsActiveTouch = false;
			this.m_Mode = AndroidTop.AndroidTopSceneMode.ApplicationExitDialog;
			break;
		case AndroidTop.AndroidTopSceneMode.AndroidExit:
			base.SceneChangePreparation(SceneType.ExitAndroid);
			Fade.Instance.FadeOutNoLogo(Fade.DefaultTime());
			this.m_Mode = AndroidTop.AndroidTopSceneMode.ShiftingNextScene;
			break;
		}
	}

	public override void CallCompleteFadeOut()
	{
		if (this.m_Mode == AndroidTop.AndroidTopSceneMode.ShiftingNextScene)
		{
			GameData.SceneChange(this.NextScene(), this);
		}
	}

	public override void CallCompleteFadeIn()
	{
		if (this.m_Mode == AndroidTop.AndroidTopSceneMode.ShiftingMain)
		{
			this.m_Mode = AndroidTop.AndroidTopSceneMode.Main;
			if (this.m_NetworkDisable)
			{
				this.m_Mode = AndroidTop.AndroidTopSceneMode.NetworkDown;
			}
			base.IsActiveTouch = true;
		}
	}

	public override void CallDialogDelegate(DialogEndType _type)
	{
		if (this.m_Mode == AndroidTop.AndroidTopSceneMode.ApplicationExitDialog)
		{
			if (_type == DialogEndType.Yes)
			{
				this.m_Mode = AndroidTop.AndroidTopSceneMode.AndroidExit;
			}
			else if (_type == DialogEndType.No)
			{
				// A No answer goes to Main, which on the next frame starts the move to the top
				// scene instead of retrying the download.
				this.m_Mode = AndroidTop.AndroidTopSceneMode.Main;
				base.IsActiveTouch = true;
			}
		}
	}
}
