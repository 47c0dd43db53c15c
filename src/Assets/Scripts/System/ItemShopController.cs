/*
 * Builds the in-app purchase catalogue for the shop. Item lists for each character and for shared
 * items are read from purchase-data components on the parent scene and kept in a master list keyed
 * by product type. From that list the code makes store product identifier requests for items not
 * yet owned. When the store replies, SetReciveProducts keeps the returned products and, on Android
 * and iOS, copies their prices into the master list; AddReceivedProductList then turns every
 * master entry into a ProductItemInfo row whose productListNo points into the returned list, which
 * PurchaseProductItem uses to start a purchase. Initialize must run before the list is built, and
 * DestroyController releases both lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using static WA2Data;

/// <summary>
/// Display and purchase state of one shop entry, copied between the controller, the list rows and
/// the detail view.
/// </summary>
public class ProductItemInfo
{
	public StoreManager.ProductType productType;
	public int ID;
	public CharacterType Charatype;

	public string BigName;	// プロダクトリストに対する名前
	public string SmallName;	// ここのリストについての名前
	/// <summary>
	/// Already formatted for display; AddProductItemList prefixes the yen sign to the numeric
	/// price.
	/// </summary>
	public string Price;
	
	public bool isHave;
	/// <summary>
	/// Set for unowned PV edit or PV stage items while no PV is owned; the views then disable the
	/// purchase button but still show the price.
	/// </summary>
	public bool isNonPurchase;
	
	// プロダクトリストでの順番
	public int productListNo;
	
	public ProductItemInfo()
	{
		Charatype = CharacterType.Kazusa;
        productType = StoreManager.ProductType.ClothesKazusa;
		ID = 0;
		BigName = string.Empty;
		SmallName = string.Empty;
		Price = string.Empty;
		isHave = false;
		isNonPurchase = false;
	}
	
	/// <summary>
	/// Leaves productListNo untouched, so a caller that needs it sets it separately, as
	/// AddProductItemList does before calling this.
	/// </summary>
	public void SetInfo(CharacterType c_type, StoreManager.ProductType p_type, int p_id, 
						string big, string small, string price, bool have, bool non_purchase)
	{
		Charatype = c_type;
        productType = p_type;
		ID = p_id;
		BigName = big;
		SmallName = small;
		Price = price;
		isHave = have;
		isNonPurchase = non_purchase;
	}
	
	/// <summary>
	/// Full copy including productListNo; every field is a value or a string, so later changes to
	/// the source object do not reach the copy.
	/// </summary>
	public void SetInfo(ProductItemInfo info)
	{
		Charatype = info.Charatype;
        productType = info.productType;
		ID = info.ID;
		BigName = info.BigName;
		SmallName = info.SmallName;
		Price = info.Price;
		isHave = info.isHave;
		isNonPurchase = info.isNonPurchase;
		productListNo = info.productListNo;
	}
};

public class ItemShopController : MonoBehaviour
{
	public const string CharaNameKAZUSA = "かずさ";
	public const string CharaNameSETUNA = "雪菜";
	
	public enum ConnectType
	{
		None = 0,
		ProductList,				// プロダクトリスト
		Purchase,				// 購入
		Restore  				// 以前の購入状況
	}

    /// <summary>
    /// Pairs one product type with the full list of purchase-data entries read for it; Clear
    /// empties the referenced list itself, not just this wrapper.
    /// </summary>
    public class ProductArrayID 
	{
		private System.Collections.ArrayList m_Array;
        private StoreManager.ProductType m_Type;
		
        public ProductArrayID(System.Collections.ArrayList arr, StoreManager.ProductType product_type)
		{
			SetInfo(arr, product_type);
		}
		
		public System.Collections.ArrayList ProductArray { get { return m_Array; } }
        public StoreManager.ProductType ProductType { get { return m_Type; } }
		
		public void SetInfo(System.Collections.ArrayList arr, StoreManager.ProductType product_type)
		{
			m_Array = arr;
			m_Type = product_type;
		}
		
		public void Clear()
		{
			m_Array.Clear();
		}
	};
	
	public BaseScene parentScene;
	private bool m_isLoadProductItem;
	
	public List<StoreProduct> m_Products;
	/// <summary>
	/// One ProductArrayID per product type, in build order: Kazusa's PV, clothes, head and face
	/// lists, the same four for Setuna, then 2D background, PV edit and 3D stage.
	/// </summary>
	private System.Collections.ArrayList m_ProductMasterList;
    
    private ConnectType m_connectType;                  // 接続種類
    private ConnectType m_preConnectType;               // 前回の接続種類
	
	// ----------------------------------------------------------------------
	// Property
	// ----------------------------------------------------------------------
	public bool IsLoadProductItem{ get{return m_isLoadProductItem; } set{m_isLoadProductItem = value; }}
	/// <summary>
	/// Setting a non-None value also records it as the previous type, so PreConnectType keeps the
	/// last real connection after the current one is reset to None.
	/// </summary>
	public ConnectType NowConnectType{ get{return m_connectType; } set{ m_connectType = value; if(value != ConnectType.None) m_preConnectType = value; }}
	public ConnectType PreConnectType{ get{ return m_preConnectType; }}
	
	// ----------------------------------------------------------------------
	// Initialize
	// ----------------------------------------------------------------------
	public void Initialize()
	{
		// Must run before CreateProductRequestList, since the builders add entries to this list
		// and need it to exist.
		m_ProductMasterList = new System.Collections.ArrayList();
	}

	public void OnDestroy()
	{
	}
	
	/// <summary>
	/// Empties each per-type list before dropping the master list; after this, Initialize has to
	/// run again before the catalogue can be rebuilt.
	/// </summary>
	public void DestroyController()
	{
		if(m_ProductMasterList != null)
		{
			foreach(ProductArrayID master in m_ProductMasterList)
				master.Clear();
			
			m_ProductMasterList.Clear();
			m_ProductMasterList = null;
		}
		
		if(m_Products != null)
			m_Products.Clear();
		
		m_Products = null;
	}
	
	// ----------------------------------------------------------------------
	// Item Option

	public System.Collections.ArrayList CreateProductRequestList()
	{
		// Collects request identifiers in the same order as the master list is filled.
		System.Collections.ArrayList ret_list = new System.Collections.ArrayList();

		// Rebuilding starts from an empty master list, so repeated calls do not add duplicate
		// per-type entries.
		if(m_ProductMasterList != null)
		{
			foreach(ProductArrayID master in m_ProductMasterList)
				master.ProductArray.Clear();
			m_ProductMasterList.Clear();
		}
		
		// かずさ
		System.Collections.ArrayList chara_item01 = MakeProductIDListChara(CharacterType.Kazusa, ref m_ProductMasterList);
		ret_list.AddRange(chara_item01);
		// Only the temporary list is emptied; its identifiers were already copied into ret_list by
		// AddRange.
		chara_item01.Clear();
		
		// 雪菜
		System.Collections.ArrayList chara_item02 = MakeProductIDListChara(CharacterType.Setuna, ref m_ProductMasterList);
		ret_list.AddRange(chara_item02);
		chara_item02.Clear();
		
		// 共通
		System.Collections.ArrayList common_item = MakeProductIDListCommon(ref m_ProductMasterList);
		ret_list.AddRange(common_item);
		common_item.Clear();

		return ret_list;
	}

	/// <summary>
	/// Adds four product types for one character, choosing the Setuna variant of each type for
	/// Setuna and the Kazusa variant for any other character type.
	/// </summary>
	private System.Collections.ArrayList MakeProductIDListChara(CharacterType chara_type, ref System.Collections.ArrayList productArray)
	{
		System.Collections.ArrayList ret_list = new System.Collections.ArrayList();
		
		// PV
        StoreManager.ProductType product_type = StoreManager.ProductType.PVKazusa;
		if(chara_type == CharacterType.Setuna)
            product_type = StoreManager.ProductType.PVSetuna;
		// Purchase data for each category comes from a component on the parent scene's game
		// object.
		AcPVData pvdata = parentScene.gameObject.GetComponent<AcPVData>();
		InnerMakeProductIDList(chara_type, product_type, pvdata, ref ret_list, ref productArray);
		
		// 衣装
        product_type = StoreManager.ProductType.ClothesKazusa;
		if(chara_type == CharacterType.Setuna)
            product_type = StoreManager.ProductType.ClothesSetuna;
		AcClothes clothes = parentScene.gameObject.GetComponent<AcClothes>();
		InnerMakeProductIDList(chara_type, product_type, clothes, ref ret_list, ref productArray);
		
		// ヘアアクセサリ
        product_type = StoreManager.ProductType.HeadAccessoryKazusa;
		if(chara_type == CharacterType.Setuna)
            product_type = StoreManager.ProductType.HeadAccessorySetuna;
		AcHeadAccessory head = parentScene.gameObject.GetComponent<AcHeadAccessory>();
		InnerMakeProductIDList(chara_type, product_type, head, ref ret_list, ref productArray);
		
		// 表情アクセサリ
        product_type = StoreManager.ProductType.FaceAccessoryKazusa;
		if(chara_type == CharacterType.Setuna)
            product_type = StoreManager.ProductType.FaceAccessorySetuna;
		AcFaceAccessory face = parentScene.gameObject.GetComponent<AcFaceAccessory>();
		InnerMakeProductIDList(chara_type, product_type, face, ref ret_list, ref productArray);
		
		return ret_list;
	}
	
	/// <summary>
	/// Shared items use CharacterType.None when asking each component for its list.
	/// </summary>
	private System.Collections.ArrayList MakeProductIDListCommon(ref System.Collections.ArrayList productArray)
	{
		System.Collections.ArrayList ret_list = new System.Collections.ArrayList();
		
		// 背景
		CharacterType chara_type = CharacterType.None;
        StoreManager.ProductType product_type = StoreManager.ProductType.BG2D;
		AcBG2D bg = parentScene.gameObject.GetComponent<AcBG2D>();
		InnerMakeProductIDList(chara_type, product_type, bg, ref ret_list, ref productArray);

		// PVエディット機能
        product_type = StoreManager.ProductType.PVEdit;
		AcPVEdit pvedit = parentScene.gameObject.GetComponent<AcPVEdit>();
		InnerMakeProductIDList(chara_type, product_type, pvedit, ref ret_list, ref productArray);
		
		// BG3D
        product_type = StoreManager.ProductType.BG3D;
		AcBG3D bg3d = parentScene.gameObject.GetComponent<AcBG3D>();
		InnerMakeProductIDList(chara_type, product_type, bg3d, ref ret_list, ref productArray);

		return ret_list;
	}
	
	// 自動で「_master」配列にも格納する
    private void InnerMakeProductIDList(CharacterType _CHType, StoreManager.ProductType _PD_Type, AcPurchaseData _PurchDat, ref System.Collections.ArrayList _ReqPList, ref System.Collections.ArrayList _MasterList)
	{
		// 全プロダクトリストを作成
		System.Collections.ArrayList productlist = GetIAPProductList(_CHType, _PD_Type, _PurchDat);
		// The master entry keeps the complete list, owned items included, so the later display
		// list can show them as purchased.
		_MasterList.Add(new ProductArrayID(productlist, _PD_Type));
		
		// The list filtered below comes from a second fetch, not the reference just stored in the
		// master entry.
		productlist = GetIAPProductList(_CHType, _PD_Type, _PurchDat);
		
		// Walking from the end lets RemoveAt drop owned items without skipping the element that
		// shifts into the removed slot.
		for(int i = productlist.Count - 1; 0 <= i; i--)
		{
			AcPurchaseData.InPurchaseData dat = (AcPurchaseData.InPurchaseData)productlist[i];
			
			bool haveBuy = GameData.IsHaveItem(_PD_Type, dat.ID, ref dat);
			if(haveBuy)
				productlist.RemoveAt(i);
		}

		// プロダクトリクエスト配列を作成
		string[] prod_ret_list = StoreManager.MakeProductList(_PD_Type, ref productlist);
		// リストへ格納
		foreach(string product_id in prod_ret_list)
			_ReqPList.Add(product_id);
		prod_ret_list = null;
	}
    private System.Collections.ArrayList GetIAPProductList(CharacterType chara_type, StoreManager.ProductType product_type, AcPurchaseData purchaseData)
	{
        System.Collections.ArrayList ret_list = purchaseData.IAP_ProductList(chara_type);
		
		return ret_list;
	}
	
	/// <summary>
	/// Looks the item up in the master list for its type. reside reports whether it was found
	/// there, and the return value is GameData's ownership check. Both are false when the type has
	/// no list or no entry matches both character and ID.
	/// </summary>
	public bool FindIsHaveItem(StoreManager.ProductType product_type, CharacterType chara_type, int _id, out bool reside)
	{
		bool ret = false;
		reside = false;
		
		System.Collections.ArrayList item_list = FindArrayProductArrayID(product_type);
		if(item_list != null)
		{
			int outcnt = FindPurchaseData(chara_type, _id, item_list);
			if(outcnt != -1)
			{
				AcPurchaseData.InPurchaseData dat = (AcPurchaseData.InPurchaseData)item_list[outcnt];
				ret = GameData.IsHaveItem(product_type, dat.ID, ref dat);
				reside = true;
			}
		}
		
		return ret;
	}

    /// <summary>
    /// Returns the list of the first master entry with this type, or null when there is none; the
    /// master list itself must exist.
    /// </summary>
    public System.Collections.ArrayList FindArrayProductArrayID(StoreManager.ProductType product_type)
	{
		System.Collections.ArrayList ret = null;
		
		foreach(ProductArrayID productArray in m_ProductMasterList)
		{
			if(productArray.ProductType == product_type)
			{
				ret = productArray.ProductArray;
				break;
			}
		}
		
		return ret;
	}
	
	// 見つからなかったら-1
    private int FindReceivedProductList(StoreManager.ProductType product_type, int _id)
	{
		int ret = -1;
		int cnt = 0;
		int parse_id = -1;
		// Each store identifier is parsed back into type and ID, and the index of the first match
		// becomes a row's productListNo. m_Products must already be set by SetReciveProducts.
		foreach(StoreProduct item in m_Products)
		{
			parse_id = -1;
			StoreManager.ProductType getType = StoreManager.ParseProductType(item.productIdentifier, out parse_id);
			if(getType == product_type && parse_id == _id)
			{
				ret = cnt;
				break;
			}
			cnt++;
		}
		return ret;
	}

	/// <summary>
	/// Linear search for the first entry whose character and ID both match, returning its index or
	/// -1. The character is compared as an int, so shared items must be looked up with
	/// CharacterType.None.
	/// </summary>
	public int FindPurchaseData(CharacterType chara_type, int id, System.Collections.ArrayList productArray)
	{
		int ret = -1;
		
		for(int i = 0; i < productArray.Count; i++)
		{
			AcPurchaseData.InPurchaseData purchase = (AcPurchaseData.InPurchaseData)productArray[i];
			if(purchase.CharaType == (int)chara_type && purchase.ID == id)
			{
				ret = i;
				break;
			}
		}
		return ret;
	}

	public void AddReceivedProductList(ref System.Collections.ArrayList item_list)
	{
		// ソートしていない
		// item_listのをプロダクト狩り
		// 購入済みか判定も行う
		foreach(ProductArrayID productArray in m_ProductMasterList) 
		{
			// Every master entry is listed, owned ones included; an item the store did not return
			// gets productListNo -1, which PurchaseProductItem then refuses.
			System.Collections.ArrayList array = productArray.ProductArray;
			foreach(AcPurchaseData.InPurchaseData data in array)
			{
				int the_pno = FindReceivedProductList(productArray.ProductType, data.ID);
				AddProductItemList(ref item_list, productArray.ProductType, data, the_pno);
			}
		}
		
		// Marks the rows as built for callers that check IsLoadProductItem.
		IsLoadProductItem = true;
	}
	
	public void SetReciveProducts(ref List<StoreProduct> _recive_list)
	{
		// Keeps the store's list itself, so its order defines the indices stored in productListNo.
		m_Products = _recive_list;
		
		// Android・iOSのみ価格をこちらで保持する
		if(Application.platform == RuntimePlatform.Android ||
		   Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// For each returned product, the parsed type picks the master entry and the parsed ID
			// picks the item; only the first match of each is updated.
			foreach(StoreProduct product in _recive_list)
			{
				int get_id = -1;
                StoreManager.ProductType get_type = StoreManager.ParseProductType(product.productIdentifier, out get_id);

				foreach(ProductArrayID productArray in m_ProductMasterList) 
				{
					if(productArray.ProductType == get_type)
					{
						for(int i = 0; i < productArray.ProductArray.Count; i++)
						{
							AcPurchaseData.InPurchaseData dat = (AcPurchaseData.InPurchaseData)productArray.ProductArray[i];
							if(dat.ID == get_id)
							{
								// The store price text is read as an integer that may contain
								// group separators, using the current culture, so "1,200" becomes
								// 1200.
								dat.Price = int.Parse(product.price, NumberStyles.AllowThousands);
								// Storing the element back at index i makes the new price the one
								// AddReceivedProductList reads later.
								productArray.ProductArray[i] = dat;
								break;
							}
						}
						
						break;
					}
				}
			}
		}
	}
	
    private void AddProductItemList(ref System.Collections.ArrayList item_list, StoreManager.ProductType product_type, AcPurchaseData.InPurchaseData dat, int _productlistno)
	{
		string add_str = GetCharaName((CharacterType)dat.CharaType);
		
		switch(product_type)
		{
        case StoreManager.ProductType.ClothesKazusa:    add_str += "　衣装"; break;
        case StoreManager.ProductType.ClothesSetuna:    add_str += "　衣装"; break;
        case StoreManager.ProductType.HeadAccessoryKazusa:  add_str += "　頭アクセサリ"; break;
        case StoreManager.ProductType.HeadAccessorySetuna:  add_str += "　頭アクセサリ"; break;
        case StoreManager.ProductType.FaceAccessoryKazusa:    add_str += "　顔アクセサリ"; break;
        case StoreManager.ProductType.FaceAccessorySetuna:    add_str += "　顔アクセサリ"; break;
        case StoreManager.ProductType.PVKazusa:   add_str += "　ＰＶ"; break;
        case StoreManager.ProductType.PVSetuna:   add_str += "　ＰＶ"; break;
        case StoreManager.ProductType.BG2D:  add_str += "　背景"; break;
        case StoreManager.ProductType.BG3D:  add_str += "　ＰＶステージ"; break;
        case StoreManager.ProductType.PVEdit:  add_str += "　ＰＶ機能"; break;
        case StoreManager.ProductType.Effect:  add_str += "　ＰＶエフェクト"; break;
		}
		
		ProductItemInfo new_item = new ProductItemInfo();
		// 全Product配列番号を保持しておく
		new_item.productListNo = _productlistno;
		
		// 所持確認
		bool haveBuy = GameData.IsHaveItem(product_type, dat.ID, ref dat);
		
		// [ここからの追加(非購入)は値段が出る
		bool non_purchase = false;
		// Only unowned PV edit and PV stage items can be marked non-purchase, and only when the
		// store reports no Kazusa or Setuna PV for any index from 0 to 31.
		if(haveBuy == false)
		{
			if( product_type == StoreManager.ProductType.PVEdit ||
                product_type == StoreManager.ProductType.BG3D)
			{
				StoreManager store = StoreManager.Instance;
				bool have_pv = false;
				for(int i = 0; i < 32; i++)
				{
					if(store.IsPVKazusa(i) || store.IsPVSetuna(i))
					{
						have_pv = true;
						break;
					}
				}
				if(!have_pv)
					non_purchase = true;
			}
		}
		// ]
		
		new_item.SetInfo((CharacterType)dat.CharaType, product_type, dat.ID,
						 add_str, dat.ProductName,
                         "￥" + dat.Price,
						 haveBuy, non_purchase);
		// Rows are appended in master-list order, with no sorting.
		item_list.Add(new_item);
	}
	
	/// <summary>
	/// Any type other than the two characters, including None, gets the shared label 共通.
	/// </summary>
	public string GetCharaName(CharacterType chara_type)
	{
		string ret_name;
		
		switch(chara_type)
		{
		case CharacterType.Kazusa:		ret_name = CharaNameKAZUSA;	break;
		case CharacterType.Setuna:		ret_name = CharaNameSETUNA;	break;
		default:						ret_name = "共通";			break;
		}
		
		return ret_name;
	}

	/// <summary>
	/// Maps a product type to its character; shared types give None, and any type not listed falls
	/// back to Kazusa.
	/// </summary>
	public CharacterType GetCharaType(StoreManager.ProductType product_type)
	{
		CharacterType ret = CharacterType.Kazusa;
		switch(product_type)
		{
        case StoreManager.ProductType.ClothesKazusa:
        case StoreManager.ProductType.HeadAccessoryKazusa:
        case StoreManager.ProductType.FaceAccessoryKazusa:
        case StoreManager.ProductType.PVKazusa:           ret = CharacterType.Kazusa; break;
        case StoreManager.ProductType.ClothesSetuna:
        case StoreManager.ProductType.HeadAccessorySetuna:
        case StoreManager.ProductType.FaceAccessorySetuna:
        case StoreManager.ProductType.PVSetuna:           ret = CharacterType.Setuna; break;

        case StoreManager.ProductType.BG2D:
        case StoreManager.ProductType.BG3D:
        case StoreManager.ProductType.Effect:
        case StoreManager.ProductType.PVEdit:
        case StoreManager.ProductType.Spt:
                ret = CharacterType.None; break;
		}
		
		return ret;
	}

	// ----------------------------------------------------------------------
	// Purchase
	
	public bool PurchaseProductItem(ProductItemInfo info)
	{
		// Rejects indices outside the received product list, including the -1 given to items the
		// store did not return.
		if(m_Products.Count <= info.productListNo || info.productListNo < 0)
		{
			return false; 
		}
		
		// The time-out timer is started before the store purchase request. A true result means
		// only that the request was sent, not that the purchase succeeded.
		StoreManager.Instance.StartTimeOutTimer(0f);
		StoreManager.purchaseProduct(m_Products[info.productListNo].productIdentifier);
		
		return true;
	}
	
	public void PurchaseFailed(string _errorMessage)
	{
	}
	
	public void PurchaseCancelled(string _errorMessage)
	{
	}
	
	public void RestoreProductItems()
	{
		
		// Starts the time-out timer before the store restore request, in the same order as a
		// purchase.
		StoreManager.Instance.StartTimeOutTimer(0f);
		StoreManager.restoreCompletedTransactions();
	}
	
	/// <summary>
	/// Resets both connection types directly, bypassing the NowConnectType setter, so
	/// PreConnectType is cleared as well.
	/// </summary>
	public void ExitItemShop()
	{
		m_connectType = ConnectType.None;
        m_preConnectType = ConnectType.None;
	}
}
