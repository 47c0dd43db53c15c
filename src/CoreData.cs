/*
 * Holds game-wide state behind a static Instance: the first instance to wake becomes Instance,
 * loads the save data and adds a ResourceMan component. It combines saved and store WP into one
 * clamped total and tracks the start time and running WP of a communication scene between
 * CommunicateSceneStart and CommunicateSceneEnd. It also keeps a bit set of continuation flags and
 * the selected PV numbers for each character type.
 */
using UnityEngine;

/// <summary>
/// コアデータです
/// </summary>
public class CoreData : MonoBehaviour
{
	public	SceneType	beforeSceneType = SceneType.NULL;	// 前のシーンのタイプ

	private static CoreData			m_Instance;
	private static bool				m_InitializeComplite = false;
	private uint					m_ContinuationStatus = 0;
	private static ResourceMan		m_ResourceMan;

	private int						m_WP = 0;
	private SaveData				m_SaveData = null;

	private long	m_CommunicateSceneStartTime = 0;
	private bool	m_CommunicateSceneStartTimeLatch = false;
	private int		m_CommunicateSceneTotalWP = 0;

	/// <summary>
	/// 選択中のPVナンバーです;
	/// </summary>
	private int[]	m_SelectPVNum = new int[2];

	/// <summary>
	/// 選択中のステージPVナンバーです;
	/// </summary>
	private int[]	m_SelectPVStg = new int[2];

	private static BaseScene.SceneBuildType			m_BuildType;

	public SaveData GetSaveData
	{
		get
		{
			return m_SaveData;
		}
	}

	/// <summary>
	/// WPです
	/// </summary>
	public int WP
	{
		get
		{
			// The sum is clamped to 0..999999; for example, 999000 saved plus 5000 from the store
			// gives 999999.
			return Mathf.Clamp(m_SaveData.GetPayload.WP + StoreManager.Instance.WP, 0, 999999);
		}
	}

	/// <summary>
	/// 今回の通信で取得したWPです。
	/// <para>値を足していきます。</para>
	/// </summary>
	public int CommunicateTotalWP
	{
		get
		{
			return m_CommunicateSceneTotalWP;
		}
		set
		{
			// Assignment adds to the total instead of replacing it, so setting 50 twice yields
			// 100; only CommunicateSceneStart resets it to zero.
			m_CommunicateSceneTotalWP += value;
		}
	}

	/// <summary>
	/// ビルドタイプです
	/// </summary>
	public static BaseScene.SceneBuildType BuildType
	{
		get
		{
			return m_BuildType;
		}
		set
		{
			m_BuildType = value;
		}
	}
	

	public static CoreData Instance
	{
		get
		{
			return m_Instance;
		}
	}

	void Awake()
	{
		// Later instances skip this block, so Instance keeps pointing at the first one.
		if(m_Instance == null)
		{
			m_Instance = this;
			m_SaveData = SaveData.Instance;
			m_SaveData.Load();
			m_ResourceMan = gameObject.AddComponent<ResourceMan>();
			BackTitleInitialize();
			m_SelectPVNum[0] = 0;	//サリナの初期状態
			m_SelectPVNum[1] = 0;	//コトリちゃんの初期状態
			m_SelectPVStg[0] = 0;	//サリナの初期状態
			m_SelectPVStg[1] = 0;	//コトリちゃんの初期状態
		}
	}

	void Start()
	{

	}


	/// <summary>
	/// 通信シーンに入った時に呼びます
	/// </summary>
	public bool CommunicateSceneStart()
	{
		// A second call before CommunicateSceneEnd returns false and keeps the first start time
		// and WP total.
		if(m_CommunicateSceneStartTimeLatch)
		{
			return false;
		}
		m_CommunicateSceneStartTimeLatch = true;
		// Stored as DateTime.ToBinary of local time; DateTime.FromBinary turns it back into a
		// DateTime.
		m_CommunicateSceneStartTime = System.DateTime.Now.ToBinary();
		m_CommunicateSceneTotalWP = 0;
		return true;
	}

	/// <summary>
	/// 通信シーンから出た時に呼んでください
	/// </summary>
	public void CommunicateSceneEnd()
	{
		m_CommunicateSceneStartTimeLatch = false;
	}

	/// <summary>
	/// 通信シーンに入った時の時間を取得します。
	/// </summary>
	public long CommunicateSceneStartDateTime
	{
		get
		{
			return m_CommunicateSceneStartTime;
		}
	}

	/// <summary>
	/// 初期化タイミングで呼ぶべき処理
	/// </summary>
	public void BackTitleInitialize()
	{
		ResetContinuationStatus(ContinuationStatus.PowerOnGame);
	}


	/// <summary>
	/// 継続する情報がonかどうかを調べます
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public bool IsContinuationStatus(ContinuationStatus type)
	{
		// Each ContinuationStatus value is a bit position; for example, a value of 3 tests mask 8.
		// A shift on a uint uses only the low five bits of the count, so values must stay within
		// 0..31.
		uint value = 1;
		value <<= (int)type;
		uint result = m_ContinuationStatus & value;
		if(result == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 継続する情報をセットします。
	/// </summary>
	/// <param name="type"></param>
	public void SetContinuationStatus(ContinuationStatus type)
	{
		uint value = 1;
		value <<= (int)type;
		m_ContinuationStatus |= value;
	}

	/// <summary>
	/// そのフラグを下します。
	/// </summary>
	/// <param name="type"></param>
	public void ResetContinuationStatus(ContinuationStatus type)
	{
		uint value = 1;
		value <<= (int)type;
		m_ContinuationStatus &= ~value;
	}


	/// <summary>
	/// Both PV arrays have two entries, so the character type must cast to 0 or 1 or the index
	/// throws.
	/// </summary>
	public int GetSelectPVNum(WA2Data.CharacterType _type)
	{
		return m_SelectPVNum[(int)_type];
	}
	public void SetSelectPVNum(WA2Data.CharacterType _type, int _pvStg)
	{
		m_SelectPVNum[(int)_type] = _pvStg;
	}

	public int GetSelectPVStg(WA2Data.CharacterType _type)
	{
		return m_SelectPVStg[(int)_type];
	}
	public void SetSelectPVStg(WA2Data.CharacterType _type, int _pvStg)
	{
		m_SelectPVStg[(int)_type] = _pvStg;
	}
}
