/*
 * Manages asset bundles as child GameObjects, each carrying a ResourceObj loader, keeps a static
 * list of them, and tracks an extension bundle through a small status value. Awake makes the first
 * instance the singleton and loads ResourceVersion from Resources. Start calls ReadExtension, and
 * Update then polls: status 0 waits until the extension bundle reports OK and then sets 1, while
 * status -1 retries ReadExtension every frame. ResourceObj starts its load on the frame after
 * Execute, reading from a local file, the Android main OBB or streaming assets. Its typed getters
 * return null until the load result is OK.
 */
using UnityEngine;
using System;
using System.Collections;


// リソースマネージャー
public class ResourceMan :	MonoBehaviour
{
	private const string				AssetBundleExtension	= ".unity3d";
	private static ResourceMan			m_Instance				= null;
	private static ResourceVersion		m_VersionData			= null;
	private static GameObject			m_Extension				= null;
	private static ResourceObj			m_ExtensionRes			= null;
	/// <summary>
	/// 0 means the extension bundle is requested and being polled, 1 means it is ready in
	/// m_ExtensionRes, and -1 means a prerequisite is missing, which Update retries.
	/// </summary>
	private static int					m_ExtensionStatus		= 0;
	private static ResourceObj			m_ExtensionSE			= null;
	private static ResourceObj			m_ExtensionBGM			= null;
	//--------------------------------------------------------------------
	// iAndroid apkダウンロード用データ
	private	static string				m_MainOBBPath			= null;
	public static string MainOBBPath
	{
		get{ return m_MainOBBPath; }
	}
	//--------------------------------------------------------------------
	// iAndroid apkダウンロード用フラグ
	public static bool MainOBBFetch
	{
		get; set;
	}

	// AwakeはInstantiate()直後に、StartはUpdateの実行直前に１度だけ実行
	void Awake()
	{
		// Only the first instance registers. m_VersionData stays null until this runs, so the
		// static version getters throw if called earlier.
		if (m_Instance == null)
		{
			m_Instance = this;

			m_VersionData = (Resources.Load("ResInfo/AssetBundleVersion") as GameObject).GetComponent<ResourceVersion>();
			m_ExtensionStatus = 0;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		ReadExtension();
	}

	private static ArrayList				m_ObjList				= new ArrayList();


	//--------------------------------------------------------------------
	// ボイス管理用
	private static ArrayList				m_VoiceResInfoList		= new ArrayList();
	public ResourceObj GetVoiceRes(int _num)
	{
		for (int i = 0; i < m_VoiceResInfoList.Count; ++i)
		{
			VoiceResInfo info = (VoiceResInfo)m_VoiceResInfoList[i];
			// Ranges are inclusive and searched in insertion order, so with overlapping ranges the
			// earliest entry added wins; returns null if none matches.
			if( info.iMin <= _num && info.iMax >= _num)
			{
				return info.pResObj;
			}
		}
		return null;
	}
	/// <summary>
	/// 最小番号、最大番号、数を範囲の指定を行う
	/// </summary>
	/// <paramname="_min">Minimum.</param>
	/// <paramname="_max">Max.</param>
	public int AddVoiceResInfo(int _min, int _max, int _count, ResourceObj _resObj)
	{
		VoiceResInfo info	= new VoiceResInfo();
		info.iCount			= _count;
		info.iMax			= _max;
		info.iMin			= _min;
		info.pResObj		= _resObj;
		m_VoiceResInfoList.Add(info);
		// The returned key is the entry's default object hash; RemoveVoiceResInfo(int) removes the
		// first entry whose hash equals it.
		return info.GetHashCode();
	}
	public void RemoveVoiceResInfo(int _key)
	{
		for (int i = 0; i < m_VoiceResInfoList.Count; ++i)
		{
			// The loop stops at the first match, so at most one entry is removed.
			if (m_VoiceResInfoList[i].GetHashCode() == _key )
			{
				VoiceResInfo info = (VoiceResInfo)m_VoiceResInfoList[i];
				info.pResObj = null;
				m_VoiceResInfoList.RemoveAt(i);
				break;
			}
		}
	}
	public void RemoveVoiceResInfo()
	{
		// Resourceはすべて消しておく
		for (int i = 0; i < m_VoiceResInfoList.Count; ++i)
		{
			VoiceResInfo info = (VoiceResInfo)m_VoiceResInfoList[i];
			info.pResObj = null;
		}
		m_VoiceResInfoList.Clear();
	}
	//--------------------------------------------------------------------
	public static ResourceMan Instance
	{
		get{ return m_Instance; }
	}
	public static int ExtensionFirstSE
	{
		get { return m_VersionData.iSEExtensionFirst; }
	}
	public static int ExtensionEndSE
	{
		get { return m_VersionData.iSEExtensionEnd; }
	}
	public static int VersionExtension
	{
		get { return m_VersionData.iExtension; }
	}
	public static ResourceObj ExtRes
	{
		get { return m_ExtensionRes; }
	}
	public static ResourceObj ExtSE
	{
		get { return m_ExtensionSE; }
		set { m_ExtensionSE = value; }
	}
	public static ResourceObj ExtBGM
	{
		get { return m_ExtensionBGM; }
		set { m_ExtensionBGM = value; }
	}
	public void DestroyAssetBundle( ref GameObject _gobj )
	{
		// Removing the object from m_ObjList keeps this manager's OnDestroy from destroying it
		// again; ResourceObj.OnDestroy unloads the bundle.
		m_ObjList.Remove(_gobj);
		Destroy(_gobj);
	}
	public void DestroyAssetBundle( GameObject _gobj )
	{
		DestroyAssetBundle(ref _gobj);
	}
	void OnDestroy()
	{
		// Voice entries and extension references are dropped first; then every bundle object made
		// by ReadAssetBundle is destroyed and the singleton slot is freed.
		m_ExtensionStatus	= -1;
		RemoveVoiceResInfo();
		m_VoiceResInfoList	= null;
		m_ExtensionSE		= null;
		m_ExtensionBGM		= null;
		m_ExtensionRes		= null;
		m_Extension			= null;
		foreach(GameObject gobj in m_ObjList)
		{
			Destroy(gobj);
		}
		m_ObjList.Clear();
		m_ObjList		= null;
		m_Instance		= null;
	}

	// Update is called once per frame
	void Update ()
	{
		if ( m_ExtensionStatus == 0 )
		{
			// Polling continues every frame while the result is anything other than OK.
			if ( Resource(ref m_Extension).Result == ResourceObj.ResultType.OK )
			{
				m_ExtensionRes		= Resource(ref m_Extension);
				m_ExtensionStatus	= 1;
			}
		}
		// apk/obbダウンロード未完了の場合の再トライ
		else if( m_ExtensionStatus == -1 )
		{
			ReadExtension();
		}
	}

	
	//--------------------------------------------------------------------
	// Method
	public void ReadExtension()
	{
		// apk/obbダウンロード依存系
		if ( Application.platform == RuntimePlatform.Android )
		{
			// On Android nothing loads until MainOBBFetch is true and the main OBB path resolves.
			// Each failure sets status -1 so that Update retries on the next frame.
			if( !MainOBBFetch )
			{
				m_ExtensionStatus = -1;
				return;
			}

			// The path is resolved once and cached, so later retries skip this block.
			if( m_MainOBBPath == null )
			{
				string expPath = GooglePlayDownloader.GetExpansionFilePath();
				if( expPath == null )
				{
					m_ExtensionStatus = -1;
					return;
				}

				m_MainOBBPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				if( m_MainOBBPath == null )
				{
					m_ExtensionStatus = -1;
					return;
				}
			}
		}


		// The extension bundle object is created only once; a later call just returns to polling.
		if ( m_Extension == null )
		{
			string path = "extension";
			m_Extension = ReadAssetBundle(ref path, VersionExtension);
		}
		m_ExtensionStatus	= 0;
	}

	public GameObject ReadAssetBundle( ref string _name )
	{
		return ReadAssetBundle(ref _name, VersionExtension);
	}

	/// <summary>
	/// Creates a child GameObject named after the bundle, attaches a ResourceObj, registers the
	/// object in m_ObjList and flags it to load on its next Update. Callers then poll
	/// Resource(obj).Result.
	/// </summary>
	private GameObject ReadAssetBundle( ref string _name, int _version )
	{
		GameObject	new_obj		= new GameObject(_name);
		new_obj.transform.parent	= transform;
		ResourceObj	resobj		= new_obj.AddComponent<ResourceObj>();
		resobj.Initalize( ref _name, _version );
		m_ObjList.Add(new_obj);
		resobj.Execute();
		return new_obj;
	}

	public static ResourceObj Resource( ref GameObject _gobj )
	{
		return _gobj.GetComponent<ResourceObj>();
	}
	public static ResourceObj Resource( GameObject _gobj )
	{
		return Resource( ref _gobj );
	}

	public static void CleanCache()
	{
		Caching.CleanCache();
	}

	public static string VersionName ()
	{
		return "01A";
	}

 	public static string VersionName ( BaseScene.SceneBuildType _type )
	{
		// Only the iPhone5 build type gets the B suffix; every other type falls back to 01A.
		switch ( _type )
		{
			case BaseScene.SceneBuildType.iPhone5:
				return "01B";
			default:
				return "01A";

		}
	}

	public static string VersionNameUB ()
	{
		return "_01A_";
	}
	
	public static string VersionNameUB ( BaseScene.SceneBuildType _type )
	{
		switch ( _type )
		{
			case BaseScene.SceneBuildType.iPhone5:
				return "_01B_";
			default:
				return "_01A_";
				
		}
	}

	public static string MakeURLAssetBundleSA( ref string _name )
	{
		return _MakeURLAssetBundleSA( ref _name );
	}

	private static string _MakeURLAssetBundleSA( ref string _name )
	{
		string url;
		if (Application.platform == RuntimePlatform.Android)
			url = Application.streamingAssetsPath + "/" + _name + AssetBundleExtension;
		else
			url = "file://" + Application.streamingAssetsPath + "/" + _name + AssetBundleExtension;
		return url;
	}

	public static string MakeURLMainOBB( ref string _name )
	{
		// Points into the main OBB archive through a jar URL; MainOBBPath must already be resolved
		// by ReadExtension.
		return "jar:file://" + MainOBBPath + "!/" + _name + AssetBundleExtension;
	}
	
	public static string MakeFileName( ref string _name )
	{
		return Application.streamingAssetsPath + "/" + _name + AssetBundleExtension;
	}
}



// ボイス情報
public class VoiceResInfo
{
	/// <summary>
	/// iMin and iMax give an inclusive voice-number range served by pResObj; ResourceMan stores
	/// iCount but never reads it.
	/// </summary>
	public int			iMax;
	public int			iMin;
	public int			iCount;
	public ResourceObj	pResObj;
}


// リソース実体
public class ResourceObj : MonoBehaviour
{
	public enum ResultType
	{
		Invalid				= -3,
		ErrorNetwork		= -2,
		Busy				= -1,
		OK					= 0,
	}

	public ResultType Result
	{
		get { return m_ResultType; }
	}

	public bool IsFileIO
	{
		get { return m_isFileIO;}
		set { m_isFileIO = value;}
	}
	
	protected WWW						m_WWW					= null;
	private bool						m_Execute				= false;
	private string						m_OriginalName			= null;
	private int							m_Version				= 0;
	/// <summary>
	/// Busy from Awake until a load coroutine finishes, and Invalid after OnDestroy.
	/// </summary>
	private ResultType					m_ResultType			= ResultType.Busy;
	private bool						m_isFileIO				= false;
	private AssetBundleCreateRequest	m_AssetBundleCreateRequest	= null;


	public UnityEngine.Object GetBaseObject( ref string _file_name )
	{
		return GetObject(ref _file_name);
	}
	public TextAsset GetTextAsset( ref string _file_name )
	{
		return GetObject(ref _file_name) as TextAsset;
	}
	public Texture2D GetTexture2D( ref string _file_name )
	{
		return GetObject(ref _file_name) as Texture2D;
	}
	public Texture GetTexture( ref string _file_name)
	{
		return GetObject(ref _file_name) as Texture;
	}
	public Material GetMaterial( ref string _file_name )
	{
		return GetObject(ref _file_name) as Material;
	}
	public AnimationClip GetAnimationClip( ref string _file_name )
	{
		return GetObject(ref _file_name) as AnimationClip;
	}
	public GameObject GetGameObject( ref string _file_name )
	{
		return GetObject(ref _file_name) as GameObject;
	}
	public AudioClip GetAudioClip( ref string _file_name )
	{
		return GetObject(ref _file_name) as AudioClip;
	}

	public void Execute()
	{
		// This only sets a flag. The load starts in the next Update, so IsFileIO must be set
		// before then to take effect.
		m_Execute = true;
	}
	public void Initalize( ref string _name, int _version )
	{
		m_OriginalName	= _name;
		m_Version		= _version;
	}

	void Awake()
	{
		m_ResultType = ResultType.Busy;
	}
	void Update()
	{
		if ( m_Execute == true )
		{
			m_Execute = false;
			// The flag is cleared first so that each Execute starts exactly one coroutine; file
			// reading takes priority over the platform choice.
			if ( m_isFileIO == true )
			{
				StartCoroutine ( FileRead() );
			}else
			if ( Application.platform == RuntimePlatform.Android )
			{
				StartCoroutine ( ReadOBB() );
			}else{
				StartCoroutine ( Read() );
			}
		}
	}

	void OnDestroy()
	{
		m_ResultType	= ResultType.Invalid;
		m_OriginalName.Remove(0);
		if ( m_WWW != null )
		{
			// Unload(true) also destroys objects already loaded from the bundle, so references
			// obtained from the getters become invalid.
			if ( m_WWW.assetBundle != null )
				m_WWW.assetBundle.Unload(true);
			m_WWW.Dispose();
			m_WWW = null;
		}
		if( m_AssetBundleCreateRequest != null )
		{
			if ( m_AssetBundleCreateRequest.assetBundle != null )
				m_AssetBundleCreateRequest.assetBundle.Unload(true);
			m_AssetBundleCreateRequest = null;
		}
	}

	protected UnityEngine.Object GetObject( ref string _file_name )
	{
		if ( m_ResultType == ResultType.OK )
		{
			UnityEngine.Object load_object = null;

			// The bundle source must match the path Update chose: the create request for file
			// reads, the WWW for the other two.
			if ( m_isFileIO == true )
			{
				var assetBundle = m_AssetBundleCreateRequest.assetBundle;
				load_object		= assetBundle.Load(_file_name);
			}else{
				load_object		= m_WWW.assetBundle.Load(_file_name);
			}

			return load_object;
		}
		else
		{
			return null;
		}
	}
	private IEnumerator Read()
	{
		string url		= ResourceMan.MakeURLAssetBundleSA(ref m_OriginalName);

		// A cached copy is reused when the same URL and version were loaded before; a different
		// m_Version forces a fresh load.
		m_WWW			= WWW.LoadFromCacheOrDownload( url, m_Version );
		yield return m_WWW;
		if ( m_WWW.error != null )
		{
			m_ResultType = ResultType.ErrorNetwork;
		}else
		{
			m_ResultType = ResultType.OK;
		}
	}

	private IEnumerator ReadOBB()
	{
		string url		= ResourceMan.MakeURLMainOBB(ref m_OriginalName);
		
		m_WWW			= WWW.LoadFromCacheOrDownload( url, m_Version );
		yield return m_WWW;
		if ( m_WWW.error != null )
		{
			m_ResultType = ResultType.ErrorNetwork;
		}else
		{
			m_ResultType = ResultType.OK;
		}
	}

	private IEnumerator FileRead()
	{
		string url		= ResourceMan.MakeFileName(ref m_OriginalName);

		// The whole file is read synchronously; if this throws, the coroutine stops and Result
		// stays Busy.
		var bytes					= System.IO.File.ReadAllBytes(url);
		m_AssetBundleCreateRequest	= AssetBundle.CreateFromMemory(bytes);	// _versionは使用しない

		yield return m_AssetBundleCreateRequest;
		// URLのエラー系は取れない状況ですかね…。
		m_ResultType = ResultType.OK;
	}
}




public class ResourceVersion : MonoBehaviour
{
	/// <summary>
	/// Values come from the component on the ResInfo/AssetBundleVersion prefab; iExtension is the
	/// cache version used for the extension bundle.
	/// </summary>
	public	int		iExtension;
	public	int		iSEExtensionFirst;
	public	int		iSEExtensionEnd;
}
