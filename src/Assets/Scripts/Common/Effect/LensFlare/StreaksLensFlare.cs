/*
 * Streak lens flare built on BaseLensFlare. It clones each prefab in m_PlaneFlare as a hidden
 * child tinted with the colour of the selected LensFlareStreaksData item. Each SelfUpdate then
 * moves every clone to the light, billboards it and scales it from camera distances. Camera,
 * light, prefabs and data number must be set, for example through SetInfo, before Initialize,
 * because CreateFlareList reads all of them. _OnDestroy and DestroyLensFlare destroy the clones
 * and drop the prefab array.
 */
using UnityEngine;
using System.Collections;

public class StreaksLensFlare : BaseLensFlare
{
	// 縞々レンズフレア(SKY)
	public	GameObject[]			m_PlaneFlare;
	private ArrayList 				m_FlareList;				// PrefabのPlaneも登録しています	
	
	GameObject 			m_FlareDataObj;
	int					m_FlareDataNo;

	public StreaksLensFlare()
	{
		m_LensFlareType = LensFlareType.Streaks;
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
		IsView		= false;
		DeleteFlareList();
		m_PlaneFlare		= null;
	}
	
	/// <summary>
	/// Expects a prefab that already carries StreaksLensFlare; prefabs and data number still have
	/// to be supplied separately.
	/// </summary>
	public static GameObject CreateLensFlare(ref GameObject _obj,Camera _camera,Transform _light)
	{
		// エフェクト
		GameObject obj = Instantiate(_obj) as GameObject;
		obj.GetComponent<StreaksLensFlare>().m_Camera		= _camera;
		obj.GetComponent<StreaksLensFlare>().m_Light		= _light;
		
		return obj;
	}

	public override void SelfUpdate()
	{
		base.SelfUpdate();

 		ShowFlareList();
	}

	private void ShowFlareList()
	{
		int flare_cnt = 0;

		// カメラ チェックポイントまでの距離
		float camera_checkpoint_distance = GetCameraLightDistance();

		// カメラまで近いほど表示を大きく
		float camera_check_near_distance = GetCameraCenterNearDistance();
		// Scale rises with the distance ratio: near 10 over checkpoint 20 gives 0.5 × 4 + 2 = 4,
		// and while both distances are positive the scale stays above 2.
		float scale = (camera_check_near_distance / camera_checkpoint_distance) * 4f + 2;
		foreach(GameObject flare in m_FlareList)
		{
			GameObject obj = flare;

			// 常時座標は更新
			flare.transform.position = m_Light.position;
			SetBillboard( ref obj );

			// 近いほど見やすく
			Vector3 scaleOrg = flare.transform.localScale;
			scaleOrg.x = scaleOrg.y = scaleOrg.z = scale;
			flare.transform.localScale = scaleOrg;
			
			flare.GetComponent<MeshRenderer>().enabled = true;

			flare_cnt++;
		}
	}
	
	public override void HideFlareList()
	{
		foreach(GameObject flare in m_FlareList)
		{
			flare.GetComponent<MeshRenderer>().enabled = false;
		}
	}



	// 必要なデータを生成
	private void CreateFlareList()
	{
		// Earlier clones are destroyed first, so repeated Initialize calls do not stack flares.
		DeleteFlareList();
		
		// データ取得
		LensFlareStreaksData data 		= m_FlareDataObj.GetComponent<LensFlareStreaksData>();
		// m_FlareDataNo must be a valid index into the data's item array.
		LensFlareStreaksDataItem item	= data.m_LensFlareDataItems[m_FlareDataNo];
		
		
		m_FlareList = new ArrayList();
		
		// 縞々レンズフレアは渡されているデータから順に設定
		for(int i = 0; i < m_PlaneFlare.Length; i++)
		{
			GameObject trg;

			trg = Instantiate(m_PlaneFlare[i]) as GameObject;
			trg.transform.position	= m_Light.position;
			trg.transform.parent	= this.transform;			// 自分の子供で
			trg.transform.localScale = new Vector3(2f,2f,2f);
			MeshRenderer meshRender = trg.GetComponent<MeshRenderer>();
			Color col = item.m_Color;
			meshRender.material.SetColor("_TintColor", col);
			// Clones start hidden; the next ShowFlareList enables them.
			trg.GetComponent<MeshRenderer>().enabled = false;
			
			m_FlareList.Add(trg);
		}
	}

	private void DeleteFlareList()
	{
		// リスト削除
		if(m_FlareList != null)
		{
			foreach(GameObject flare in m_FlareList)
			{
				Destroy(flare);
			}
			m_FlareList.Clear();
			m_FlareList = null;
		}
	}
	
	public void SetInfo(Camera _camera,Transform _light,ref ArrayList _array,int _no)
	{
		m_Camera = _camera;
		m_Light = _light;
		SetPrefavList(ref _array);
		SetLensFlareData(_no);
	}
	
	/// <summary>
	/// Grows the array by one and appends; no clone exists for the new prefab until CreateFlareList
	/// runs again.
	/// </summary>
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
			// The data prefab is loaded once and cached; later calls only change the item index.
			m_FlareDataObj = Resources.Load("Effect/LensFlare/LensFlareStreaksData") as GameObject;
		}
	}

}
