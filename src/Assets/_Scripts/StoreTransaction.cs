/*
 * Holds a product identifier, a receipt string and a pay status for one purchase.
 * transactionFromString fills these with the fixed receipt marker "GooglePlay" and status NONE,
 * and ToString prints all three fields on separate lines.
 */
using UnityEngine;

public class StoreTransaction {
	public string productIdentifier;
	public string base64EncodedTransactionReceipt;
	public int payStatus;
	
	public StoreTransaction() {
	}
	
	public static StoreTransaction transactionFromString(string transactionString) {
		StoreTransaction transaction = new StoreTransaction();
		transaction.productIdentifier = transactionString;
		transaction.base64EncodedTransactionReceipt = "GooglePlay";
		transaction.payStatus = (int)AcPurchaseData.PayStatus.NONE;
		return transaction;
	}
	
	public override string ToString() {
		return string.Format("<StoreTransaction>\nID: {0}\nReceipt: {1}\nStatus: {2}", productIdentifier, base64EncodedTransactionReceipt, payStatus);
	}
}
