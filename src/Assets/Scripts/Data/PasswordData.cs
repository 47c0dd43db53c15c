/*
 * Holds a list of password strings, plus a serializable record that names a product by character
 * type, store product type and ID.
 */
using UnityEngine;

public class PasswordData : MonoBehaviour {
	
	public PasswordDataItem[] m_Data;
}

[System.Serializable]
public class PasswordDataItem
{
	//パスワード名
	public string Password;
}

[System.Serializable]
public class PasswordItemInfo
{
	//キャラクタータイプ
	//-1はタイプ無し
	public int CharaType;
	
	//商品の種類
	public StoreManager.ProductType ProductType;
	
	//商品ID
	public int ID;
}
