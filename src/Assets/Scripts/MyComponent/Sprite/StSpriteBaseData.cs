using UnityEngine;

/*
  スタンプで作成する場合スプライトの基本情報を保存するクラス

  */
/// <summary>
///構 造体のスプライト情報 
/// </summary>
public class StSpriteBaseData{
	/// <summary>
	/// The fields stay at their defaults until assigned, and spriteObject starts null.
	/// </summary>
	public TouchSprite		spriteObject;	    // スプライトオブジェクト
	public Vector3			localPosition;	    // スプライトローカル座標	
	public Vector3			uv;			    	// テクスチャーUV値
	public Vector3			uvsize;		    	// テクスチャーUVのサイズ
	public Vector3			size;		    	// スプライトのサイズ	

}
