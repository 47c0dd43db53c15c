/*
 * Detail window sprite for one shop item. It shows the item name and either the price or the
 * purchased label, and it enables the purchase button only for unowned, purchasable items. It
 * starts its window and back-button sprites once it has initialized itself, and it forwards a
 * button click to the scene as a purchase.
 */
using System;
using UnityEngine;

public class ItemViewSprite : TouchSprite
{
	// 親シーンクラス
	public CharaSelectScene ParentScene;
	
	public TouchSprite m_Window;
	public SpriteText m_NameText;
	public SpriteText m_MoneyText;
	
	public UIButton m_PurchaseBtn;
	public ButtonSprite m_BackButton;
		
	public ProductItemInfo m_Info;
	
	/// <summary>
	/// Setting IsHave stores the flag, disables the purchase button when the item is owned, and
	/// switches the money text between the purchased label and the stored price.
	/// </summary>
	public bool IsHave{ get{return m_Info.isHave;} set{m_Info.isHave = value; if(m_PurchaseBtn != null) m_PurchaseBtn.controlIsEnabled = !m_Info.isHave; if(value) m_MoneyText.Text = ProductItemSprite.MSGPurchased; else m_MoneyText.Text = m_Info.Price;} }
	
	// ----------------------------------------------------------------------
	// Game Main
	
	public void OnDestroy()
	{
	}
	
	public void DestroyItemView()
	{
		// Nothing is removed or destroyed before this sprite has initialized.
		if(IsInitialized)
		{
			m_Window.RemoveSprite(m_Window);
			UnityEngine.Object.Destroy(m_Window.gameObject);
			
			m_BackButton.DrawCtrl(false);
			m_BackButton.RemoveSprite(m_BackButton);
			UnityEngine.Object.Destroy(m_BackButton.gameObject);
			
			RemoveSprite(this);
			if(gameObject != null)
				UnityEngine.Object.Destroy(gameObject);
		}
	}
	
	public void SetProductItemInformation(ProductItemInfo info)
	{
		m_Info = new ProductItemInfo();
		m_Info.SetInfo(info);
		
		m_NameText.Text = m_Info.SmallName;
		// Non-purchase items keep the button disabled but still show the price.
		if(info.isNonPurchase)
        {
			m_PurchaseBtn.controlIsEnabled = false;
            m_MoneyText.Text = info.Price;
        }
		else
		{
			m_PurchaseBtn.controlIsEnabled = !info.isHave;
			if(m_PurchaseBtn.controlIsEnabled)
				m_MoneyText.Text = info.Price;
			else
				m_MoneyText.Text = ProductItemSprite.MSGPurchased;
		}
	}
	
	public void SetSprimateManWin(SpriteManager01 man)
	{
		m_Window.ParentSprite = this;
		m_Window.parentManager = man;
		
		m_BackButton.ParentSprite = this;
		m_BackButton.parentManager = man;
	}
	
	public override void SelfUpdate()
	{
		base.SelfUpdate();
		// The child sprites are started only after this sprite is initialized, and each only once.
		if(IsInitialized)
		{
			if(!m_Window.IsInitialized)
				m_Window.SetStart();
			
			if(!m_BackButton.IsInitialized)
				m_BackButton.SetStart();
		}
	}
	
	public void OnClickButton()
	{
		ParentScene.PurchaseProductItem(m_Info);
	}

}
