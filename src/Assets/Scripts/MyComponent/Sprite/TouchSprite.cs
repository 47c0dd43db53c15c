/*
 * Base component for touchable 2D sprites. Each sprite keeps a texture pixel rectangle, a display
 * size and flags, while its draw record lives in its SpriteManager01. SetStart resolves the
 * manager and scene, taken from the parent sprite or found by searching upward. It then collects
 * the nearest TouchSprite descendants into mSpriteTable by object name, starts each of them
 * recursively, and finally calls Initialize to register this sprite's own draw record. Touch
 * callbacks set mIsActive at TouchBegan, and a touch that ends while still active calls Action,
 * which sends eventData or an EventCommonButton named after the object through EventManager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タッチできる2Dスプライトの基底クラス
/// 描画データ（mSprite）は親マネージャー（SpriteManager01）が持ち、テクスチャ上の位置はピクセル矩形で表す。
/// 子スプライトは自分のゲームオブジェクト配下にあり、SetStartで名前のテーブルに登録する。
/// タッチはBaseSceneから TouchBegan / Moved / Stationary / Ended / Canceled で通知される。
/// </summary>
public class TouchSprite : MonoBehaviour
{
	/// <summary>
	/// テクスチャ上の位置情報の種類
	/// </summary>
	public enum TexturePosType {
		PixelX,
		PixelY,
		PixelWidth,
		PixelHeight,
	}

	public SpriteManager01	parentManager;		// 親マネージャー（描画するテクスチャを持つ）
	public BaseScene		parentScene;		// 親シーン
	public BaseEventData	eventData;			// Actionで通知するイベント（nullならボタン名のイベント）

	public int		pixelX;						// テクスチャ上のX（ピクセル）
	public int		pixelY;						// テクスチャ上のY（ピクセル、上から）
	public int		pixelWidth;					// テクスチャ上の幅（ピクセル）
	public int		pixelHeight;				// テクスチャ上の高さ（ピクセル）
	public float	width;						// 表示サイズ幅（ワールド単位）
	public float	height;						// 表示サイズ高さ（ワールド単位）
	public int		drawLayer;					// 描画順

	public bool		isDraw = true;				// 描画するか
	public bool		isTouch = true;				// タッチを受け付けるか
	public bool		isMultiTouch;				// fingerId付きでタッチを受け取るか

	/// <summary>
	/// 子スプライトのテーブル（ゲームオブジェクト名→スプライト）
	/// </summary>
	protected Dictionary<string, TouchSprite> mSpriteTable = new Dictionary<string, TouchSprite>();
	/// <summary>
	/// 描画データ
	/// </summary>
	protected SpriteManager01.Sprite mSprite;
	/// <summary>
	/// タッチ中ならtrue
	/// </summary>
	protected bool mIsActive;

	private TouchSprite	m_ParentSprite;
	private bool		m_IsInitialized;
	private bool		m_IsFocusColliderCheck = true;
	private bool		m_IsTouchCansel;

	public TouchSprite ParentSprite { get { return m_ParentSprite; } set { m_ParentSprite = value; } }
	public bool IsInitialized { get { return m_IsInitialized; } }
	public bool IsActive { get { return mIsActive; } }
	public bool IsDraw { get { return isDraw; } }
	public bool IsTouch { get { return isTouch; } set { isTouch = value; } }
	/// <summary>
	/// タッチ中に指がコライダーから外れたらキャンセルするか
	/// </summary>
	public bool IsFocusColliderCheck { get { return m_IsFocusColliderCheck; } set { m_IsFocusColliderCheck = value; } }
	/// <summary>
	/// trueならタッチ中でも次のフォーカスチェックでキャンセルされる（次のTouchBeganで解除）
	/// </summary>
	public bool IsTouchCansel { get { return m_IsTouchCansel; } set { m_IsTouchCansel = value; } }

	void Update() {
		SelfUpdate();
	}

	/// <summary>
	/// 毎フレームの更新（初期化前も呼ばれる）
	/// </summary>
	public virtual void SelfUpdate() {
	}

	/// <summary>
	/// 開始：マネージャーとシーンを決め、子スプライトを登録・開始してから自分を初期化する
	/// </summary>
	public void SetStart() {
		if (parentManager == null) {
			// Inherits the parent sprite's manager when a parent is set; otherwise searches this
			// object and its ancestors.
			parentManager = (m_ParentSprite != null) ? m_ParentSprite.parentManager : FindManager();
		}
		if (parentScene == null) {
			parentScene = (m_ParentSprite != null) ? m_ParentSprite.parentScene : BaseScene.SceneObject;
		}
		// Cleared so that a repeated SetStart rebuilds the table instead of keeping stale entries.
		mSpriteTable.Clear();
		CollectChildren(transform);
		// Children are started before this sprite's own Initialize, so a whole subtree is ready
		// once the top SetStart returns.
		foreach (TouchSprite sp in mSpriteTable.Values) {
			sp.m_ParentSprite = this;
			if (sp.parentManager == null) { sp.parentManager = parentManager; }
			if (sp.parentScene == null) { sp.parentScene = parentScene; }
			sp.SetStart();
		}
		Initialize();
	}

	/// <summary>
	/// 初期化：マネージャーに描画データを作り、表示状態を反映する
	/// </summary>
	public virtual void Initialize() {
		if (parentManager == null) {
			parentManager = FindManager();
		}
		// If the manager changed, the old record is removed before a new one is added to the
		// current manager.
		if (mSprite != null && mSprite.manager != parentManager) {
			mSprite.manager.RemoveSprite(mSprite);
			mSprite = null;
		}
		if (mSprite == null && parentManager != null) {
			mSprite = parentManager.AddSprite(this);
		}
		DrawCtrl(isDraw);
		mIsActive = false;
		m_IsInitialized = true;
	}

	// 子スプライトを集める（スプライトでないオブジェクトは素通りして探す）
	private void CollectChildren(Transform _parent) {
		// Each branch stops at the first TouchSprite, so deeper sprites are left for that sprite's
		// own table. When two sprites share a name, the first one found is kept.
		foreach (Transform t in _parent) {
			TouchSprite sp = t.GetComponent<TouchSprite>();
			if (sp == null) {
				CollectChildren(t);
			} else if (!mSpriteTable.ContainsKey(t.name)) {
				mSpriteTable.Add(t.name, sp);
			}
		}
	}

	// 親をたどってマネージャーを探す
	private SpriteManager01 FindManager() {
		for (Transform t = transform; t != null; t = t.parent) {
			SpriteManager01 man = t.GetComponent<SpriteManager01>();
			if (man != null) {
				return man;
			}
		}
		return null;
	}

	/// <summary>
	/// 配下から名前でスプライトを取得
	/// </summary>
	public TouchSprite GetSprite(string _name) {
		return FindSprite(transform, _name);
	}

	private static TouchSprite FindSprite(Transform _parent, string _name) {
		foreach (Transform t in _parent) {
			// A depth-first search that returns the first match. Unlike CollectChildren, it also
			// searches below other sprites.
			TouchSprite sp = (t.name == _name) ? t.GetComponent<TouchSprite>() : null;
			if (sp == null) {
				sp = FindSprite(t, _name);
			}
			if (sp != null) {
				return sp;
			}
		}
		return null;
	}

	/// <summary>
	/// 描画データを管理から外す（親のテーブルからも外す）
	/// </summary>
	public void RemoveSprite(TouchSprite _sprite) {
		if (_sprite.mSprite != null) {
			_sprite.mSprite.manager.RemoveSprite(_sprite.mSprite);
			_sprite.mSprite = null;
		}
		TouchSprite parent = _sprite.m_ParentSprite;
		// Removes the table entry only if the name still maps to this same sprite, not to another
		// sprite with that name.
		if (parent != null && parent.mSpriteTable.ContainsKey(_sprite.name) && parent.mSpriteTable[_sprite.name] == _sprite) {
			parent.mSpriteTable.Remove(_sprite.name);
		}
	}

	/// <summary>
	/// トランスフォームを描画データに反映（SpriteManager01.Sprite.Transform と同じく何もしない）
	/// </summary>
	public void TransformSprite() {
	}

	/// <summary>
	/// 表示・非表示（このスプライトのみ）。非表示中はコライダーも無効にしてタッチされない
	/// </summary>
	public void DrawCtrl(bool _flag) {
		isDraw = _flag;
		if (collider != null) {
			collider.enabled = _flag;
		}
	}

	/// <summary>
	/// 自分と配下のスプライトすべての表示・非表示
	/// </summary>
	public void SetIsDrawSprite(bool _flag) {
		// GetComponentsInChildren includes this object itself, and by default only active objects.
		foreach (TouchSprite sp in gameObject.GetComponentsInChildren<TouchSprite>()) {
			sp.DrawCtrl(_flag);
		}
	}

	/// <summary>
	/// 名前で指定した配下のスプライト（とその配下）の表示・非表示
	/// </summary>
	public void SetIsDrawSprite(string _name, bool _flag) {
		TouchSprite sp = GetSprite(_name);
		if (sp != null) {
			sp.SetIsDrawSprite(_flag);
		}
	}

	/// <summary>
	/// UV変更（テクスチャ上のピクセル矩形）
	/// </summary>
	public void ChangeUV(int _x, int _y, int _width, int _height) {
		pixelX = _x;
		pixelY = _y;
		pixelWidth = _width;
		pixelHeight = _height;
	}

	/// <summary>
	/// 表示サイズ変更
	/// </summary>
	public void ChangeSize(float _width, float _height) {
		width = _width;
		height = _height;
	}

	public void SetColor(Color _color) {
		if (mSprite != null) {
			mSprite.SetColor(_color);
		}
	}

	public void SetAlpha(float _alpha) {
		if (mSprite != null) {
			Color c = mSprite.color;
			// Only alpha changes; the stored RGB is kept.
			c.a = _alpha;
			mSprite.SetColor(c);
		}
	}

	/// <summary>
	/// スプライトのイベントを通知する
	/// eventDataがあればそれを、なければゲームオブジェクト名をボタン名とするEventCommonButtonを送る
	/// </summary>
	public void Action(TouchSprite _sender) {
		BaseEventData ev = _sender.eventData;
		if (ev == null) {
			// Reuses an existing EventCommonButton, so the component is added and named only on
			// the first Action for that object.
			EventCommonButton button = _sender.GetComponent<EventCommonButton>();
			if (button == null) {
				button = _sender.gameObject.AddComponent<EventCommonButton>();
				button.buttonName = _sender.name;
			}
			ev = button;
		}
		EventManager.Instance.TriggerEvent(ev);
	}

	/// <summary>
	/// タッチ開始
	/// </summary>
	public virtual void TouchBegan(Vector3 touchPos) {
		mIsActive = true;
		m_IsTouchCansel = false;
	}

	public virtual void TouchMoved(Vector3 touchPos) {
	}

	public virtual void TouchStationary(Vector3 touchPos) {
	}

	/// <summary>
	/// タッチ終了：タッチ中だったらActionを通知
	/// </summary>
	public virtual void TouchEnded(Vector3 touchPos) {
		// Fires only if the touch began here and was not canceled, since TouchCanceled clears
		// mIsActive.
		if (mIsActive) {
			mIsActive = false;
			Action(this);
		}
	}

	public virtual void TouchCanceled(Vector3 touchPos) {
		mIsActive = false;
	}

	// マルチタッチ版：既定では通常版へ
	public virtual void TouchBegan(Vector3 touchPos, int fingerId) {
		TouchBegan(touchPos);
	}

	public virtual void TouchMoved(Vector3 touchPos, int fingerId) {
		TouchMoved(touchPos);
	}

	public virtual void TouchStationary(Vector3 touchPos, int fingerId) {
		TouchStationary(touchPos);
	}

	/// <summary>
	/// fingerId and active are not passed on; the single-touch TouchEnded decides from mIsActive.
	/// </summary>
	public virtual void TouchEnded(Vector3 touchPos, int fingerId, bool active) {
		TouchEnded(touchPos);
	}

	public virtual void TouchCanceled(Vector3 touchPos, int fingerId) {
		TouchCanceled(touchPos);
	}
}
