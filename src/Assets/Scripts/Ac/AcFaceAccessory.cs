/*
 * Lists one face accessory, ID 1, sold in-app at price 99 for each of CharaType 1 and 0.
 */
using UnityEngine;

public class AcFaceAccessory : AcPurchaseData
{
	void Awake()
	{
		m_Data = new InPurchaseData[]
		{
			new InPurchaseData(){ID = 1, ProductName = "眼鏡", CharaType = 1, SaleType = 1, Price = 99, WPValue = 300},
			
			new InPurchaseData(){ID = 1, ProductName = "眼鏡", CharaType = 0, SaleType = 1, Price = 99, WPValue = 300},
		};
	}
}
