/*
 * Holds the material for a group of TouchSprites and one Sprite record per registered sprite. A
 * sprite gets its record from AddSprite and drops it with RemoveSprite. While IsUpdateEnable is
 * set, LateUpdate also drops records whose owning component has been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スプライトマネージャー
/// マテリアル（メインテクスチャがスプライトシート）を持ち、TouchSpriteの描画データを管理する。
/// IsUpdateEnableの間、毎フレーム破棄されたスプライトの描画データを外す。
/// </summary>
public class SpriteManager01 : MonoBehaviour
{
	/// <summary>
	/// 描画データ（1枚の板）
	/// </summary>
	public class Sprite
	{
		public SpriteManager01	manager;			// 管理しているマネージャー
		public TouchSprite		client;				// 持ち主のスプライト
		public Color			color = Color.white;

		public void SetColor(Color _color) {
			color = _color;
		}

		/// <summary>
		/// 持ち主のトランスフォームを描画に反映する（描画データは位置を持たないので何もしない）
		/// </summary>
		public void Transform() {
		}
	}

	public Material	material;					// 描画するマテリアル
	public bool		IsUpdateEnable = true;		// 描画データの更新を行うか

	private List<Sprite> m_SpriteList = new List<Sprite>();

	/// <summary>
	/// 描画データを追加
	/// </summary>
	public Sprite AddSprite(TouchSprite _client) {
		Sprite sp = new Sprite();
		sp.manager = this;
		sp.client = _client;
		m_SpriteList.Add(sp);
		return sp;
	}

	/// <summary>
	/// 描画データを削除
	/// </summary>
	public void RemoveSprite(Sprite _sprite) {
		m_SpriteList.Remove(_sprite);
	}

	void LateUpdate() {
		if (!IsUpdateEnable) {
			return;
		}
		// Walks backwards so that RemoveAt does not shift and skip the entries still to be
		// checked. A destroyed Unity component compares equal to null here.
		for (int i = m_SpriteList.Count - 1; i >= 0; i--) {
			if (m_SpriteList[i].client == null) {
				m_SpriteList.RemoveAt(i);		// 破棄されたスプライト
			}
		}
	}
}
