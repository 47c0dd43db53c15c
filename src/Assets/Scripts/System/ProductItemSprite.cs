/*
 * List-row components for the shop. ProductItemSprite shows one item's category name, item name
 * and either its price or the purchased label, and it sends purchase or display requests to the
 * scene. ProductItemDisplayButton sits on the row's display button and forwards its click to the
 * row. Enable and Disable switch the row's touch handling on and off through the buttons' box
 * colliders.
 */
using System;
using UnityEngine;

public class ProductItemDisplayButton : MonoBehaviour
{
	////////////////////////////////////////////////////////////////
	// public class field
	////////////////////////////////////////////////////////////////
	
	public ProductItemSprite parentProductItemSprite;		// 親につっこむ
	
	////////////////////////////////////////////////////////////////
	// public class function
	////////////////////////////////////////////////////////////////
	
	/**
	*	<summary>
	*	デストラクタ
	*	</summary>
	*/
	public void OnDestroy()
	{
	}
	
	/**
	*	<summary>
	*	アイテム表示用のクラスを表示させる
	*	</summary>
	*/
	public void OnClickButton()
	{
		// Forwarded to the row, which asks the scene to display this item.
		parentProductItemSprite.OnClickDisplay();
	}
}

/**
*	<summary>
*	課金アイテムの表示アイカラ
*	</summary>
*/
public class ProductItemSprite : MonoBehaviour
{
	/// <summary>
	/// Shown instead of the price once an item is owned; the detail view uses the same label.
	/// </summary>
	public const string MSGPurchased = "購入済み";
	
	public SpriteText m_ItemBigName;
	public SpriteText m_ItemSmallName;
	public SpriteText m_ItemMoney;
	
	public UIButton m_Button;
	public UIButton m_Display;
	
	public ProductItemInfo m_Info;
	public CharaSelectScene parentScene;
	
	/// <summary>
	/// Setting IsHave updates the stored info, disables the buy button when the item is owned, and
	/// switches the money text to match.
	/// </summary>
	public bool IsHave{ get{return m_Info.isHave;} set{m_Info.isHave = value; if(m_Button != null) m_Button.controlIsEnabled = !m_Info.isHave; if(value) m_ItemMoney.Text = MSGPurchased; else m_ItemMoney.Text = m_Info.Price;} }
	
	////////////////////////////////////////////////////////////////
	// public class function
	////////////////////////////////////////////////////////////////
	
	/**
	*	<summary>
	*	デストラクタ
	*	</summary>
	*/
	public void OnDestroy()
	{
		UnityEngine.Object.Destroy(gameObject);
	}
	
	/**
	*	<summary>
	*	課金アイテムについての情報を設定する
	*	</summary>
	*/
	public void SetProductItemInformation(ProductItemInfo info)
	{
		// The row keeps its own copy of the info.
		m_Info = new ProductItemInfo();
		m_Info.SetInfo(info);
		
		m_ItemBigName.Text = info.BigName;
		m_ItemSmallName.Text = info.SmallName;
		// Non-purchase items have the buy button disabled but still show the price.
		if(info.isNonPurchase)
		{
			m_Button.controlIsEnabled = false;
            m_ItemMoney.Text = info.Price;
        }
		else
		{
			m_Button.controlIsEnabled = !info.isHave;
			if(m_Button.controlIsEnabled)
				m_ItemMoney.Text = info.Price;
			else
				m_ItemMoney.Text = MSGPurchased;
		}
	}
	
	/**
	*	<summary>
	*	ボタンを無効にする
	*	</summary>
	*/
	public void Disable()
	{
		// Turning off the colliders stops touches on both buttons without hiding them; a missing
		// button is skipped.
		if(m_Display != null)
			m_Display.GetComponent<BoxCollider>().enabled = false;
		
		if(m_Button != null)
			m_Button.GetComponent<BoxCollider>().enabled = false;
	}
	
	/**
	*	<summary>
	*	ボタンを有効にする
	*	</summary>
	*/
	public void Enable()
	{
		if(m_Display != null)
			m_Display.GetComponent<BoxCollider>().enabled = true;
		
		if(m_Button != null)
			m_Button.GetComponent<BoxCollider>().enabled = true;
	}
	
	/**
	*	<summary>
	*	ターゲット物のぷちっ
	*	</summary>
	*/
	public void OnClickButton()
	{
		// Passes the row's own copy of the info, including productListNo, to the scene's purchase
		// request.
		parentScene.PurchaseProductItem(m_Info);
	}
	
	/**
	*	<summary>
	*	表示ボタンが押されたらこれ
	*	</summary>
	*/
	public void OnClickDisplay()
	{
		parentScene.DisplayProductItems(m_Info);
	}
}
