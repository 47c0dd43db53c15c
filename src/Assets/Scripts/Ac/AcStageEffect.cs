/*
 * Lists nine stage effects with no character, IDs 1 to 9, all presets (SaleType 0) with price 0
 * and WPValue 0.
 */
using UnityEngine;

public class AcStageEffect : AcPurchaseData
{
	void Awake()
	{
		// None of these is in-app, so IAP_ProductList returns an empty list for this table
		// whatever character is passed, while ProductList() returns all nine.
		m_Data = new InPurchaseData[]
		{
			new InPurchaseData(){ID = 1, ProductName = "ステージエフェクト1", CharaType = -1, SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 2, ProductName = "ステージエフェクト2", CharaType = -1, SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 3, ProductName = "ステージエフェクト3", CharaType = -1, SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 4, ProductName = "ステージエフェクト4", CharaType = -1, SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 5, ProductName = "ステージエフェクト5", CharaType = -1, SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 6, ProductName = "ステージエフェクト6", CharaType = -1, SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 7, ProductName = "ステージエフェクト7", CharaType = -1, SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 8, ProductName = "ステージエフェクト8", CharaType = -1, SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 9, ProductName = "ステージエフェクト9", CharaType = -1, SaleType = 0, Price = 0, WPValue = 0},
		};
	}
}
