/*
 * Keeps a single BGMController that survives scene loads. The first instance creates a
 * SoundManager_PC, gives it the OneShot prefab and its own GameObject, and initializes it. Any
 * later instance destroys itself. Each frame it forwards Update to the manager, and it suspends or
 * resumes the manager when the application pauses.
 */
using UnityEngine;

public class BGMController : MonoBehaviour {

	protected static BGMController m_Instance;
	private static SoundManager m_SoundManager;

	public GameObject OneShot;
	
	public bool m_BGMCreate = false;
	
	public static BGMController Instance{
		get{ return m_Instance; }
	}

	public static SoundManager Manager{
		get{ return m_SoundManager; }
	}

	void Awake() {
		// A duplicate destroys itself before any static field is touched, so Instance and Manager
		// keep referring to the first controller.
		if(m_Instance != null){
			Destroy(this.gameObject);
			return;
		}
		m_Instance = this;

		m_SoundManager = new SoundManager_PC();
		SoundManager_PC sm = (SoundManager_PC) m_SoundManager;
		sm.m_PrefubOneShot = this.OneShot;
		m_SoundManager.parentScene = this.gameObject;
		int res = m_SoundManager.Initialize();
		// A failed Initialize is only logged, and only in debug builds. The controller keeps
		// running.
		if ( res == SoundManager.ERROR && Debug.isDebugBuild ){
			Debug.LogError("[Error]SoundManager.Initialize:" + res );
		}
		
  		DontDestroyOnLoad(this.gameObject);
		
	}	
	
	void Update()
	{
		m_SoundManager.Update();
	}	
	
	public void PostCreateSound()
	{

	}
	
	void OnApplicationPause( bool status )
	{
		if ( m_SoundManager != null ){
			if ( status ){
				m_SoundManager.Suspend();
			} else {
				m_SoundManager.Resume();
			}
		}
	}
}
