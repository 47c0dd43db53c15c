/*
 * Fills the purchase table with head accessories: three in-app items for CharaType 1 and six for
 * CharaType 0, all priced 99 with WPValue 300 except CharaType 0's ID 1, which is a free preset.
 */
using UnityEngine;

public class AcHeadAccessory : AcPurchaseData
{
	void Awake()
	{
		// CharaType 1 has no preset, so both ProductList and IAP_ProductList return its three
		// items, while for CharaType 0 IAP_ProductList leaves out ID 1 and returns five.
		m_Data = new InPurchaseData[]
		{
			//理奈
			new InPurchaseData(){ID = 1, ProductName = "帽子", CharaType = 1, SaleType = 1, Price = 99, WPValue = 300},
			new InPurchaseData(){ID = 2, ProductName = "ステージ帽子", CharaType = 1, SaleType = 1, Price = 99, WPValue = 300},
			new InPurchaseData(){ID = 3, ProductName = "カチューシャ", CharaType = 1, SaleType = 1, Price = 99, WPValue = 300},
			
			//由綺
			new InPurchaseData(){ID = 1, ProductName = "黒リボン", CharaType = 0,SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 2, ProductName = "みつあみヘアゴム", CharaType = 0, SaleType = 1, Price = 99, WPValue = 300},
			new InPurchaseData(){ID = 3, ProductName = "シュシュ", CharaType = 0, SaleType = 1, Price = 99, WPValue = 300},
			new InPurchaseData(){ID = 4, ProductName = "和装リボン", CharaType = 0, SaleType = 1, Price = 99, WPValue = 300},
			new InPurchaseData(){ID = 5, ProductName = "由綺カチューシャ", CharaType = 0, SaleType = 1, Price = 99, WPValue = 300},
			new InPurchaseData(){ID = 6, ProductName = "ハイビスカス", CharaType = 0, SaleType = 1, Price = 99, WPValue = 300},			
		};
	}
}
