/*
 * Fills the purchase table with clothing for two characters, eight entries for CharaType 1 and
 * then eight for CharaType 0; for each character, ID 1 is a free preset and IDs 2 to 8 are in-app
 * items priced 250 with WPValue 500.
 */
using UnityEngine;

public class AcClothes : AcPurchaseData
{
	// Use this for initialization
	void Awake()
	{
		// IDs repeat across characters and the array is not in ID order, since ID 5 comes last in
		// each group, so callers filter by CharaType first with ProductList(_chType) and then find
		// an item by ID with FindItem rather than by index; for example, ID 5 sits at index 7 of
		// the CharaType 1 list.
		m_Data = new InPurchaseData[]
		{
			//理奈
			new InPurchaseData(){ID = 1, ProductName = "制服", CharaType = 1,SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 2, ProductName = "普段着", CharaType = 1, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 3, ProductName = "普段着2", CharaType = 1, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 4, ProductName = "Yシャツ", CharaType = 1, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 6, ProductName = "ステージ衣装", CharaType = 1, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 7, ProductName = "メイド", CharaType = 1, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 8, ProductName = "理奈衣装", CharaType = 1, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 5, ProductName = "水着", CharaType = 1, SaleType = 1, Price = 250, WPValue = 500},			
			//由綺
			new InPurchaseData(){ID = 1, ProductName = "制服", CharaType = 0,SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 2, ProductName = "普段着", CharaType = 0, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 3, ProductName = "バイト服", CharaType = 0,  SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 4, ProductName = "パジャマ", CharaType = 0, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 6, ProductName = "ステージ衣装", CharaType = 0, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 7, ProductName = "女給", CharaType = 0, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 8, ProductName = "由綺衣装", CharaType = 0, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 5, ProductName = "水着", CharaType = 0, SaleType = 1, Price = 250, WPValue = 500},	
		};
	}
}
