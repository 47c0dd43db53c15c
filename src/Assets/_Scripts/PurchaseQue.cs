/// <summary>ストアからの応答１件（StoreManagerが積み、BaseScene.UpdateAppPurchaseが取り出す）</summary>
public class PurchaseQue
{
	public enum PurchaseEventType
	{
		ProductListReceived,			///< 商品一覧 (StoreProductのList)
		ProductListRequestFailed,		///< 商品一覧の取得失敗 (エラー文字列)
		PurchaseSuccessful,				///< 購入完了 (StoreTransaction)
		PurchaseFailed,					///< 購入失敗 (応答コードの文字列)
		PurchaseCancelled,				///< 購入キャンセル (応答コードの文字列)
		RestoreTransactionsFailed,		///< 復元失敗 (エラー文字列)
		RestoreTransactionsFinished,	///< 復元完了 (空文字列)
		PurchaseRefunded,				///< 払い戻し (商品ID)
	}

	/// <summary>応答の種類</summary>
	public PurchaseEventType EvType { get; private set; }

	/// <summary>応答の値（種類ごとの型）</summary>
	public object EvValue { get; private set; }

	public PurchaseQue(PurchaseEventType _type, object _value)
	{
		EvType	= _type;
		EvValue	= _value;
	}
}
