/*
 * Lists four in-app items with no character (CharaType -1), IDs 1 to 4, each priced 99 with
 * WPValue 200.
 */
using UnityEngine;

public class AcPVEdit : AcPurchaseData
{
	void Awake()
	{
		m_Data = new InPurchaseData[]
		{
			new InPurchaseData(){ID = 1, ProductName = "移動カメラセット１", CharaType = -1, SaleType = 1, Price = 99, WPValue = 200},
			new InPurchaseData(){ID = 2, ProductName = "移動カメラセット２", CharaType = -1, SaleType = 1, Price = 99, WPValue = 200},
			new InPurchaseData(){ID = 3, ProductName = "移動カメラセット３", CharaType = -1, SaleType = 1, Price = 99, WPValue = 200},
			new InPurchaseData(){ID = 4, ProductName = "移動カメラセット４", CharaType = -1, SaleType = 1, Price = 99, WPValue = 200},
		};
	}
}
