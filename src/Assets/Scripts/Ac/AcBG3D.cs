/*
 * Fills the purchase table with five stage entries that belong to no character (CharaType -1); ID
 * 1 is a free preset, and IDs 2 to 5 are in-app items priced 250 with WPValue 500.
 */
using UnityEngine;

public class AcBG3D : AcPurchaseData
{
	void Awake()
	{
		m_Data = new InPurchaseData[]
		{
			new InPurchaseData(){ID = 1, ProductName = "学園祭ステージ", CharaType = -1,SaleType = 0, Price = 0, WPValue = 0},
			new InPurchaseData(){ID = 2, ProductName = "ライブステージ", CharaType = -1, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 3, ProductName = "屋上ステージ", CharaType = -1, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 4, ProductName = "ホールステージ", CharaType = -1, SaleType = 1, Price = 250, WPValue = 500},
			new InPurchaseData(){ID = 5, ProductName = "浜辺ステージ", CharaType = -1, SaleType = 1, Price = 250, WPValue = 500},
		};
	}
}
