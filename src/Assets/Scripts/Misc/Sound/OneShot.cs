/*
 * Plays one sound effect or voice per GameObject. PlayStart picks the clip source from isVoice and
 * iSeNo, then plays according to iLoopF. Update watches for the end of playback or a stop request.
 * playEnd reports the end to GameData by hdl, using one of two messages depending on whether the
 * clip is to be freed, and then destroys the object.
 */
using UnityEngine;
 
public enum OneShotFadeType : uint
{
	None = 0,
	In,
	Out,
}

public class OneShot: MonoBehaviour {
	
	public GameObject gameDataObject;
	
	public bool reqSEStop;
	public bool isVoice;
	public bool isSEEnvironment; // 環境音か
	
	// 常時読み込み状態
	public bool isResourceNoRelease;
	
	public int		hdl;
	public uint		VoiceID; // 0なら有効なものがない 0以外ならキャラクターごとのID
	public int		iVoiceResourceType; // ResourceMan側から指定された値をそのまま
	public int		iSeNo;				// 読み込んだものが環境音なら、EnvironmentNoで指定した値
	public int		iLoopF;				// 0:単発 1:ループ 2:連打
	public float	fVolume;			// 音量
	public float	fPitch;				// pitch:ピッチ
	public float	fPan;				// pan:

	// サウンド処理
	void Update () {
		
 		// A looping sound plays until reqSEStop. A single sound ends once audio stops playing. For
 		// a single sound, reqSEStop only stops the audio, and the next frame sees it stopped and
 		// ends it.
 		if ( iLoopF == 1 ){ // ループ再生用
			if ( reqSEStop ){
					audio.Stop();
					playEnd();
			}
		}else{ // 単発再生

			if ( !audio.isPlaying ){ // カットできる処理が付けられていないので

				// 終了
				playEnd();
				
			}else{
				// 停止要求
				if ( reqSEStop ){
					reqSEStop = false;
					audio.Stop();
				}
			}
 		}
	}
	
	public void PlayStart()
	{
		if ( isVoice ){ // ボイス
			ResourceObj robj = ResourceMan.Instance.GetVoiceRes( iSeNo );
			if ( robj != null ){
				// "k" is used when VoiceID is set and "s" when it is 0. D4 pads iSeNo, so 12
				// becomes "0012".
				string resid = "k"; // 掛け合い
				if ( VoiceID == 0 ) resid = "s"; // 単発
				string Name = string.Format("VO{0}{1}{2:D4}", ResourceMan.VersionNameUB() , resid , iSeNo );
				audio.clip = robj.GetAudioClip( ref Name ); 
			}
		}else{
			
			// Numbers from ExtensionFirstSE upward come from external resources. Those above
			// ExtensionEndSE use ExtSE when it is loaded, and all others use ExtRes. Lower numbers
			// load from Resources under "SE/".
			if ( ResourceMan.ExtensionFirstSE <= iSeNo ){ // 外部リソースのSE
				string Name = string.Format("SE{0}{1:D3}", ResourceMan.VersionNameUB() , iSeNo );
				if ( ResourceMan.ExtSE != null && ResourceMan.ExtensionEndSE < iSeNo )
				{
					audio.clip = ResourceMan.ExtSE.GetAudioClip( ref Name ); 
				}
				else
				{
					audio.clip = ResourceMan.ExtRes.GetAudioClip( ref Name ); 
				}
			}else{ // 内部リソースファイルのSE
				string Name = string.Format("SE/SE{0}{1:D3}", ResourceMan.VersionNameUB() , iSeNo );
				audio.clip = Resources.Load(Name, typeof(AudioClip)) as AudioClip;  
			}
		}
		
		// Only mode 2 uses fVolume and fPitch. Mode 1 loops, and mode 0 or any other value plays
		// once at volume and pitch 1.
		switch( iLoopF ){
		default: playSound(1.0f,1.0f,fPan,false,isVoice); break;
		case 1: playSound(1.0f,1.0f,fPan,true,isVoice); break;
		case 2: playSound(fVolume,fPitch,fPan,false,isVoice); break;				
		}
	}
	
	// 再生
	private void playSound( float volume, float pitch, float pan, bool loop, bool isVoice ) 
	{
		audio.loop = loop;
		audio.volume = calcVolume(volume,isVoice);
		audio.pitch = pitch;
		audio.pan = pan;
		
		audio.Play();
	}
	
	/// 再生を終了する
	///
	private void playEnd()
	{
 		// The clip is freed for voices, environment sounds and SE numbers 4 and up, unless
 		// isResourceNoRelease is set. Otherwise GameData gets the plain end message and only the
 		// clip reference is cleared.
 		if ( isResourceNoRelease == false ) {
			bool bIsNoResource = false;
			if ( isVoice || isSEEnvironment ){
				bIsNoResource = true;				
			}else{
				if ( iSeNo >= 4 ){
					bIsNoResource = true;
				}
			}
			if ( bIsNoResource ) {
				GameData.Instance.SEObjectMessagePlayEndClipFree( hdl );
				Destroy(this.gameObject);
				return;
			}
		}
		GameData.Instance.SEObjectMessagePlayEnd( hdl );
		audio.clip = null;
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// The saved SE or voice volume is treated as a percentage of the base volume. For example,
	/// SEVolume 80 with base 1.0 gives 0.8.
	/// </summary>
	private float calcVolume(float fBaseVol, bool isVoice){
		float fVol;
		if ( isVoice == false ){
			fVol = SaveData.Instance.SystemSaveData.SEVolume;
			fBaseVol *= 1.0f;
		}else{
			fVol = SaveData.Instance.SystemSaveData.VoiceVolume;
			fBaseVol *= 1.0f;
		}
		fVol /= 100.0f;
		fVol *= fBaseVol;
		return fVol;
	}
}
