using UnityEngine;

public class BaseScroller : MonoBehaviour {

	protected Vector3 mTouchStartPosition;
	protected Vector3 mTouchStartScreenPosition;
	protected Vector3 mTouchPosition;
	protected Vector3 mOldTouchPosition;
	protected float scrollPos;
	protected float scrollOriginPos;
	protected float scrollOldPos;

	protected SelectSpriteList mParentSelectList;
	
	protected bool noTouch;
	
	public bool IsNoTouch
		{
		get
		{
			return noTouch;
		}
	}
	
	protected virtual void Update () {}
	
	public SelectSpriteList ParentSelectList
	{
		get
		{
			return mParentSelectList;
		}
		set
		{
			mParentSelectList = value;
		}
	}

	public virtual void TouchBegan(Vector3 touchPos)
	{
		mTouchStartPosition = touchPos;
		mTouchPosition = touchPos;
		mOldTouchPosition = touchPos;
		
		#if UNITY_EDITOR
		// スクリーンも保存しておく
		Camera camera = mParentSelectList.parentScene.targetCamera;
		
		mTouchStartScreenPosition = camera.ScreenToWorldPoint(touchPos);
		#else
		// スクリーンも保存しておく
		Camera camera = mParentSelectList.parentScene.targetCamera;
		
		mTouchStartScreenPosition = camera.ScreenToWorldPoint(touchPos);
		
		#endif
		
		scrollOldPos = mParentSelectList.TouchToScrollRate(touchPos);
		
		noTouch = false;
	}
	
	public virtual void TouchMoved(Vector3 touchPos)
	{
		// 1つ前の情報を飛ばしておく
		mOldTouchPosition = mTouchPosition;
		mTouchPosition = touchPos;
		
		scrollOldPos = scrollPos;
	}
	
	public virtual void TouchStationary(Vector3 touchPos)
	{
		
	}
	public virtual void TouchEnded(Vector3 touchPos)
	{
		PointerReleased();
	}
	public virtual void TouchCanceled(Vector3 touchPos)
	{
		PointerReleased();
	}
	public virtual void PointerReleased()
	{
		noTouch = true;
	}

	
	protected virtual void setPosition(float value)
	{
		scrollPos = value;
	}
	
	public virtual float Position
	{
		get 
		{ 
			return scrollPos; 
		}
		set
		{ 
			setPosition(value);
		}
	}

	public float OriginPosition
	{
		get
		{
			return scrollOriginPos;
		}
		set
		{
				scrollOriginPos = value;
		}
	}
	
	public float OldPosition
	{
		get 
		{ 
			return scrollOldPos; 
		}
		set
		{
				scrollOldPos = value;
		}
	}
	public Vector3 TouchStartPosition
	{
		get
		{
			return mTouchStartPosition;
		}
	}
	public Vector3 TouchStartScreenPosition
	{
		get
		{
			return mTouchStartScreenPosition;
		}
	}

	/// <summary>
	/// ページ切り替え用 | 実装側で調整
	/// </summary>
	/// <param name="_page">ページ番号</param>
	public virtual void setPage(int _page){}
	
	/// <summary>
	/// ページ取得用 | 実装側で調整
	/// </summary>
	/// <returns>取得したページ番号</returns>
	public virtual int getPage(){return 0;}


}
