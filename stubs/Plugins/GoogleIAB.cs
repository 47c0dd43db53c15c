// Stands in for the Prime31 store plug-ins behind StoreManager (Google In-App Billing on Android,
// StoreKit on iOS): GoogleSkuInfo and a small billing service. It talks to no store and takes no
// payment. It answers UNPAID: the store lists no product, a purchase comes back as cancelled by the user,
// and no purchase is owned. Only a test's own call (TestAddSku, TestSell) can make it list or sell a
// product. Requests fail while Application.internetReachability is NotReachable.
// Answers come back at once, through the events (none to a purchase after a test's TestSilent: it times out).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>ストアの商品情報</summary>
public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string description;
	public string price;		// 通貨記号付き（例 "￥250"）
}

/// <summary>課金サービス（代わり）</summary>
public static class GoogleIAB
{
	/// <summary>購入失敗の応答コード（Google Play Billing の値）</summary>
	public const int RESULT_USER_CANCELED		= 1;
	public const int RESULT_SERVICE_UNAVAILABLE	= 2;
	public const int RESULT_ITEM_ALREADY_OWNED	= 7;

	public static event Action<List<GoogleSkuInfo>>	queryInventorySucceededEvent;
	public static event Action<string>				queryInventoryFailedEvent;
	public static event Action<string>				purchaseSucceededEvent;
	public static event Action<int>					purchaseFailedEvent;
	public static event Action<List<string>>		restoreSucceededEvent;
	public static event Action<string>				restoreFailedEvent;

	private static Dictionary<string, GoogleSkuInfo>	m_Skus		= new Dictionary<string, GoogleSkuInfo>();
	private static HashSet<string>						m_Sellable	= new HashSet<string>();
	private static List<string>							m_Owned		= new List<string>();
	private static bool									m_Silent;

	private static bool IsOffline
	{
		get { return Application.internetReachability == NetworkReachability.NotReachable; }
	}

	/// <summary>端末で課金できるか</summary>
	public static bool isBillingSupported()
	{
		return true;
	}

	/// <summary>商品情報の問い合わせ（ストアが知っている商品だけ返る）</summary>
	public static void queryInventory(string[] _skus)
	{
		if (IsOffline) {
			if (queryInventoryFailedEvent != null) queryInventoryFailedEvent("network unreachable");
			return;
		}
		List<GoogleSkuInfo> list = new List<GoogleSkuInfo>();
		foreach (string sku in _skus) {
			GoogleSkuInfo info;
			if (m_Skus.TryGetValue(sku, out info)) {
				list.Add(info);
			}
		}
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(list);
	}

	/// <summary>購入（テストが TestSell した商品だけ売れる。他はキャンセル）</summary>
	public static void purchaseProduct(string _sku)
	{
		if (m_Silent) {
			return;
		}
		int result = RESULT_USER_CANCELED;
		if (IsOffline) {
			result = RESULT_SERVICE_UNAVAILABLE;
		}
		else if (m_Owned.Contains(_sku)) {
			result = RESULT_ITEM_ALREADY_OWNED;
		}
		else if (m_Sellable.Contains(_sku)) {
			m_Owned.Add(_sku);
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(_sku);
			return;
		}
		if (purchaseFailedEvent != null) purchaseFailedEvent(result);
	}

	/// <summary>購入済み商品の復元（このストアで買った商品の一覧）</summary>
	public static void restorePurchases()
	{
		if (IsOffline) {
			if (restoreFailedEvent != null) restoreFailedEvent("network unreachable");
			return;
		}
		if (restoreSucceededEvent != null) restoreSucceededEvent(new List<string>(m_Owned));
	}

	// ---------------------------------------- テスト用（テスト自身が呼ぶ）

	/// <summary>ストアに商品情報を載せる（売りはしない）</summary>
	public static void TestAddSku(GoogleSkuInfo _info)
	{
		m_Skus[_info.productId] = _info;
	}

	/// <summary>商品を売れるようにする（次の購入が成功し、以後は購入済み）</summary>
	public static void TestSell(string _productId)
	{
		m_Sellable.Add(_productId);
	}

	/// <summary>購入に応答しない（要求はタイムアウトする）</summary>
	public static void TestSilent()
	{
		m_Silent = true;
	}

	/// <summary>何も載せず何も売らない状態に戻す</summary>
	public static void TestReset()
	{
		m_Skus.Clear();
		m_Sellable.Clear();
		m_Owned.Clear();
		m_Silent = false;
	}
}
