/*
 * Builds StoreProduct records from two sources. The first is purchase data entries, kept only when
 * their sale type is GooglePlay and priced in yen from their numeric Price. The second is Google
 * SKU info, whose price string is split into a leading symbol and the remaining text.
 * GooglePlayPriceConvert turns such a price string back into an int. The To* methods return the
 * stored fields unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreProduct {
	public int ID;
	public string productIdentifier;
	public string title;
	public string description;
	public string formattedPrice;
	public string price;
	public string currencySymbol;
	
	public StoreProduct() {
		
	}
	
	public static List<StoreProduct> productsFromInPurchaseData(ref ArrayList _InPurchaseDataList)
	{
		List<StoreProduct> products = new List<StoreProduct>();
		foreach(AcPurchaseData.InPurchaseData _data in _InPurchaseDataList)
		{
			// Entries of any other sale type are dropped. Kept products leave productIdentifier
			// and description null.
			if(_data.SaleType != (int)AcPurchaseData.SaleTypeForSys.GooglePlay){ continue; }
			StoreProduct product = new StoreProduct();
			product.ID = _data.ID;
			product.title = _data.ProductName;
			// The "#,0" format drops decimals and groups thousands, so 1200 becomes "1,200" under
			// a comma-grouping culture.
			product.price = _data.Price.ToString("#,0");
			product.formattedPrice = "￥"+product.price;
			product.currencySymbol = "￥";
			products.Add(product);
		}
		return products;
	}
	
	public static List<StoreProduct> productsFromStoreKitProduct(ref List<GoogleSkuInfo> _list)
	{
		List<StoreProduct> products = new List<StoreProduct>();
		foreach(GoogleSkuInfo _skuinfo in _list)
		{
			StoreProduct product = new StoreProduct();
			product.ID = 0;
			product.productIdentifier = _skuinfo.productId;
			product.title = _skuinfo.title;
			product.description = _skuinfo.description;
			product.formattedPrice = _skuinfo.price;
			// This takes the symbol to be exactly one leading character. An empty price string
			// throws here.
			product.currencySymbol = _skuinfo.price.Substring(0,1);
			product.price = _skuinfo.price.Substring(1);

			products.Add(product);
		}
		return products;
	}
	public static int GooglePlayPriceConvert(string _gpPriceString)
	{
		// For example, "￥1,200" becomes "1200", which parses to 1200. Unparsable text yields -1,
		// and an empty string throws in Substring.
		string _gpPrice = _gpPriceString.Substring(1).Replace(",", string.Empty);
		int _price;
		if(!int.TryParse(_gpPrice,out _price)) { _price = -1; }
		return _price;
	}

	/// <summary>
	/// Only productIdentifier is set, and title is fixed to "dummy". The price fields stay null.
	/// </summary>
	public static StoreProduct productFromString(string productString) {
		StoreProduct product = new StoreProduct();
		product.productIdentifier = productString;
		product.title = "dummy";
		return product;
	}

	
	public override string ToString() {
		return productIdentifier;
	}

	public string ToDescription() {
		return description;
	}

	public string ToTitle() {
		return title;
	}

	public string ToFormattedPrice() {
		return formattedPrice;
	}
}
