/*
 * Swaps the scene's background music through a per-frame state machine that runs only while PlayON
 * is true. It fades the current track out over 1.5 seconds and waits until playback stops, then
 * releases the track. It then loads the resource numbered NextBGMNum, starts PlayBGMType, and
 * fades in once ResourceMan.ExtBGM is loaded. The CommunicateScene on the same GameObject does all
 * the audio work.
 */
using UnityEngine;

public class BGMChange : MonoBehaviour {
    private enum BGMChangeState {
        Start,
        FadeOutWait,
        ResourcePurge,
        ResourceLoadWait,
        None
    }

	private const float BGMCrossFadeTime = 1.5f;

	public bool        PlayON       { get ; set ; }
	public int         NextBGMNum   { get ; set ; }
	public BGM_Type    PlayBGMType  { get ; set ; }

	/// <summary>
	/// Starts at Start, which is the enum's first member and so the field's default value.
	/// </summary>
	private BGMChangeState m_BGMChangeState;

	// Update is called once per frame
	void Update () {
		if(PlayON == true){
			switch(m_BGMChangeState){
			case BGMChangeState.Start :
				// BGMフェードアウト
				GetScene().FadeOutBGM(BGMCrossFadeTime);
				m_BGMChangeState = BGMChangeState.FadeOutWait;
				break;

			case BGMChangeState.FadeOutWait :
				// フェードアウト終了
				if(GetScene().IsPlayBGM() == false){
					GetScene().ReleaseBGM();
					m_BGMChangeState = BGMChangeState.ResourcePurge;
				}
				break;

			case BGMChangeState.ResourcePurge :
				// BGMリソースロード開始 & BGM再生
				GetScene().SetBGMResource((BGMRes_Type)NextBGMNum);
				GetScene().SetBGM(PlayBGMType, false);
				m_BGMChangeState = BGMChangeState.ResourceLoadWait;
                break;

			case BGMChangeState.ResourceLoadWait :
				// BGMロード終了
				if(ResourceMan.ExtBGM != null){
                    GetScene().FadeInBGM();
					// 切り替え完了
					GetScene().BGMResetCompleted();
					m_BGMChangeState = BGMChangeState.None;
					// Removing the component ends the sequence, so a later change needs a new
					// BGMChange.
					Destroy(this);
				}
				break;
			}
		}
	}
	private CommunicateScene GetScene(){
		return gameObject.GetComponent<CommunicateScene>();
	}
   
}
