/*
 * Declares the abstract sound back end. BGMController creates it as SoundManager_PC, calls
 * Initialize once, drives it with Update every frame, and calls Suspend and Resume on application
 * pause. Sounds are addressed by integer soundID, and most members return integer codes to compare
 * with OK and ERROR.
 */
using UnityEngine;

public abstract class SoundManager
{
	public const int	OK							= 0;
	public const int	ERROR						= -1;

	/// <summary>
	/// Possible values returned by GetStatus for a soundID.
	/// </summary>
	public const int	STATUS_ERROR				= -1;
	public const int	STATUS_NOSOUND				= 0;
	public const int	STATUS_PREPARING			= 1;
	public const int	STATUS_READY				= 2;
	public const int	STATUS_PLAYING				= 3;
	public const int	STATUS_PAUSING				= 4;
	public const int	STATUS_FINISHED				= 5;

	public const int	BGM_MAX						= 3;

	/// <summary>
	/// Command kinds, with Max after the last real entry.
	/// </summary>
	public enum SoundManagerCommandType
	{
		None,
		CreateSound,
		DestroySound,
		StartSound,
		StopSound,
		FadeOutWait,
		ReadyWait,
		Max,
	}
	
	public const int INVALIDBGMNUM = 0; // 有効なBGM番号
	public const int INVALIDSOUNDID = -1; // パラメーターが無効
	
	public abstract GameObject parentScene { get; set; }
	
	protected float		m_DefaultVolume;
	public float DefaultVolume{ get{ return m_DefaultVolume; } }

	protected int m_SceneBGMNum;

	public abstract bool IsExistSound(int soundID);

	public abstract int Update();

	public abstract int Initialize();
	
	public abstract int Release();
	public abstract void SceneChange( bool keepSceneBGM ); // シーンの切り替え ( keepSceneBGM:現在再生中のBGMを維持するかどうか ) 


	/// <summary>
	/// isSceneBGM marks a track as the scene's BGM. SceneChange's keepSceneBGM decides whether that
	/// track survives a scene change.
	/// </summary>
	public abstract int CreateSound(int soundTypeNum , bool isSceneBGM);
    public abstract int DestroySound(int soundID);
    public abstract int StartSound(int soundID);
    public abstract int StopSound(int soundID);
    public abstract int Pause(int soundID, bool pause);
    public abstract int SetVolume(int soundID, float volume);

	public abstract int GetStatus(int soundID);

	public abstract int FadeStartSound(int soundID, float fadeTime);
	public abstract int FadeOutSound(int soundID, float fadeTime);
	public abstract int LoopPlaySound(int soundID); 
	/// <summary>
	/// Changes volume over fadeTime, in contrast to SetVolume.
	/// </summary>
	public abstract int SetFadeVolume( int soundID, float volume , float fadeTime );
	
	public abstract int Suspend(); // アプリケーションのサスペンド組み込み処理
	public abstract int Resume(); // アプリケーションのレジューム組み込み処理

	public abstract void SetBGMResource( BGMRes_Type _resType ); // BGMの再生する番号を指定
}
