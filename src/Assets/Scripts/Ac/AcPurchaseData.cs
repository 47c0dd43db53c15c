/*
 * Base component for the catalogue scripts: each subclass sets m_Data in its Awake, and the list
 * methods copy entries into a new ArrayList, filtered by character, by character and in-app sale
 * type, or not at all. FindItem then looks up an ID within such a list.
 */
using UnityEngine;
using System.Collections;

public abstract class AcPurchaseData : MonoBehaviour {
	public struct InPurchaseData
	{
		public int ID {get; set; }
		public string ProductName {get; set; }
		public int CharaType {get; set; }
		public int SaleType {get; set; }
		public int WPValue {get; set; }
		public int Price {get; set; }
	}
	
	public enum SaleType	
	{
		PreSet = 0,
		InAppPurchase = 1,
		Event = 2,
	}

	/// <summary>
	/// ストアのシステム側の販売種別（GooglePlayで売るのはアプリ内課金の商品）
	/// </summary>
	public enum SaleTypeForSys
	{
		GooglePlay = SaleType.InAppPurchase,
	}

	/// <summary>
	/// 取引の支払い状態
	/// </summary>
	public enum PayStatus
	{
		NONE = 0,
	}
	
	/// <summary>
	/// Null until a subclass Awake runs, so a list method called before then throws in its foreach.
	/// </summary>
	protected InPurchaseData[] m_Data;
	
	public ArrayList ProductList(WA2Data.CharacterType _chType)
	{
		ArrayList al = new ArrayList();
		foreach(InPurchaseData i in m_Data)
		{
			if(i.CharaType == (int)_chType)
			{
				al.Add(i);
			}
		}
		return al;
	}
	
	public ArrayList IAP_ProductList(WA2Data.CharacterType _chType)
	{
		ArrayList al = new ArrayList();
		foreach(InPurchaseData i in m_Data)
		{
			if(i.CharaType == (int)_chType )
			{
				if(i.SaleType == (int)SaleType.InAppPurchase)
					al.Add(i);
			}
		}
		return al;
	}
	
	public ArrayList ProductList()
	{
		ArrayList al = new ArrayList();
		foreach(InPurchaseData i in m_Data)
		{
			al.Add(i);
		}
		return al;
	}
	
	//指定インデックスの商品データを捜査する
	public static int FindItem(int _id,ref ArrayList _al)
	{
		// Returns the index of the first entry with a matching ID, or -1 if none matches, so the
		// earlier entry wins when IDs repeat; every element must be an InPurchaseData or the cast
		// throws.
		for(int ii = 0;ii < _al.Count;ii++)
		{
			if( ((InPurchaseData)_al[ii]).ID == _id)
			{
				return 	ii;
			}
		}
		//商品項目無し
		return -1;
	}
}
