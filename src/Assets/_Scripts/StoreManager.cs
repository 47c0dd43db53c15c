/*
 * Bridges the GoogleIAB billing plugin and the game. The static constructor subscribes to the
 * plugin events once. Each handler turns a result into a PurchaseQue pushed onto the singleton's
 * queue and clears the waiting flag. Successful purchases and restores first set the product's bit
 * in the save data and save it. Requests set the waiting flag. The scene polls PurchaseQuePick for
 * results and IsTimeOut for a deadline started with StartTimeOutTimer, and either one ends the
 * wait. Ownership is read from the same save bits at type × 32 + number, and WP sums the catalogue
 * values of owned products.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アプリ内課金の管理
/// <para>ストアプラグイン(GoogleIAB)への要求と応答のキュー、購入済み商品（セーブデータの購入情報ビット）、購入WP</para>
/// </summary>
public class StoreManager : MonoBehaviour
{
	/// <summary>商品の種類（和紗・刹奈の組はこの順で並べること：CharaOf が使う）</summary>
	public enum ProductType
	{
		None	= -1,
		ClothesKazusa	= 0,
		ClothesSetuna,
		HeadAccessoryKazusa,
		HeadAccessorySetuna,
		FaceAccessoryKazusa,
		FaceAccessorySetuna,
		PVKazusa,
		PVSetuna,
		BG2D,
		BG3D,
		Effect,
		PVEdit,
		Spt,
		All,
	}

	/// <summary>種類ごとの購入情報ビット数（ビット位置 = 種類 × 32 + 商品ID）</summary>
	private const int iItemBitsPerType	= 32;

	/// <summary>
	/// Created on first use of Instance, or set by Awake.
	/// </summary>
	private static StoreManager	m_Instance;

	/// <summary>商品カタログ（ProductType の順）</summary>
	private AcPurchaseData[]	m_Catalogue;

	/// <summary>
	/// Filled from plugin callbacks and drained by PurchaseQuePick in arrival order.
	/// </summary>
	private Queue<PurchaseQue>	m_Que			= new Queue<PurchaseQue>();

	/// <summary>タイムアウトの時刻 (Time.realtimeSinceStartup)、負ならチェックしない</summary>
	private float				m_TimeOutTime	= -1.0f;

	/// <summary>ストアへの要求の応答待ち</summary>
	private bool				m_IsRequesting	= false;

	public static StoreManager Instance
	{
		get
		{
			// The object survives scene loads, so the queue and catalogue persist. Awake runs
			// inside AddComponent and sets m_Instance itself.
			if (m_Instance == null) {
				GameObject go = new GameObject("StoreManager");
				DontDestroyOnLoad(go);
				m_Instance = go.AddComponent<StoreManager>();
			}
			return m_Instance;
		}
	}

	/// <summary>ストアプラグインの応答を受け取る</summary>
	static StoreManager()
	{
		// A static constructor runs once per type, so these handlers are subscribed only once
		// however many instances exist.
		GoogleIAB.queryInventorySucceededEvent	+= (List<GoogleSkuInfo> _skus) => Push(PurchaseQue.PurchaseEventType.ProductListReceived, StoreProduct.productsFromStoreKitProduct(ref _skus));
		GoogleIAB.queryInventoryFailedEvent		+= (string _error) => Push(PurchaseQue.PurchaseEventType.ProductListRequestFailed, _error);
		GoogleIAB.purchaseSucceededEvent		+= (string _productId) => {
			// The bit is saved before the event is queued, so ownership is already recorded when
			// the scene reads PurchaseSuccessful.
			RecordPurchases(new string[] { _productId });
			Push(PurchaseQue.PurchaseEventType.PurchaseSuccessful, StoreTransaction.transactionFromString(_productId));
		};
		// A user cancel is reported as PurchaseCancelled and any other code as PurchaseFailed;
		// both carry the code as text.
		GoogleIAB.purchaseFailedEvent			+= (int _response) => Push(_response == GoogleIAB.RESULT_USER_CANCELED
			? PurchaseQue.PurchaseEventType.PurchaseCancelled : PurchaseQue.PurchaseEventType.PurchaseFailed, _response.ToString());
		GoogleIAB.restoreSucceededEvent			+= (List<string> _productIds) => {
			RecordPurchases(_productIds);
			Push(PurchaseQue.PurchaseEventType.RestoreTransactionsFinished, string.Empty);
		};
		GoogleIAB.restoreFailedEvent			+= (string _error) => Push(PurchaseQue.PurchaseEventType.RestoreTransactionsFailed, _error);
	}

	void Awake()
	{
		m_Instance = this;
		AcPurchaseData clothes	= gameObject.AddComponent<AcClothes>();
		AcPurchaseData head		= gameObject.AddComponent<AcHeadAccessory>();
		AcPurchaseData face		= gameObject.AddComponent<AcFaceAccessory>();
		AcPurchaseData pv		= gameObject.AddComponent<AcPVData>();
		// Entries follow ProductType order 0 to 12. Each Kazusa/Setuna pair shares one component,
		// and CharaOf selects which character's list it returns.
		m_Catalogue = new AcPurchaseData[] {
			clothes, clothes, head, head, face, face, pv, pv,
			gameObject.AddComponent<AcBG2D>(), gameObject.AddComponent<AcBG3D>(), gameObject.AddComponent<AcStageEffect>(),
			gameObject.AddComponent<AcPVEdit>(), gameObject.AddComponent<AcOthers>(),
		};
	}

	/// <summary>応答をキューに積む</summary>
	private static void Push(PurchaseQue.PurchaseEventType _type, object _value)
	{
		StoreManager sm = Instance;
		// Any response ends the wait, so IsEnableRestoreTransactions can become true again.
		sm.m_IsRequesting = false;
		sm.m_Que.Enqueue(new PurchaseQue(_type, _value));
	}

	/// <summary>ストアが購入済みと報告した商品をセーブデータに記録して保存</summary>
	private static void RecordPurchases(IEnumerable<string> _productIds)
	{
		SaveData sd = SaveData.Instance;
		foreach (string id in _productIds) {
			int no;
			// An id that does not parse gives None and -1, which ItemBit turns into bit -1.
			ProductType type = ParseProductType(id, out no);
			SaveData.set_item(ItemBit(type, no), sd.ItemFlags, true);
		}
		// Saved once after all ids, so a restore with many products writes the save only once.
		sd.Save();
	}

	/// <summary>応答を１件取り出す（無ければnull）。応答が来たのでタイムアウトは止める</summary>
	public PurchaseQue PurchaseQuePick()
	{
		// The timeout is stopped only when a response is actually taken.
		if (m_Que.Count == 0) {
			return null;
		}
		DisableTimeOutCheck();
		return m_Que.Dequeue();
	}

	// ---------------------------------------- ストアへの要求

	public static bool canMakePayments()
	{
		return GoogleIAB.isBillingSupported();
	}

	public static void requestProductData(string[] _productIds)
	{
		// Marks a request in flight; the next queued response or IsTimeOut clears it.
		Instance.m_IsRequesting = true;
		GoogleIAB.queryInventory(_productIds);
	}

	public static void purchaseProduct(string _productId)
	{
		Instance.m_IsRequesting = true;
		GoogleIAB.purchaseProduct(_productId);
	}

	public static void restoreCompletedTransactions()
	{
		Instance.m_IsRequesting = true;
		GoogleIAB.restorePurchases();
	}

	/// <summary>復元できる状態か（課金可能で応答待ちでない）</summary>
	public bool IsEnableRestoreTransactions
	{
		get { return !m_IsRequesting && canMakePayments(); }
	}

	// ---------------------------------------- タイムアウト

	/// <summary>タイムアウト計測開始（_sec が0以下なら BaseScene.m_ProductTimeOutSec 秒）</summary>
	public void StartTimeOutTimer(float _sec)
	{
		// Uses real time since startup, so pausing or time scaling does not delay the timeout. A
		// 10 s call made at 100 s expires at 110 s.
		m_TimeOutTime = Time.realtimeSinceStartup + (_sec > 0.0f ? _sec : BaseScene.m_ProductTimeOutSec);
	}

	/// <summary>タイムアウトしたか（一度だけtrueを返し、応答待ちを解除する）</summary>
	public bool IsTimeOut()
	{
		// A negative time means no check is running.
		if (m_TimeOutTime < 0.0f || Time.realtimeSinceStartup < m_TimeOutTime) {
			return false;
		}
		// Disarms itself, so it reports true only once per started timer, and it also ends the
		// wait.
		m_TimeOutTime = -1.0f;
		m_IsRequesting = false;
		return true;
	}

	public void DisableTimeOutCheck()
	{
		m_TimeOutTime = -1.0f;
	}

	// ---------------------------------------- 商品ID

	/// <summary>商品ID "種類名(小文字)_番号2桁"（例 clotheskazusa_02）</summary>
	private static string ProductID(ProductType _type, int _no)
	{
		// The enum name is lowercased and the number padded to two digits; BG2D with 7 gives
		// "bg2d_07", which ParseProductType reverses.
		return string.Format("{0}_{1:D2}", _type.ToString().ToLower(), _no);
	}

	/// <summary>商品IDから種類と番号を得る（不明なら None と -1）</summary>
	public static ProductType ParseProductType(string _productId, out int _no)
	{
		_no = -1;
		// Splits at the last underscore; sep > 0 requires a non-empty name before it.
		int sep = _productId.LastIndexOf('_');
		if (sep > 0) {
			string name = _productId.Substring(0, sep);
			// The name must equal a lowercased enum name exactly and the rest must parse as an
			// int, so "clotheskazusa_02" gives ClothesKazusa and 2. A matching name with a
			// non-numeric tail falls through to None.
			for (ProductType t = ProductType.ClothesKazusa; t < ProductType.All; t++) {
				if (name == t.ToString().ToLower() && int.TryParse(_productId.Substring(sep + 1), out _no)) {
					return t;
				}
			}
		}
		// Reset here because a failed TryParse leaves 0 in _no.
		_no = -1;
		return ProductType.None;
	}

	/// <summary>商品データ (AcPurchaseData.InPurchaseData) の一覧から商品IDの一覧を作る</summary>
	public static string[] MakeProductList(ProductType _type, ref ArrayList _list)
	{
		// Each element must be an InPurchaseData; the list reference is not replaced.
		string[] ret = new string[_list.Count];
		for (int i = 0; i < _list.Count; i++) {
			ret[i] = ProductID(_type, ((AcPurchaseData.InPurchaseData)_list[i]).ID);
		}
		return ret;
	}

	// ---------------------------------------- 購入済み

	private static int ItemBit(ProductType _type, int _no)
	{
		// Only types 0 to 12 with numbers 0 to 31 have a bit; anything else gives -1.
		if (_type < ProductType.ClothesKazusa || _type >= ProductType.All || _no < 0 || _no >= iItemBitsPerType) {
			return -1;
		}
		// HeadAccessorySetuna (3) with number 5 is bit 3 × 32 + 5 = 101.
		return (int)_type * iItemBitsPerType + _no;
	}

	private bool IsHave(ProductType _type, int _no)
	{
		return SaveData.is_item(ItemBit(_type, _no), SaveData.Instance.ItemFlags);
	}

	public bool IsClothesKazusa(int _no)		{ return IsHave(ProductType.ClothesKazusa, _no); }
	public bool IsClothesSetuna(int _no)		{ return IsHave(ProductType.ClothesSetuna, _no); }
	public bool IsHeadAccessoryKazusa(int _no)	{ return IsHave(ProductType.HeadAccessoryKazusa, _no); }
	public bool IsHeadAccessorySetuna(int _no)	{ return IsHave(ProductType.HeadAccessorySetuna, _no); }
	public bool IsFaceAccessoryKazusa(int _no)	{ return IsHave(ProductType.FaceAccessoryKazusa, _no); }
	public bool IsFaceAccessorySetuna(int _no)	{ return IsHave(ProductType.FaceAccessorySetuna, _no); }
	public bool IsPVKazusa(int _no)				{ return IsHave(ProductType.PVKazusa, _no); }
	public bool IsPVSetuna(int _no)				{ return IsHave(ProductType.PVSetuna, _no); }
	public bool IsBG2D(int _no)					{ return IsHave(ProductType.BG2D, _no); }
	public bool IsBG3D(int _no)					{ return IsHave(ProductType.BG3D, _no); }
	public bool IsEffect(int _no)				{ return IsHave(ProductType.Effect, _no); }
	public bool IsPVEdit(int _no)				{ return IsHave(ProductType.PVEdit, _no); }
	public bool IsSpt(int _no)					{ return IsHave(ProductType.Spt, _no); }

	/// <summary>移動カメラセット（PVEdit が PVECAM101～106 に割り当てた商品）を１つでも購入済みか</summary>
	public bool IsPVEditMoveEnable()
	{
		// The upper bound is exclusive, so only items from PVECAM101 up to just before PVEZCAM107
		// are checked. Each is mapped to its product number through InPurchasePVEditItemID.
		for (int i = (int)PVEdit.PVEditItemID.PVECAM101; i < (int)PVEdit.PVEditItemID.PVEZCAM107; i++) {
			if (IsPVEdit(PVEdit.InPurchasePVEditItemID[i])) {
				return true;
			}
		}
		return false;
	}

	/// <summary>ズームカメラのセット（PVEdit が PVEZCAM107～124 に割り当てた商品）を購入済みか</summary>
	public bool IsPVEditZoomEnable()
	{
		// A single product, the number mapped to PVEZCAM107, decides zoom availability.
		return IsPVEdit(PVEdit.InPurchasePVEditItemID[(int)PVEdit.PVEditItemID.PVEZCAM107]);
	}

	/// <summary>購入した商品の WP の合計（CoreData.WP に加わる）</summary>
	public int WP
	{
		get
		{
			int wp = 0;
			for (ProductType t = ProductType.ClothesKazusa; t < ProductType.All; t++) {
				// Paired types use the character's own product list from the shared component, and
				// other types pass None. Only owned items count.
				foreach (AcPurchaseData.InPurchaseData d in m_Catalogue[(int)t].ProductList(CharaOf(t))) {
					if (IsHave(t, d.ID)) {
						wp += d.WPValue;
					}
				}
			}
			return wp;
		}
	}

	/// <summary>種類のキャラクター（和紗・刹奈の組は偶数が和紗）</summary>
	private static WA2Data.CharacterType CharaOf(ProductType _type)
	{
		// Every type after PVSetuna belongs to no character.
		if (_type > ProductType.PVSetuna) {
			return WA2Data.CharacterType.None;
		}
		// Within the pairs the even value is Kazusa; FaceAccessorySetuna (5) is odd, so it gives
		// Setuna.
		return (((int)_type & 1) == 0) ? WA2Data.CharacterType.Kazusa : WA2Data.CharacterType.Setuna;
	}
}
