/*
 * Lists one item with no character, ID 1, typed as in-app but priced 0.
 */
using UnityEngine;

public class AcOthers : AcPurchaseData
{
	void Awake()
	{
		m_Data = new InPurchaseData[]
		{
			new InPurchaseData(){ID = 1, ProductName = "イベント用機能", CharaType = -1, SaleType = 1, Price = 0, WPValue = 0},
		};
	}
}
