/*
 * Fills the purchase table with five in-app items, repeated for CharaType 1 and CharaType 0 with
 * the same IDs, names and prices; ID 1 costs 170 with WPValue 350, and IDs 2 to 5 cost 350 with
 * WPValue 700.
 */
using UnityEngine;

public class AcPVData : AcPurchaseData
{
	void Awake()
	{
		// Each ID appears once per character, so the unfiltered ProductList() holds ten entries,
		// and FindItem on that list always returns the CharaType 1 copy because it comes first.
		m_Data = new InPurchaseData[]
		{
			new InPurchaseData(){ID = 1, ProductName = "届かない恋", CharaType = 1, SaleType = 1, Price = 170, WPValue = 350},
			new InPurchaseData(){ID = 2, ProductName = "Im fallin in love", CharaType = 1, SaleType = 1, Price = 350, WPValue = 700},
			new InPurchaseData(){ID = 3, ProductName = "WHITE ALBUM", CharaType = 1, SaleType = 1, Price = 350, WPValue = 700},
			new InPurchaseData(){ID = 4, ProductName = "大切な君へ", CharaType = 1, SaleType = 1, Price = 350, WPValue = 700},
			new InPurchaseData(){ID = 5, ProductName = "SOUND OF DESTINY", CharaType = 1, SaleType = 1, Price = 350, WPValue = 700},
			
			new InPurchaseData(){ID = 1, ProductName = "届かない恋", CharaType = 0, SaleType = 1, Price = 170, WPValue = 350},
			new InPurchaseData(){ID = 2, ProductName = "Im fallin in love", CharaType = 0, SaleType = 1, Price = 350, WPValue = 700},
			new InPurchaseData(){ID = 3, ProductName = "WHITE ALBUM", CharaType = 0, SaleType = 1, Price = 350, WPValue = 700},
			new InPurchaseData(){ID = 4, ProductName = "大切な君へ", CharaType = 0, SaleType = 1, Price = 350, WPValue = 700},
			new InPurchaseData(){ID = 5, ProductName = "SOUND OF DESTINY", CharaType = 0, SaleType = 1, Price = 350, WPValue = 700},
		};
	}
}
