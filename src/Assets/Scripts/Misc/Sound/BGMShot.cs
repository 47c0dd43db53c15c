/*
 * Plays one BGM track. Other code sets public request flags such as reqPlay, reqPause, reqStop and
 * reqDestroy, and Update carries them out each frame. Each frame it loads the clip named by bgmNum
 * from ResourceMan.ExtBGM and advances any fade in or fade out. A finished fade-out stops the
 * track and puts the object in bDestroyWait, where it only waits for reqDestroy.
 */
using UnityEngine;

public class BGMShot : MonoBehaviour {

	
	public bool bDestroyWait;
	
	public bool idol;
	public bool isPause;
	public bool isPlay;
	public bool reqPlay;
	public bool reqStop;
	public bool reqPause;
	public bool reqDestroy;

	public bool loop;
	public int bgmNum;
	public float fVolume;
	public OneShotFadeType fadeType;
	public float fadeTime;
	public bool bFadeVolumeOnly;

	float m_FadeStep; // 計算用
	OneShotFadeType m_FadeType; // 計算用

	void Start () {
		idol = true;
		DontDestroyOnLoad(this.gameObject); 
	}
	
	void OnDestroy()
	{
		// Stops playback if needed and unloads the clip through Resources.UnloadAsset when the
		// object is destroyed.
		if ( this.audio.clip != null ) {
			if (this.audio.isPlaying ){
				this.audio.Stop();					
			}
			Resources.UnloadAsset( this.audio.clip );
			this.audio.clip = null;
		}
	}
	
	void Update () {
		// After a finished fade-out, no other request is handled. Only reqDestroy still removes
		// the object.
		if ( bDestroyWait ) {
			if(reqDestroy){
				playEnd();		
			}		
			return;
		}
		
		// Until the external BGM resource exists, nothing is processed, including play and stop
		// requests.
		if ( ResourceMan.ExtBGM == null ){ return; }
		
		// D3 pads the number to three digits, so bgmNum 7 gives a name ending in "007". The clip
		// is reassigned every frame.
		string Name = string.Format("BGM{0}{1:D3}", ResourceMan.VersionNameUB(), bgmNum );
		this.audio.clip = ResourceMan.ExtBGM.GetAudioClip( ref Name ); 
		
		// フェードの計算
		if ( fadeType != OneShotFadeType.None ){
			if ( m_FadeType == OneShotFadeType.None ){
				m_FadeType = fadeType;
				m_FadeStep = 0.0f;
			}
			float fStartValue = fadeType == OneShotFadeType.In ? 0.0f : 1.0f;
			float fEndValue   = fadeType == OneShotFadeType.In ? 1.0f : 0.0f;
			
			// 一秒当たりの増加分を出して、それにかかっている時間を乗算する
			float fDelta = ( 1.0f / fadeTime ) * Time.deltaTime;
			m_FadeStep += fDelta;
			
			// Lerp用のインデックス
			float t = m_FadeStep;
			
			// 最終値になったか
			if ( m_FadeStep >= 1.0f ){
				// At the end of the fade, a full fade-out stops, mutes and clears the clip, then
				// waits to be destroyed. A fade-in, or a fade with bFadeVolumeOnly, clamps t to 1
				// and resets the fade state so the next fade starts from 0. A volume-only fade-out
				// therefore keeps playing at volume 0.
				if ( !bFadeVolumeOnly ){
					// インデックスを「１」で頭打ちにする
					if ( m_FadeType == OneShotFadeType.Out ){
						bDestroyWait = true;
						isPlay = false;
						this.audio.Stop();
						this.audio.mute = true;
						this.audio.clip = null;
						return;
					}
				}else{
					bFadeVolumeOnly = false;
				}
				t = 1.0f;
				m_FadeStep = 0.0f;
				m_FadeType = OneShotFadeType.None;
				fadeType = OneShotFadeType.None;
			}
			
			// The fade scales the base volume. With fVolume 0.8, halfway through a fade-in gives
			// 0.4.
			this.audio.volume = fVolume * Mathf.Lerp( fStartValue , fEndValue , t );
		}

		
		if ( reqPlay ) {
			idol = false;
			reqPlay = false;
			isPlay = true;
			playSound( fVolume , 1.0f , loop );
		}
		
		// reqPause works as a toggle. It pauses if audio is playing and otherwise calls Play.
		if ( reqPause ) {
			reqPause = false;
			if(this.audio.isPlaying){
				isPause = true;
				this.audio.Pause();				
			}else{
				isPause = false;
				this.audio.Play();
			}
		}
		
		if ( reqStop ) {
			reqStop = false;			
			isPlay = false;
			this.audio.Stop();
		}
		
		if ( reqDestroy ) {
			isPlay = false;
			playEnd();
		}
	}
	
	public void VolumeSetDirect( float volume ) {
		fVolume = volume;
		this.audio.volume = volume;
	}

	/// 再生開始
	///
	private void playSound( float volume, float pitch , bool loop ) 
	{		
		this.audio.loop = loop;
		this.audio.volume = volume;
		this.audio.pitch = pitch;

		this.audio.Play();
	}

	///	再生終了
	///
	private void playEnd()
	{
		if ( Debug.isDebugBuild ){ Debug.LogWarning("[BGM]Object Destroy"); }
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Stops and destroys immediately, without a fade or the request flags.
	/// </summary>
	public void FourceDestroyBGM()
	{
		if ( Debug.isDebugBuild ){ Debug.LogWarning("[BGM]FourceDestroyBGM:isPlaying="+this.audio.isPlaying); }
		if (this.audio.isPlaying ){
			this.audio.Stop();					
		}
		this.audio.clip = null;
		Destroy(this.gameObject);
	}
}
