using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スプライトマネージャー
/// マテリアル（メインテクスチャがスプライトシート）を持ち、TouchSpriteの描画データを管理する。
/// IsUpdateEnableの間、毎フレーム描画データをテクスチャに合わせて更新する。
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
		public Rect				pixelRect;			// テクスチャ上の矩形（ピクセル、yは上から）
		public Rect				uv;					// UV（0～1、左下基準）
		public Vector2			size;				// 表示サイズ（ワールド単位）
		public Color			color = Color.white;
		public bool				hidden;				// 非表示
		public int				drawLayer;			// 描画順
		public Vector3			position;			// 描画位置（Transform()で反映）
		public Quaternion		rotation = Quaternion.identity;
		public Vector3			scale = Vector3.one;

		public void SetColor(Color _color) {
			color = _color;
		}

		public void SetSize(float _width, float _height) {
			size = new Vector2(_width, _height);
		}

		public void SetUV(int _x, int _y, int _width, int _height) {
			pixelRect = new Rect(_x, _y, _width, _height);
			UpdateUV();
		}

		/// <summary>
		/// ピクセル矩形からUVを計算する（テクスチャが無ければそのまま）
		/// </summary>
		public void UpdateUV() {
			Texture tex = (manager.material != null) ? manager.material.mainTexture : null;
			if (tex == null || tex.width <= 0 || tex.height <= 0) {
				return;
			}
			float w = tex.width;
			float h = tex.height;
			uv = new Rect(pixelRect.x / w, 1.0f - (pixelRect.y + pixelRect.height) / h, pixelRect.width / w, pixelRect.height / h);
		}

		/// <summary>
		/// 持ち主のトランスフォームを描画位置に反映する
		/// </summary>
		public void Transform() {
			Transform t = client.transform;
			position = t.position;
			rotation = t.rotation;
			scale = t.lossyScale;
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
		for (int i = m_SpriteList.Count - 1; i >= 0; i--) {
			if (m_SpriteList[i].client == null) {
				m_SpriteList.RemoveAt(i);		// 破棄されたスプライト
			} else {
				m_SpriteList[i].UpdateUV();
			}
		}
	}
}
