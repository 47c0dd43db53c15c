/*
 * Shows the detail view for one shop item. The controller keeps its own copy of the selected
 * ProductItemInfo, builds a texture name from the item's view category, character and ID, loads
 * that texture from the scene's item resources, and creates the ItemViewSprite window once.
 * Initialize sets the window texture, and SetProductItemInfo must be called before CreateItemView.
 * DeleteItemView tears the view down and unloads unused assets, and PurchasedSuccessful marks the
 * shown item as owned when type and ID match.
 */
using System;
using UnityEngine;
using static WA2Data;

public class ItemViewController : MonoBehaviour
{
	public enum ProductViewType
	{
		Clothes = 0,				// 衣装
        Head,                       // 頭
        Face,                       // 顔      
		Background,					// 背景
        Background3D,               // 背景3D
		PV,							// PV
        Edit,                       // 編集
	}
	
	// ----------------------------------------------------------------------
	// Variable

	// 親シーンクラス
	public CharaSelectScene ParentScene;
	
	/// <summary>
	/// The item texture goes to m_SpriteManItemView's material and the window texture to
	/// m_SpriteManItemWin's; DestroyController clears both.
	/// </summary>
	public SpriteManager01 m_SpriteManItemView;
	public SpriteManager01 m_SpriteManItemWin;

	private bool m_isItemViewInitialized;

	private ProductItemInfo m_ItemInfo;
	
	public GameObject m_ItemViewSprite;
	private ItemViewSprite m_ViewSprite;
	
	private bool m_isView;
	
	// ----------------------------------------------------------------------
	// Property
	
	public bool IsItemViewInitialized	{ get {return m_isItemViewInitialized;} set {m_isItemViewInitialized = value; } }
	public bool IsView                  { get { return m_isView; } set { m_isView = value; } }
    public StoreManager.ProductType ProductType { get { return m_ItemInfo.productType; } }
	public int ProductID				{ get { return m_ItemInfo.ID; } }
	
	// ----------------------------------------------------------------------
	// 一度だけ行う初期化(シーンが始まる前の初期化)

	public void Initialize()
	{
        ResourceObj resource_obj = ParentScene.MenuResource(CharaSelectScene.ResourceType.CHSMN);
        string logo1_str = "2D_01A_window_3";
        Texture logo_t = resource_obj.GetTexture(ref logo1_str);
		m_SpriteManItemWin.material.SetTexture("_MainTex", logo_t);
		logo_t = null;
	}
	
	public void OnDestroy()
	{
	}
	
	public void DestroyController()
	{
		if(m_ViewSprite != null)
			DeleteItemView();
		
		m_SpriteManItemWin.material.mainTexture = null;
		m_SpriteManItemView.material.mainTexture = null;

	}
	
	// ----------------------------------------------------------------------
	// タッチ
	
	public void SetProductItemInfo(ProductItemInfo info)
	{
		m_ItemInfo = null;
		
		// A fresh copy is made, so the view does not share the row's object.
		m_ItemInfo = new ProductItemInfo();
		m_ItemInfo.SetInfo(info);
	}
	
    private ProductViewType GetProductViewType(StoreManager.ProductType _type)
	{
		// Types not listed below, such as Effect, fall back to Clothes.
		ProductViewType ret = ProductViewType.Clothes;

		switch(_type)
		{
        case StoreManager.ProductType.ClothesKazusa:
        case StoreManager.ProductType.ClothesSetuna:
				ret = ProductViewType.Clothes;
				break;
        case StoreManager.ProductType.HeadAccessoryKazusa:
        case StoreManager.ProductType.HeadAccessorySetuna:
				ret = ProductViewType.Head;
				break;
        case StoreManager.ProductType.FaceAccessoryKazusa:
        case StoreManager.ProductType.FaceAccessorySetuna:
				ret = ProductViewType.Face;
				break;
        case StoreManager.ProductType.BG2D:
				ret = ProductViewType.Background;
				break;
        case StoreManager.ProductType.PVKazusa:
        case StoreManager.ProductType.PVSetuna:
				ret = ProductViewType.PV;
				break;
        case StoreManager.ProductType.BG3D:
				ret = ProductViewType.Background3D;
				break;
        case StoreManager.ProductType.PVEdit:
				ret = ProductViewType.Edit;
				break;
		}
		
		return ret;
	}
	
	private string GetFileStringChara(CharacterType chara_type)
	{
		// Shared items get no character suffix in the file name.
		string ret = string.Empty;
        if(chara_type == CharacterType.Setuna)
            ret = "_s";
		else if(chara_type == CharacterType.Kazusa)
            ret = "_k";
		
		return ret;
	}
	
	private string GetFileStringViewType(ProductViewType view_type)
	{
		string ret = string.Empty;
		switch(view_type)
		{
		case ProductViewType.Clothes:			ret = "_body";		break;
		case ProductViewType.Background:		ret = "_bg";		break;
		case ProductViewType.PV:				ret = "_pv";		break;
        case ProductViewType.Head:              ret = "_head";      break;
        case ProductViewType.Face:              ret = "_face";      break;
        case ProductViewType.Background3D:              ret = "_stage";      break;
        case ProductViewType.Edit:              ret = "_edit";      break;			
		}
		
		return ret;
	}
	
	private string CreateResourceFileName(ProductViewType view_type, CharacterType chara_type, int id)
	{
		// IDs are padded to two digits, so Setuna head item 3 gives "2D_01A_item_head_s_03" and
		// background item 12 gives "2D_01A_item_bg_12"; IDs of 100 or more keep all their digits.
		string ret = string.Format("2D_01A_item{0}{1}_{2:D2}", GetFileStringViewType(view_type), GetFileStringChara(chara_type), id);
		return ret;
	}
	
	public void CreateItemView()
	{
		// フィギュアテクスチャを張り付け
        CharaSelectScene.ItemViewResourceType resource_type = ParentScene.GetItemViewResourceType(m_ItemInfo.productType);
        // The resource set is chosen by product type and ID before the texture name is built.
        ResourceObj resource_obj = ParentScene.ItemViewResource(resource_type, m_ItemInfo.ID);

		ProductViewType view_type = GetProductViewType(m_ItemInfo.productType);
		string product_id = CreateResourceFileName(view_type, m_ItemInfo.Charatype, m_ItemInfo.ID);
		Texture tex = resource_obj.GetTexture(ref product_id);
		m_SpriteManItemView.material.SetTexture("_MainTex", tex);
		tex = null;
	
		// テクスチャ切り替え内部初期化
		if(m_ViewSprite == null)
		{
			// 大枠の窓
			GameObject obj = UnityEngine.Object.Instantiate(m_ItemViewSprite) as GameObject;
			obj.transform.parent = ParentScene.transform2D;
			
			// タッチスプライトに設定
			m_ViewSprite = obj.GetComponent<ItemViewSprite>();
			m_ViewSprite.parentManager = m_SpriteManItemView;
			m_ViewSprite.parentScene = ParentScene;		// 親を絶対に忘れないこと
			m_ViewSprite.ParentScene = ParentScene;
			m_ViewSprite.SetProductItemInformation(m_ItemInfo);
			
			// 窓の設定
			m_ViewSprite.SetSprimateManWin(m_SpriteManItemWin);
			// The button texture index comes from the item's colour type, and non-purchase items
			// use index 5; the value indexes ParentScene.m_TexPurchaseBtnList.
			int purChaseType = (int)ParentScene.GetPurchaseItemColorType(m_ItemInfo.productType);
			if(m_ItemInfo.isNonPurchase)
				purChaseType = 5;
			m_ViewSprite.m_PurchaseBtn.renderer.material.SetTexture("_MainTex", ParentScene.m_TexPurchaseBtnList[purChaseType]);
			
			// SetStart runs only after the managers, parent scene and item info are assigned.
			m_ViewSprite.SetStart();
         }
		
		IsView = true;
	}
	
	public void DeleteItemView()
	{
        if (m_ViewSprite != null)
             m_ViewSprite.DestroyItemView();
		
		m_ViewSprite = null;
		// Unloads assets that are no longer referenced once the window is gone.
		Resources.UnloadUnusedAssets();
		
		IsView = false;
	}
	
    /// <summary>
    /// Updates the view only when it is shown and holds the same type and ID; otherwise the call
    /// does nothing.
    /// </summary>
    public void PurchasedSuccessful(StoreManager.ProductType product_type, int _id)
	{
		// 購入した
		if(IsView && m_ViewSprite != null && 
            m_ItemInfo.productType == product_type && m_ItemInfo.ID == _id)
		{
			m_ViewSprite.IsHave = true;
		}
	}
}
