/*
 * Zoom lens flare built on BaseLensFlare. It reads a LensFlareZoomData item and clones plane
 * prefabs into two lists that carry per-entry size, tint and position fraction. Each SelfUpdate
 * lays both lists out on a line through the light. The line direction comes from the camera's view
 * axis and the camera-to-light vector, and its length scales with how far the light sits from the
 * near-plane centre. Camera, light, prefabs and data number must be set, for example through
 * SetInfo, before Initialize. DestroyLensFlare destroys the clones and clears the prefab and data
 * references.
 */
using UnityEngine;
using System.Collections;

public class ZoomLensFlare : BaseLensFlare
{
	// レンズフレア用の管理クラス
	private class FlareInfo
	{
		public GameObject obj;		// エフェクト
		/// <summary>
		/// Fraction along the flare line, multiplied by the scaled line length in ShowFlareList.
		/// </summary>
		public float parcentPos;	// 位置パーセント
		
		public FlareInfo(GameObject _obj, float _parcent)
		{
			obj = _obj;
			parcentPos = _parcent;
		}
	}
	
	// ズームレンズフレア用
	public	GameObject[]			m_PlaneFlare;
	private ArrayList 				m_FlareList1;				// PrefabのPlaneも登録しています	
	private ArrayList 				m_FlareList2;				// PrefabのPlaneも登録しています

	GameObject 			m_FlareDataObj;
	int					m_FlareDataNo;
	
	/// <summary>
	/// Base line length before distance scaling.
	/// </summary>
	private	float		MovPower			= 100;

	public ZoomLensFlare()
	{
		m_LensFlareType = LensFlareType.ZoomLens;
	}
	
	// 生成(指定したオブジェクトを生成するバージョン)
	public static GameObject CreateLensFlare(ref GameObject _obj,Camera _camera,Transform _light)
	{
		// エフェクト
		GameObject obj = Instantiate(_obj) as GameObject;
		obj.GetComponent<ZoomLensFlare>().m_Camera		= _camera;
		obj.GetComponent<ZoomLensFlare>().m_Light		= _light;
		
		return obj;
	}

	// すでにあるオブジェクトにアタッチする（GameObject）を渡す場合
	public static void CreateAddLensFlare(ref GameObject _obj,Camera _camera,Transform _light)
	{
		// Adds the component to an existing object; prefabs, data number and Initialize still have
		// to follow.
		_obj.AddComponent<ZoomLensFlare>();
		ZoomLensFlare zoomLensFlare = _obj.GetComponent<ZoomLensFlare>();
		zoomLensFlare.m_Camera		= _camera;
		zoomLensFlare.m_Light		= _light;
	}

	public override void Initialize()
	{
		base.Initialize();
		
		CreateFlareList();
	}
	
	public override void _OnDestroy()
	{
		base._OnDestroy();
		DestroyLensFlare();
	}
	
	public void DestroyLensFlare()
	{
		// インスタンスのLensFlareZoomData削除
		IsView		= false;
		// Clearing the cached data lets SetLensFlareData or GetLensFlareZoomData load it again.
		m_FlareDataObj	= null;
		
		DeleteFlareList();
		m_PlaneFlare		= null;
	}
	
	public override void SelfUpdate()
	{
		base.SelfUpdate();

		// After DestroyLensFlare the prefab array is null, so layout stops here.
		if(m_PlaneFlare == null)
		{
			return;
		}

		ShowFlareList();
	}
	
	//　システムの基本レンズフレアの表示・非表示
	/////////////////////////////////////////////////
	private void ShowFlareList()
	{
		// 位置
		Vector3 pos;
		
		// moveVecの倍数（MovPower）を大きい数値にすると、フレアの散る直線上の範囲が広くなる　
		// （MovPowerに設定したデフォルト数値、fMovPower = 100 の場合、画面いっぱいに広がる感じ）
		float fMovPower = MovPower;
		
		// カメラで設定したNearとFarのViewport座標上での計算
		Vector3 nsp = m_Camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, m_Camera.nearClipPlane));
		Vector3 fsp = m_Camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, m_Camera.farClipPlane));
		// Near-plane centre to far-plane centre, which is the camera's view axis.
		Vector3 moveVec = fsp - nsp;
		
		// 結んだラインと直行するベクトル（広がり系フレアの直線状に写真=プレーンを配置して、正面に向かうため）
		Vector3 forward = m_Light.position - m_Camera.gameObject.transform.position;
		Vector3 sideVec = Vector3.Cross(forward, moveVec);
		// By the triple product, Cross(Cross(f, m), m) = m(f·m) − f|m|², which is the reversed
		// part of the camera-to-light vector perpendicular to the view axis. After normalising,
		// positive fractions therefore move from the light toward the view axis. If the light lies
		// exactly on the axis, the result is zero and every flare sits at the light.
		Vector3 aheadVec = Vector3.Cross(sideVec, moveVec);		
		
		aheadVec = aheadVec.normalized;
		
		// カメラまでの距離に応じてエフェクトの位置がずれないように調整するための係数
		float scaleParam = 0;
		float vp = Vector3.Distance(m_Camera.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)), nsp);	// カメラ Near端 左下　
		float mt = Vector3.Distance(m_Light.position, nsp);
		
		// The ratio mt / vp grows as the light moves away from the near-plane centre. A scaleParam
		// of 1 gives 100 × (2.2 + 0.5) = 270, so a fraction of 0.5 places a flare 135 units from
		// the light.
		scaleParam = mt / vp;
		fMovPower = fMovPower * ((scaleParam * 2.2f) + 0.5f);
		
		
		// カメラのスクリーン座標上に流線型にレンズフレアを配置して操作
		int cnt = 0;
		GameObject objBuf;
		foreach(FlareInfo flare in m_FlareList1)
		{
			objBuf = flare.obj;

			// 位置は常に更新
			pos = m_Light.position + (aheadVec *  fMovPower * flare.parcentPos);
			flare.obj.transform.position = pos;
			SetBillboard( ref objBuf );
		
			// 表示
			flare.obj.GetComponent<MeshRenderer>().enabled = true;
			cnt++;
		}
		
		// flareList2の操作
		aheadVec = Vector3.Cross(moveVec,sideVec);			// 縦方向に広がる
		aheadVec = aheadVec.normalized;
		
		// カメラのスクリーン座標上に流線型にレンズフレアを配置して操作
		cnt = 0;
		foreach(FlareInfo flare in m_FlareList2)
		{
			objBuf = flare.obj;
			
			// 位置は常に更新
			pos = m_Light.position + (aheadVec *  fMovPower * flare.parcentPos);
			flare.obj.transform.position = pos;
			SetBillboard( ref objBuf );
						
			// 表示
			flare.obj.GetComponent<MeshRenderer>().enabled = true;
			
			cnt++;
		}
	}
	
	public override void HideFlareList()
	{
		foreach(FlareInfo flare in m_FlareList1)
		{
			flare.obj.GetComponent<MeshRenderer>().enabled = false;
		}
		foreach(FlareInfo flare in m_FlareList2)
		{
			flare.obj.GetComponent<MeshRenderer>().enabled = false;
		}
	}
	//　システムの基本レンズフレアの表示・非表示　
	/////////////////////////////////////////////////
	

	public void SetInfo(Camera _camera,Transform _light,ref ArrayList _array,int _no)
	{
		m_Camera = _camera;
		m_Light = _light;
		SetPrefavList(ref _array);
		SetLensFlareData(_no);
	}

	public void AddPrefav(ref GameObject _obj)
	{
		int memorysize=m_PlaneFlare==null?0:m_PlaneFlare.Length;

		GameObject[] newprefav= new GameObject[memorysize+1];

		for (int i = 0;  i < memorysize; i++) {

			newprefav[i]=m_PlaneFlare[i];

		}
		
		newprefav [memorysize] = _obj;
		
		m_PlaneFlare = newprefav;
	}


	public void SetPrefavList(ref ArrayList _array)
	{
		m_PlaneFlare = new GameObject[_array.Count];
		for(int i = 0;i<_array.Count;i++)
		{
			GameObject o = (GameObject)_array[i];
			m_PlaneFlare[i] = o;
		}
	}
	
	public void SetLensFlareData(int no)
	{
		m_FlareDataNo = no;
		
		if(m_FlareDataObj == null)
		{
			m_FlareDataObj = Resources.Load("Effect/LensFlare/LensFlareZoomData") as GameObject;
		}
	}
	
	public LensFlareZoomData GetLensFlareZoomData()
	{
		// Reloads the data prefab if DestroyLensFlare cleared it.
		if(m_FlareDataObj == null)
		{
			SetLensFlareData(m_FlareDataNo);
		}
		return m_FlareDataObj.GetComponent<LensFlareZoomData>();
	}
	
	public LensFlareZoomDataItem GetLensFlareZoomDataItem(int no)
	{
		LensFlareZoomData lfzData = GetLensFlareZoomData();
		return lfzData.m_LensFlareDataItems[no];
	}

	private void CreateFlareList()
	{
		DeleteFlareList();
		
		// コンポーネントから使用するデータを取得
		SetLensFlareData(m_FlareDataNo);
		// The item index is the one from SetInfo or SetLensFlareData and must lie within the
		// data's item array.
		LensFlareZoomDataItem item = GetLensFlareZoomDataItem(m_FlareDataNo);
		
		// リストの作成
		int cnt = item.m_LensFlareZoomItems.Length;
		m_FlareList1 = new ArrayList();
		
		// m_PlaneFlare must hold at least one prefab, since modulo by a zero length throws; with 3
		// prefabs, entries 0..4 use prefabs 0, 1, 2, 0, 1.
		for(int i = 0; i < cnt; i++)
		{
			int prefabNo = i % m_PlaneFlare.Length;		// Prefab数でループさせるのは、同じフレアが連続して並ばないようにするため
			GameObject obj = Instantiate(m_PlaneFlare[prefabNo]) as GameObject;
			
			m_FlareList1.Add(new FlareInfo(obj,item.m_LensFlareZoomItems[i].ParcentPos));
			// 拡大率の設定
			obj.transform.localScale = new Vector3(item.m_LensFlareZoomItems[i].Size, item.m_LensFlareZoomItems[i].Size, item.m_LensFlareZoomItems[i].Size);
			// Reading renderer.material gives each clone its own material instance, so the tint
			// does not change the shared prefab material.
			obj.GetComponent<MeshRenderer>().material.SetColor("_TintColor", item.m_Color);
			obj.transform.parent	= this.transform;			// 自分の子供で
			obj.GetComponent<MeshRenderer>().enabled = false;
		}
		
		int cnt2 = item.m_LensFlareZoomItems2.Length;
		m_FlareList2 = new ArrayList();
		
		for(int i = 0; i < cnt2; i++)
		{
			int prefabNo = i % m_PlaneFlare.Length;		// Prefab数でループさせるのは、同じフレアが連続して並ばないようにするため
			GameObject obj = Instantiate(m_PlaneFlare[prefabNo]) as GameObject;
			
			m_FlareList2.Add(new FlareInfo(obj,item.m_LensFlareZoomItems2[i].ParcentPos));
			// 拡大率の設定
			obj.transform.localScale = new Vector3(item.m_LensFlareZoomItems2[i].Size, item.m_LensFlareZoomItems2[i].Size, item.m_LensFlareZoomItems2[i].Size);
			obj.GetComponent<MeshRenderer>().material.SetColor("_TintColor", item.m_Color);
			obj.transform.parent	= this.transform;			// 自分の子供で
			obj.GetComponent<MeshRenderer>().enabled = false;
		}
	}

	/// <summary>
	/// The null checks make repeated calls do nothing after the first.
	/// </summary>
	private void DeleteFlareList()
	{
		// リスト削除1
		if(m_FlareList1 != null)
		{
			foreach(FlareInfo flare in m_FlareList1)
			{
				Destroy(flare.obj);
			}
			m_FlareList1.Clear();
			m_FlareList1 = null;
		}
		
		// リスト削除2
		if(m_FlareList2 != null)
		{
			foreach(FlareInfo flare in m_FlareList2)
			{
				Destroy(flare.obj);
			}
			m_FlareList2.Clear();
			m_FlareList2 = null;
		}
	}
}
