/*
 * Fills the inherited m_Data table with the background catalogue when the component wakes. There
 * are eighteen entries with IDs 1 to 18, and all of them have character type None. IDs 1, 2, 8 and
 * 9 are PreSet with price and WP value 0. Every other entry is InAppPurchase with price 99 and WP
 * value 300. CoordinateScene reads this component through ProductList, matches entries by ID and
 * builds each background's asset bundle name from that ID.
 */
using UnityEngine;

public class AcBG2D : AcPurchaseData {
	/// <summary>
	/// Unity calls Awake when the component is created, so the table is in place before
	/// CoordinateScene's Initialize asks for the product list.
	/// </summary>
	void Awake()
	{
		// Only the ID ties an entry to its art. CoordinateScene formats it with two digits, so ID
		// 3 becomes "COMBG03" plus the version name. IDs 1 and 2 are the ones CoordinateScene
		// picks for its second, fallback background.
		m_Data = new InPurchaseData[]{
			new InPurchaseData{ ID=1, ProductName="学校第２音楽室",	CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.PreSet,		Price= 0,	WPValue=0},
			new InPurchaseData{ ID=2, ProductName="ビル街夜",		CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.PreSet,		Price= 0,	WPValue=0},
			
			new InPurchaseData{ ID=3, ProductName="御宿繁華街",		CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=4, ProductName="冬馬家 廊下",	CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=5, ProductName="冬馬家 洗面所",	CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=6, ProductName="学園祭ステージ",	CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=7, ProductName="喫茶店",			CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},

			new InPurchaseData{ ID=8, ProductName="学校第１音楽室", CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.PreSet,		Price= 0,	WPValue=0},
			new InPurchaseData{ ID=9, ProductName="街中夜",			CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.PreSet,		Price= 0,	WPValue=0},
			
			new InPurchaseData{ ID=10, ProductName="商店街",		CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=11, ProductName="主人公の部屋",	CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=12, ProductName="浴室",			CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=13, ProductName="河原",			CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=14, ProductName="文化祭教室",	CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=15, ProductName="雪菜の部屋",	CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=16, ProductName="冬馬家リビング",CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=17, ProductName="露天風呂",		CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
			new InPurchaseData{ ID=18, ProductName="空港",			CharaType=(int)WA2Data.CharacterType.None,	SaleType=(int)AcPurchaseData.SaleType.InAppPurchase,	Price=99,	WPValue=300},
		};
	}
}
