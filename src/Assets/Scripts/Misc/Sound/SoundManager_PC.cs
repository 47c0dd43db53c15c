/*
 * Manages background music on PC as a fixed table of BGM_MAX slots. Each slot holds an
 * instantiated BGMShot object, its sound ID and its BGM number; a slot is free when its object is
 * null. Playback calls mostly set request flags or fade fields on the BGMShot rather than touching
 * audio, and Update frees slots whose BGMShot reports bDestroyWait. Initialize must run first so
 * that empty slots hold INVALIDBGMNUM and never match a lookup. SetBGMResource loads an asset
 * bundle, which Update later registers as ResourceMan.ExtBGM.
 */
using UnityEngine;

public class SoundManager_PC : SoundManager
{
	/// <summary>
	/// BGMプレファブオブジェクト
	/// </summary>
	public GameObject m_PrefubOneShot;

	/// <summary>
	/// リソース
	/// </summary>
	private GameObject m_ResourceGObj;

	/// <summary>
	/// リソースタイプ
	/// </summary>
	private BGMRes_Type m_ResType;

	/// <summary>
	/// BGM再生データ
	/// </summary>
	private GameObject[] m_SoundDataLists = new GameObject[BGM_MAX];

	/// <summary>
	/// 再生リスト
	/// </summary>
	private int[] m_soundIDLists  = new int[BGM_MAX];

	/// <summary>
	/// BGM番号リスト
	/// </summary>
	private int[] m_BGMNumLists  = new int[BGM_MAX];

	/// <summary>
	/// 親シーン
	/// </summary>
	public override GameObject parentScene{ get; set; }


	//==========================================================================================
	// 以下、プライベート
	//==========================================================================================
	/// <summary>
	/// 添え字をスキャン
	/// </summary>
	/// <returns> 添え字 | -1.error  </returns>
	/// <param name="iBGMNum">BGM番号</param>
	private int ScanCtrlIndex(int iBGMNum)
	{
		// Returns the first slot holding that number. CreateSound refuses duplicates, so there is
		// at most one. INVALIDBGMNUM is rejected because free slots hold it.
		if(iBGMNum != INVALIDBGMNUM)
		{
			for(int i=0;i<BGM_MAX;i++)
			{
				if(m_BGMNumLists[i] == iBGMNum)
				{
					return i;
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// サウンドIDを取得
	/// </summary>
	/// <returns>  
	///   -1.error
	///   > 0.ID
	/// </returns>
	/// <param name="iBGMNum">BGM番号</param>
	private int GetSoundID(int iBGMNum)
	{
		// Runs the same search as ScanCtrlIndex but returns the slot's ID, and logs an error when
		// nothing matches.
		if(iBGMNum != INVALIDBGMNUM)
		{
			for(int i=0;i<BGM_MAX;i++)
			{
				if(m_BGMNumLists[i] == iBGMNum)
				{
					return m_soundIDLists[i];
				}
			}
		}
		if (Debug.isDebugBuild) Debug.LogError("BGM =("+iBGMNum+") is not found");
		return -1;
	}
	/// <summary>
	/// サウンドIDのみ個別で作る
	/// </summary>
	/// <returns> ID </returns>
	/// <param name="index">添え字</param>
	private int MakeSoundID(int index)
	{
		// IDs come from the slot index, so slot 3 gets ID 103 every time it is reused.
		return index + 100;
	}
	//==========================================================================================
	// 以下、パブリック
	//==========================================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	public override int Initialize()
	{
		// Only BGM numbers are reset here. Sound IDs stay at the array default of 0 until a slot
		// is used or released.
		m_DefaultVolume = 0.5f;

		for(int i=0;i<BGM_MAX;i++)
		{
			m_BGMNumLists[i] = INVALIDBGMNUM;
		}

		return 0;
	}

	/// <summary>
	/// 開放
	/// </summary>
	public override int Release()
	{
		//再生データを全登録削除
		for(int i=0;i<BGM_MAX;i++)
		{
			if(m_SoundDataLists[i] != null)
			{
				// Each object is torn down at once through FourceDestroyBGM, not through the
				// reqDestroy request that DestroySound uses.
				m_SoundDataLists[i].GetComponent<BGMShot>().FourceDestroyBGM();
				m_SoundDataLists[i] = null;
			}
			m_soundIDLists[i] = INVALIDSOUNDID;
			m_BGMNumLists[i]  = INVALIDBGMNUM;
		}
		m_ResType = BGMRes_Type.BGM_None;
		// Clearing ExtBGM before unloading the bundle makes GetStatus report preparing until a new
		// resource is registered.
		ResourceMan.ExtBGM = null;
		ResourceMan.Instance.DestroyAssetBundle(ref m_ResourceGObj);
		m_ResourceGObj = null;

		return 0;
	}
	
	/// <summary>
	/// シーンが変わった時
	/// </summary>
	/// <param name="keepSceneBGM">シーン指定のBGMを残すか</param>
	public override void SceneChange(bool keepSceneBGM)
	{
	}


	/// <summary>
	/// 更新
	/// </summary>
	public override int Update()
	{
		//リソースが割り当たっているがユーザーリソースへの登録が未だの場合登録処理
		if(ResourceMan.ExtBGM == null && m_ResourceGObj != null)
		{
			// A loaded bundle without a registered ExtBGM is retried every frame until
			// ResourceMan.Resource reports OK.
			ResourceObj res = 
				ResourceMan.Resource(ref m_ResourceGObj);
			if(res.Result == ResourceObj.ResultType.OK)
			{
				ResourceMan.ExtBGM = res;
			}
		}
		//破棄待ちBGMか？
		for(int i=0;i<BGM_MAX;i++)
		{
			if(m_SoundDataLists[i] != null)
			{
				// A slot is freed only after its BGMShot raises bDestroyWait. Slots already nulled
				// by DestroySound are skipped here.
				if(m_SoundDataLists[i].GetComponent<BGMShot>().bDestroyWait == true)
				{
					//破棄
					m_SoundDataLists[i].GetComponent<BGMShot>().FourceDestroyBGM();
					m_SoundDataLists[i] = null;
					m_soundIDLists[i] =INVALIDSOUNDID;
					m_BGMNumLists[i] = INVALIDBGMNUM;
				}
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// BGMファイルリソース指定
	/// </summary>
	/// <param name="_resType">リソースタイプ</param>
	public override void SetBGMResource(BGMRes_Type _resType)
	{
		if( m_ResourceGObj != null)
		{
			// Asking again for the loaded type does nothing. A different type first releases every
			// slot, then loads the bundle named by the enum's text.
			if(m_ResType == _resType)
			{
				return;
			}
			Release();
		}

		string path = _resType.ToString();
		m_ResourceGObj = ResourceMan.Instance.ReadAssetBundle(ref path);
		m_ResType = _resType;
	}

	/// <summary>
	/// サウンドを作る
	/// </summary>
	/// <returns> 生成したサウンドのID</returns>
	/// <param name="iBGMNum">BGM番号</param>
	/// <param name="isSceneBGM">この再生をシーン指定するか</param>
	public override int CreateSound(int iBGMNum,bool isSceneBGM)
	{
		//wave data null
		if(iBGMNum == INVALIDBGMNUM)
		{
			return -1;
		}
		
		//すでに同一IDが割り当たっているか
		if(ScanCtrlIndex(iBGMNum) != -1 )
		{
			if (Debug.isDebugBuild) Debug.LogWarning("BGM =("+iBGMNum+") has been previously registered.");
			return 0;
		}
		
		for(int i=0;i<BGM_MAX;i++)
		{
			if(m_SoundDataLists[i] == null)
			{
				GameObject obj = (GameObject)GameObject.Instantiate(m_PrefubOneShot);
				BGMShot bgmShot = obj.GetComponent<BGMShot>();
				bgmShot.bgmNum = iBGMNum;
				bool isLoop = true;
				// These tracks play once; every other BGM number loops.
				if (iBGMNum == (int)BGM_Type.Training00_1 ||
				    iBGMNum == (int)BGM_Type.Training00_2 ||
				    iBGMNum == (int)BGM_Type.Training00_3 ||
				    iBGMNum == (int)BGM_Type.PV01 ||
				    iBGMNum == (int)BGM_Type.PV02 ||
				    iBGMNum == (int)BGM_Type.PV03 ||
				    iBGMNum == (int)BGM_Type.PV04 ||
				    iBGMNum == (int)BGM_Type.PV05) {
					isLoop = false;
				}
				bgmShot.loop = isLoop;
				m_SoundDataLists[i] = obj;
				m_soundIDLists[i] = MakeSoundID(i);
				m_BGMNumLists[i] = iBGMNum;
				// Records this track as the scene's music.
				if (isSceneBGM) {
					m_SceneBGMNum = iBGMNum;
				}
				return m_soundIDLists[i];
			}
		}
		
		//溢れる場合はエラー出力
		if(Debug.isDebugBuild)
		{
			for(int i=0;i<BGM_MAX;i++)
			{
				Debug.Log(i + " :OBJ=" + m_SoundDataLists[i] + " :ID=" + m_soundIDLists[i] + " :Num=" 
				          + m_BGMNumLists[i]);
			}
			Debug.LogError("BGM Max Over !!");
		}
		// -1 means every slot is occupied. The debug dump above lists each slot's object, ID and
		// number.
		return -1;
	}

	/// <summary>
	/// サウンドを破棄
	/// </summary>
	/// <param name="iBGMNum">BGM番号</param>
	public override int DestroySound(int iBGMNum)
	{
		int index = ScanCtrlIndex(iBGMNum);
		if(index == -1)
		{
			//番号が見つからなかった
			if(Debug.isDebugBuild) Debug.LogWarning("BGM =("+iBGMNum+") is not found");
			return 0;
		}
		
		// The object is only asked to destroy itself, and the slot is freed at once, so Update
		// never visits it. The slot's sound ID stays until the slot is reused.
		m_SoundDataLists[index].GetComponent<BGMShot>().reqDestroy = true;
		m_SoundDataLists[index] = null;
		m_BGMNumLists[index]    = INVALIDBGMNUM;
		
		return 0;
	}
	
	/// <summary>
	/// サウンドを一時停止
	/// </summary>
	public override int Suspend()
	{
		return 0;
	}
	
	/// <summary>
	/// サウンドを再開する
	/// </summary>
	public override int Resume()
	{
		return 0;
	}
	
	/// <summary>
	/// 再生を開始する
	/// </summary>
	public override int StartSound(int iBGMNum)
	{
		int index = ScanCtrlIndex(iBGMNum);
		if(index == -1)
		{
			//番号が見つからなかった
			if(Debug.isDebugBuild) Debug.LogWarning("BGM =("+iBGMNum+") is not found");
			return -1;
		}

		// Starting resets the volume to the full scaled level, overriding any earlier SetVolume.
		SetVolume(iBGMNum,1.0f);
		//再生を要求する
		m_SoundDataLists[index].GetComponent<BGMShot>().reqPlay = true;
		
		return 0;
	}
	
	/// <summary>
	/// 再生を停止する
	/// </summary>
	public override int StopSound(int iBGMNum)
	{
		int index = ScanCtrlIndex(iBGMNum);
		if(index == -1)
		{
			//番号が見つからなかった
			if(Debug.isDebugBuild) Debug.LogWarning("BGM =("+iBGMNum+") is not found");
			return -1;
		}
		m_SoundDataLists[index].GetComponent<BGMShot>().reqStop = true;
		
		return 0;
	}


	/// <summary>
	/// 一時停止
	/// </summary>
	/// <returns>The pause.</returns>
	/// <param name="iBGMNum">I BGM number.</param>
	/// <param name="pause">If set to <c>true</c> pause.</param>
	public override int Pause(int iBGMNum , bool pause)
	{
		//指定番号のインデックスを取得する
		int index = ScanCtrlIndex(iBGMNum);
		if(index != -1)
		{
			// Pause applies only to a track already started. reqPause serves both pausing and
			// resuming, and the checks below reject resuming a playing track or pausing a stopped
			// one.
			if(m_SoundDataLists[index].GetComponent<BGMShot>().isPlay == true)
			{ 
				//再生中の曲を再開しようとしたらエラー
				if(m_SoundDataLists[index].GetComponent<BGMShot>().audio.isPlaying == true 
				   && pause == false)
				{
					return -1;
				}
				
				//停止中の曲を一時停止しようとしたらエラー
				if(m_SoundDataLists[index].GetComponent<BGMShot>().audio.isPlaying == false 
				   && pause == true)
				{
					return -1;
				}
				
				m_SoundDataLists[index].GetComponent<BGMShot>().reqPause = true;
				return 0;
			}
			else
			{
				return -1;
			}
		}
		else
		{
			//番号が見つからなかった
			if(Debug.isDebugBuild) Debug.LogWarning("BGM =("+iBGMNum+") is not found");
			return -1;
		}
	}

	private float CalcVolume(float volume)
	{
		// Example: a volume of 1.0, a saved BGM volume of 80 and a DefaultVolume of 0.5 give 1.0 ×
		// 0.8 × 0.5 = 0.4.
		float NewVolume = volume * (SaveData.Instance.SystemSaveData.BGMVolume / 100f);

		NewVolume = NewVolume * DefaultVolume;

		return NewVolume;
	}

	/// <summary>
	/// BGMボリューム調整 0.0F～1.0F
	/// </summary>
	/// <param name="iBGMNum">BGM番号</param>
	/// <param name="volume">ボリューム</param>
	public override int SetVolume(int iBGMNum,float volume)
	{
		//指定番号のインデックスを取得する
		int index = ScanCtrlIndex(iBGMNum);
		if(index == -1)
		{
			//番号が見つからなかった
			if(Debug.isDebugBuild) Debug.LogWarning("BGM =("+iBGMNum+") is not found");
			return -1;
		}

		float newVolume = CalcVolume(volume);
		// The target is both stored and applied directly, so the change is immediate rather than
		// faded.
		m_SoundDataLists[index].GetComponent<BGMShot>().fVolume= newVolume;
		m_SoundDataLists[index].GetComponent<BGMShot>().VolumeSetDirect(newVolume);

		return 0;
    }
	/// <summary>
	/// フェードで使われるボリューム設定(minに掛けて使用する)
	/// </summary>
	/// <param name="iBGMNum">BGM番号</param>
	/// <param name="volume">ボリューム</param>
	/// <param name="fadeTime">フェード時間</param>
	public override int SetFadeVolume(int iBGMNum, float volume,float fadeTime)
	{
		int index = ScanCtrlIndex(iBGMNum);
		if(index == -1)
		{
			//番号が見つからなかった
			if(Debug.isDebugBuild) Debug.LogWarning("BGM =("+iBGMNum+") is not found");
			return -1;
		}

		//すでに鳴っている場合
		//フェードボリューム系のみ指定
		m_SoundDataLists[index].GetComponent<BGMShot>().bFadeVolumeOnly = true;
		// A target of exactly 0 fades out; any other value fades in toward the scaled volume.
		m_SoundDataLists[index].GetComponent<BGMShot>().fadeTime = fadeTime;

		if(volume == 0.0f)
		{
			m_SoundDataLists[index].GetComponent<BGMShot>().fadeType = OneShotFadeType.Out;
		}
		else
		{
			m_SoundDataLists[index].GetComponent<BGMShot>().fadeType = OneShotFadeType.In;
		}
		m_SoundDataLists[index].GetComponent<BGMShot>().fVolume =  CalcVolume(volume);
		return 0;
	}



	/// <summary>
	/// 再生ステータスを取得
	/// </summary>
	/// <returns>0.未登録 | 1.取得不可 | 2.何もしていない | 3.再生中 | 4.一時停止中 | 5.その他</returns>
	/// <param name="iBGMNum">BGM番号</param>
	public override int GetStatus(int iBGMNum)
	{
		int index = ScanCtrlIndex(iBGMNum);
		// Checks run in order: a missing resource or clip gives STATUS_PREPARING, then idle gives
		// STATUS_READY, then pause is checked before playing. A started track whose audio has
		// stopped falls through to STATUS_FINISHED, and an unregistered number gives
		// STATUS_NOSOUND.
		if(index != -1)
		{
			if(ResourceMan.ExtBGM == null)
			{
				return STATUS_PREPARING;//取得出来ないのは再生に影響ないので

			}
			
			BGMShot shot = m_SoundDataLists[index].GetComponent<BGMShot>();
			if(shot.audio.clip == null)
			{
				return STATUS_PREPARING;//取得出来ないのは再生に影響ないので
			}

			if(shot.idol)
			{
				//何もしてないなら
				return STATUS_READY;
			}				
			if(shot.isPlay == true)
			{
				if(shot.isPause == true)
				{
					return STATUS_PAUSING;//一時停止中のとき
				}
				if(shot.audio.isPlaying == true)
				{
					return STATUS_PLAYING;
				}

			}

			return STATUS_FINISHED;
		}

		return STATUS_NOSOUND;
	}
	
#region フェード系
	/// <summary>
	/// フェードスタートサウンド
	/// </summary>
	/// <param name="iBGMNum">BGM番号</param>
	/// <param name="fadeTime">フェード開始時間</param>
	public override int FadeStartSound(int iBGMNum, float fadeTime)
	{
		int index = ScanCtrlIndex(iBGMNum);
		if(index == -1)
		{
			//番号が見つからなかった
			if(Debug.isDebugBuild) Debug.LogWarning("BGM =("+iBGMNum+") is not found");
			return -1;
		}
		// Fade fields are set before StartSound so the play request begins as a fade-in.
		m_SoundDataLists[index].GetComponent<BGMShot>().fadeTime = fadeTime;
		m_SoundDataLists[index].GetComponent<BGMShot>().fadeType = OneShotFadeType.In;

		return StartSound(iBGMNum);
	}
	
	/// <summary>
	/// フェードアウトをして止める処理
	/// </summary>
	/// <param name="iBGMNum">BGM番号</param>
	/// <param name="fadeTime">フェード終了時間</param>
	public override int FadeOutSound(int iBGMNum, float fadeTime)
	{
		if (Debug.isDebugBuild) Debug.LogWarning("FadeOutSound:" + iBGMNum);
		
		int index = ScanCtrlIndex(iBGMNum);
		if(index == -1)
		{
			//番号が見つからなかった
			if(Debug.isDebugBuild) Debug.LogWarning("BGM =("+iBGMNum+") is not found");
			return -1;
		}
		m_SoundDataLists[index].GetComponent<BGMShot>().fadeTime = fadeTime;
		// Only the fade fields change here; no stop request is set.
		m_SoundDataLists[index].GetComponent<BGMShot>().fadeType = OneShotFadeType.Out;
		
		return 0;
	}
#endregion 

	
	/// <summary>
	/// ループ再生
	/// </summary>
	/// <param name="iBGMNum">BGM番号</param>
	public override int LoopPlaySound(int iBGMNum)
	{
		int index = ScanCtrlIndex(iBGMNum);
		if(index == -1)
		{
			//番号が見つからなかった
			if(Debug.isDebugBuild) Debug.LogWarning("BGM =("+iBGMNum+") is not found");
			// Unlike StartSound, an unknown number returns 0 here.
			return 0;
		}
		
		// Forces looping even for the tracks that CreateSound set to play once.
		m_SoundDataLists[index].GetComponent<BGMShot>().loop = true;

		return StartSound(iBGMNum);
	}




	/// <summary>
	/// BGMIDがすでに存在しているか
	/// </summary>
	/// <returns><c>true</c>, if exist sound was ised, <c>false</c> otherwise.</returns>
	/// <param name="iBGMNum">BGM番号</param>
	public override bool IsExistSound(int iBGMNum)
	{
		int index = ScanCtrlIndex(iBGMNum);
		if(index != -1)
		{
			return true;
		}
		
		return false;
	}
}
