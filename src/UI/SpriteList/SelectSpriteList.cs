/*
 * Lays out a grid of item GameObjects (rows of columns) that scroll horizontally inside a window
 * of viewableArea centred on this transform. Initialize either instantiates items from
 * objectPrefab or adopts a caller's grid, adds a ScrollTouch and a FlickScroller or OverScroller
 * to this GameObject, and builds mDrawListObject, which keeps only the shown items of each row.
 * Every Update turns the scroller's Position into a horizontal offset, places each drawn item,
 * crops its sprites at the window edges and keeps an optional slider in step. The public touch
 * methods feed the scroller; a long stationary hold unlocks item sprites so parentScene can take
 * the touch on the next Update. Initialize must run before the touch methods, Destroy or any
 * property setter that walks mListObject.
 */
using UnityEngine;

public class SelectSpriteList : MonoBehaviour
{
    protected const float overscrollAllowance = .5f;
	/// <summary>
	/// Backing field of IsTouch; while false every Touch* method returns at once.
	/// </summary>
	public bool m_bTouch = true;
	/// <summary>
	/// When true, Update crops each item sprite to the window, reports the cut to the item and sets
	/// clipping on its texts.
	/// </summary>
	public bool m_bTouchSpriteSisor = true;
	public bool TouchFullScreen;

	//親シーン
	public BaseScene parentScene;

    // consts
    public Vector3 mItemSize;
    /// <summary>
    /// Row count; the first Initialize overload sets it, the array overload takes it from the array
    /// length.
    /// </summary>
    public int	mListLineNum;
	/// <summary>
	/// Jagged array indexed [row][column] holding every item, shown or not. A non-null value makes
	/// both parameterless and array Initialize return early.
	/// </summary>
	public GameObject[][] mListObject = null;
	/// <summary>
	/// Same shape as mListObject, but each row holds only its drawn items packed to the front, with
	/// null after them; Update positions items from this array.
	/// </summary>
	GameObject[][] mDrawListObject = null;
    /// <summary>
    /// Added by CreateScroller; its Position is the scroll rate Update converts to an offset.
    /// </summary>
    BaseScroller mScroller = null;

    // controls
    public enListSctollType mScrollType = enListSctollType.Flick;

    // touch stuff
    public UISlider mSlider = null;
    /// <summary>
    /// Columns per row; the prefab path creates exactly this many items per row.
    /// </summary>
    public int mListObjectOneLineNum;
    /// <summary>
    /// True while the slider is being dragged, so the slider drives the scroller; otherwise the
    /// scroller drives the slider.
    /// </summary>
    bool mbSliderFocus = false;

	/// <summary>
	/// Seconds the current touch has stayed stationary; TouchBegan and TouchMoved reset it.
	/// </summary>
	private float listTouchCountTime = 0f;

	public GameObject objectPrefab = null;

	bool mbScroll = true;
    bool mbScrollDraw = true;

	/// <summary>
	/// While false, Update returns before layout, so items keep their positions.
	/// </summary>
	bool mbGuiLock = false;

    public Camera targetCamera;
    ScrollTouch scrollTouch;
    /// <summary>
    /// Width and height of one row's visible window, centred on this transform in its local units.
    /// </summary>
    public Vector2 viewableArea;
    public Vector2 pageSize;
    bool isInitialized;
    public bool spacingAtEnds = true;
    public bool mbBothEndScroll = true;

    public SpriteManager01[] mItemUseSpriteManagerList;

    /// <summary>
    /// Filled by ChangeDrawScrollList as contentExtents minus the window width, never below zero.
    /// </summary>
    public float scrollDistMax;	

	public bool IsInitialized
    {
        get { return isInitialized; }
    }

    void Awake()
    {
        // Recorded for ItemOffset; Initialize and the item setup methods record it again.
        mAwakePosition = gameObject.transform.position;
    }

    public bool IsScrolling
    {
        // Valid only when mScrollType is Flick and Initialize has run; the direct cast throws for
        // an OverScroller.
        get { return ((FlickScroller)mScroller).IsScrolling; }
    }
	public bool IsNoTouch
	{
		get { return mScroller.IsNoTouch; }
	}

    /// <summary>
    /// Draws the first row's window in the editor: corners are ± half of viewableArea, scaled by
    /// lossyScale and turned by the transform's rotation.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Vector3 p;
        Vector3 p1;
        Vector3 p2;
        Vector3 p3;
        p =  this.gameObject.transform.position - this.gameObject.transform.TransformDirection(Vector3.right * (viewableArea.x * 0.5f) * this.gameObject.transform.lossyScale.x) + this.gameObject.transform.TransformDirection(Vector3.up * (viewableArea.y) * 0.5f * this.gameObject.transform.lossyScale.y);
        p1 =  this.gameObject.transform.position - this.gameObject.transform.TransformDirection(Vector3.right * (viewableArea.x * 0.5f) * this.gameObject.transform.lossyScale.x) - this.gameObject.transform.TransformDirection(Vector3.up * (viewableArea.y) * 0.5f * this.gameObject.transform.lossyScale.y);
        p2 = this.gameObject.transform.position + this.gameObject.transform.TransformDirection(Vector3.right * (viewableArea.x * 0.5f) * this.gameObject.transform.lossyScale.x) - this.gameObject.transform.TransformDirection(Vector3.up * (viewableArea.y) * 0.5f * this.gameObject.transform.lossyScale.y);
        p3 = this.gameObject.transform.position + this.gameObject.transform.TransformDirection(Vector3.right * (viewableArea.x * 0.5f) * this.gameObject.transform.lossyScale.x) + this.gameObject.transform.TransformDirection(Vector3.up * (viewableArea.y) * 0.5f * this.gameObject.transform.lossyScale.y);

        Gizmos.color = new Color(1f, 0f, 0.5f, 1f);
        Gizmos.DrawLine(p, p1);
        Gizmos.DrawLine(p1, p2);
        Gizmos.DrawLine(p2, p3);
        Gizmos.DrawLine(p3, p);
    }


	public 	void	Destroy()
	{
		float	_sceneEndDelay = 0.5f;


		// Deactivating first stops Update from running after the arrays are cleared below;
		// Initialize must have run, or the loop meets a null mListObject.
		gameObject.active = false;
		//ＧＯの破棄

		foreach (GameObject[] _LineObject in mListObject)
		{
			foreach (GameObject _Object in _LineObject)
			{
				_Object.active = false;

				Object.Destroy(_Object, _sceneEndDelay);
			}
		}

		mListObject = null;



		// ScrollTouch and the scroller were added to this GameObject, so these calls also schedule
		// this list's own GameObject for destruction after the 0.5 s delay.
		Object.Destroy(scrollTouch.gameObject, _sceneEndDelay);
		scrollTouch = null;

		Object.Destroy(mScroller.gameObject, _sceneEndDelay);
		mScroller = null;

		Object.Destroy(gameObject, 1f);
	}
	//--------------------------------------------------------------------

	/// <summary>
	/// リストを初期化
	/// _line 	: 行数
	/// _item   : ステージ数
	/// </summary>
	public 	void			Initialize(int _lineNum, int _itemNum)
    {
        mListLineNum = _lineNum;
        // Ceiling division: 10 items on 3 lines gives 3 + 1 = 4 columns, 12 slots in all. A
        // _lineNum of zero throws DivideByZeroException.
        mListObjectOneLineNum = (_itemNum / _lineNum) + ((_itemNum % _lineNum == 0) ? 0 : 1);

        // The parameterless overload does the rest using the two counts set here.
        Initialize();
    }

	/// <summary>
	/// リストを初期化
	/// クラス単体で使用する場合の初期化
	/// </summary>
	public void Initialize()
    {
        // Makes initialization run once; later calls keep the existing grid.
        if (mListObject != null)
        {
		    return;
	    }

	    //初期化前の座標
        mAwakePosition = gameObject.transform.position;

        // The scroller must exist and the grid must be built before the lock and draw setters
        // below, since those walk mListObject.
        CreateScroller();
		InitializeScrollList();
	    IsGuiLock = true;

		IsScrollDraw = true;
        // Set last so Update leaves everything alone until the list is complete.
        isInitialized = true;
    }

	/// <summary>
	/// リストを初期化
	/// クラス単体で使用する場合の初期化
	/// </summary>
	public void Initialize(GameObject[][] ObjectList)
    {
        if (mListObject != null)
        {
		    return;
	    }

	    //初期化前の座標
        mAwakePosition = gameObject.transform.position;
        
        CreateScroller();
		// Adopts the caller's grid; every row is expected to be at least as long as row 0, because
		// items are set up using row 0's length.
		InitializeScrollList(ObjectList);
	    IsGuiLock = true;

		IsScrollDraw = true;
        isInitialized = true;
    }

	void CreateScroller()
	{
		// create BaseScroller
        if (mSlider != null)
        {
            // setup slider
            EZInputDelegate inputDelegate = new EZInputDelegate(InputSliderDelegate);
            // Slider events only set mbSliderFocus; Update copies the value across each frame.
            mSlider.SetInputDelegate(inputDelegate);
        }

		scrollTouch	= gameObject.AddComponent<ScrollTouch>();
		scrollTouch.Initialize();
		scrollTouch.parentSelectList = this;

        switch (mScrollType)
        {
            case enListSctollType.Flick:
		        mScroller = gameObject.AddComponent<FlickScroller>();
                break;
            case enListSctollType.Over:
		        mScroller = gameObject.AddComponent<OverScroller>();
                break;
        }

        mScroller.ParentSelectList = this;
	}



	void	InitializeScrollList()
	{
        // Needs a BoxCollider on this GameObject. It spans all rows stacked downward:
        // viewableArea.y 100 with 3 lines gives height 300 and centre -100, from +50 to -250.
        BoxCollider col = gameObject.GetComponent<BoxCollider>();
        col.size = new Vector3(viewableArea.x, viewableArea.y * mListLineNum, 1);
        col.center = new Vector3(0f, (-viewableArea.y * (mListLineNum-1) * 0.5f), 0);
		mListObject = new GameObject[mListLineNum][];

		for (int _LineCount = 0; _LineCount < mListLineNum; _LineCount++)
		{
			mListObject[_LineCount] = new GameObject[mListObjectOneLineNum];

			// Instantiates this row's items; InitObject then gives each its (row, column).
			CreateScrollList(mListObject[_LineCount]);

            for (int i = 0; i < mListObject[_LineCount].Length; i++)
            {
                GameObject obj = mListObject[_LineCount][i];
                SpriteItemListData sl = obj.GetComponent<SpriteItemListData>();
                sl.InitObject(_LineCount, i);
            }
        }
        // Runs only after every row exists, since it sizes its arrays from mListObject.
        InitializeDrawScrollObject();


	}
	//-----------------------------------------------
	void	InitializeScrollList(GameObject[][] ObjectList)
	{
        mListObject = ObjectList;
        mListLineNum = ObjectList.Length;
        // The column count comes from row 0 alone.
        mListObjectOneLineNum = mListObject[0].Length;

        BoxCollider col = gameObject.GetComponent<BoxCollider>();
        col.size = new Vector3(viewableArea.x, viewableArea.y * mListLineNum, 1);
        col.center = Vector3.up * (-viewableArea.y * (mListLineNum-1) * 0.5f);

		for (int _LineCount = 0; _LineCount < mListLineNum; _LineCount++)
		{
			CreateScrollListNonPrehab(mListObject[_LineCount]);

            for(int i = 0; i < mListObject[_LineCount].Length; i++)
            {
                GameObject obj = mListObject[_LineCount][i];
                SpriteItemListData sl = obj.GetComponent<SpriteItemListData>();
                sl.InitObject(_LineCount, i);
            }
        }
        InitializeDrawScrollObject();
	}

    void InitializeDrawScrollObject()
    {
        // Same shape as mListObject; ChangeDrawScrollList fills it.
        mDrawListObject = new GameObject[mListObject.Length][];
        for (int i = 0; i < mListObject.Length; i++)
        {
            mDrawListObject[i] = new GameObject[mListObject[i].Length];
        }
        ChangeDrawScrollList();
    }

    /// <summary>
    /// Rebuilds each row's drawn items from the items' m_VisibleType and recomputes the content
    /// width; call it again after changing visibility.
    /// </summary>
    public void ChangeDrawScrollList()
    {
        int drawIndex = 0;
        int drawCounter = 0;
        int maxDrawCounter = 0;

        SpriteItemListData sl;
        //表示用コンテンツ群を作成する
        for(int x = 0; x < mListObject.Length; x++)
        {
            drawIndex = 0;
            drawCounter = 0;
            for (int i = 0; i < mListObject[x].Length; i++)
            {
                mDrawListObject[x][i] = null;
            }

            for (int i = 0; i < mListObject[x].Length; i++)
            {
                GameObject obj = mListObject[x][i];
                sl = obj.GetComponent<SpriteItemListData>();
                // IGNORE items are neither drawn nor counted in the width.
                if(sl.m_VisibleType == enSchollItemVisibleType.IGNORE)
                {
                    continue;
                }
                // GONE items widen the row but are not placed, so later items take their slot.
                if (sl.m_VisibleType == enSchollItemVisibleType.GONE)
                {
                    drawCounter++;
                    continue;
                }

                drawCounter++;

                // Drawn items are packed to the front in order: with one IGNORE, one GONE and
                // three others, the three fill slots 0 to 2 and drawCounter is 4.
                mDrawListObject[x][drawIndex] = mListObject[x][i];
                drawIndex++;
            }
            if(maxDrawCounter < drawCounter)maxDrawCounter = drawCounter;
        }

        // Width of the widest row: 4 slots of 100 make 400; with a 300 window scrollDistMax is
        // 100, and with a 500 window it is 0.
        contentExtents = maxDrawCounter * mItemSize.x;
	    scrollDistMax = contentExtents - viewableArea.x;
	    if (scrollDistMax < 0f)
	    {
		    scrollDistMax = 0f;
	    }

        for (int x = 0; x < mListObject.Length; x++)
        {
            for (int i = 0; i < mListObject[x].Length; i++)
            {
                GameObject obj = mListObject[x][i];
                sl = obj.GetComponent<SpriteItemListData>();
                // Runs after the width is known, on every item including IGNORE and GONE ones.
                sl.ChangeVisibleType();

            }
        }
    }

    

    /// <summary>
	/// タッチ値をスクロール値に変換する
	/// </summary>
    public float TouchToScrollRate(Vector3 _touch)
    {
        float _rate;

        Vector3 _touchpos = _touch;
        Vector3 _basepos = gameObject.transform.position;

        //左上を基点(0f)
        _rate = ((_touchpos.x) - (_basepos.x - (viewableArea.x * 0.5f))) / (viewableArea.x);

        return _rate;
    }

	public bool IsDraw
	{
        get
        {
            return mbScrollDraw;
        }
		set
		{
            // Calls DrawEnable or DrawDisable on every item before storing the flag.
            foreach (GameObject[] _LineObject in mListObject)
            {
                foreach (GameObject _Object in _LineObject)
                {
                    SpriteItemListData _slitem = _Object.GetComponent<SpriteItemListData>();
                    if (value)
                    {
                        _slitem.DrawEnable();
                    }
                    else
                    {
                        _slitem.DrawDisable();
                    }
                }
            }
            mbScrollDraw = value;
		}
	}
	public bool IsScrollDraw
	{
		set
		{
			IsDraw = value;
			IsScroll = value;
		}

		get
		{
			// Returns the same flag as IsDraw.
			return mbScrollDraw;
		}
	}

	public bool IsScroll
	{
		set
		{
			mbScroll = value;

			BoxCollider _boxCollider = gameObject.GetComponent<BoxCollider>();
			if (_boxCollider != null)
			{
				// Turning the collider off removes the list's hit area while scrolling is off.
				_boxCollider.enabled = mbScroll;
			}

			if (value)
			{
				// Turning scrolling back on also locks item sprites again.
				IsGuiLock = true;
			}

			foreach (GameObject[] _LineObject in mListObject)
			{
				foreach (GameObject _Object in _LineObject)
				{
					SpriteItemListData _slitem = _Object.GetComponent<SpriteItemListData>();
					if (value)
					{
						// Items are scroll-locked while list scrolling is on and unlocked when it
						// is off.
						_slitem.LockScroll();
					}
					else
					{
						_slitem.UnLockScroll();
					}
				}
			}
		}
		get
		{
			return mbScroll;
		}
	}

	bool IsGuiLock
	{
		set	{
			mbGuiLock = value;

			if (value)
			{
				// Updates every item as well as the flag.
				LockGuiSprite();
			}
			else
			{
				UnLockGuiSprite();
			}
		}
		get
		{
			return mbGuiLock;
		}
	}

	public bool IsTouch
	{
		get	{ return m_bTouch; }
		set	{ m_bTouch = value; }
	}


	/// <summary>
	/// Seconds a touch must stay stationary before item sprites are unlocked; a negative value
	/// turns the hold check off.
	/// </summary>
	public float unLockSpriteWaitTime = 0.4f;

	void Update()
	{
		// Nothing runs until an Initialize overload finishes.
		if (!IsInitialized)
        {
			return;
		}

		//処理対象のスクロールかどうか

        if (mbManualTouch)
        {
            mbManualTouch = false;
            // parentScene decides: true releases the scroller's pointer and leaves the list
            // unlocked, false restores scrolling and the lock.
            if (parentScene.ManualTouchFunc(scrollTouch.FingerId))
            {
                mScroller.PointerReleased();
            }
            else
            {
			    IsScroll = true;
			    IsGuiLock = true;
            }
        }


        // Sync goes one way per frame, from whichever side has focus.
        if (mbSliderFocus)
        {
            if (mSlider != null)
            {
                mScroller.Position = mSlider.Value;
            }
        }
        else
        {
            if (mSlider != null)
            {
                mSlider.Value = mScroller.Position;
            }
        }


			

        //GUIロック中でない場合は、強制的に抜ける
		if (!IsGuiLock)
        {
			return;
		}



		float _rate;
		float _contentScrollDist;

        _rate = mScroller.Position;

		// A NaN or infinite rate is treated as 0, the left end.
		_rate = (float.IsNaN(_rate)) ? 0 : _rate;
		_rate = (float.IsInfinity(_rate)) ? 0 : _rate;

		_contentScrollDist = ((contentExtents - viewableArea.x));
        // Mathf.Clamp with min 0 turns a negative range into 0, so short content never scrolls.
        // Content 800, window 300, rate 0.5 gives -250.
        _contentScrollDist = -Mathf.Clamp(_contentScrollDist, 0f, _contentScrollDist) * _rate;

		//---------------------------------------


        //表示を決定する

		for (int _lineCnt = 0; _lineCnt < mDrawListObject.Length; _lineCnt++)
		{
			GameObject[] _LineObject = mDrawListObject[_lineCnt];
			for (int _Objectcnt = 0; _Objectcnt < _LineObject.Length; _Objectcnt++)
			{
				if (_LineObject[_Objectcnt] == null)
				{
					continue;
				}

				SpriteItemListData _slitem = _LineObject[_Objectcnt].GetComponent<SpriteItemListData>();

                if (mbLoopScroll)
				{
					//ループスクロールの場合
					//とりあえず、左に無限スクロール。			
					
                    float _posx = _contentScrollDist + (mItemSize.x * _Objectcnt) - (viewableArea.x * 0.5f);
                    // C# % keeps the sign of the dividend, so a negative position stays negative.
                    _posx = _posx % contentExtents;

                    float _posxhokan = _posx + gameObject.transform.position.x;

                    // Positions more than one item outside the window are shifted by one content
                    // width. Content 500, item 100, window 300, offset -200, column 0: -350 % 500
                    // = -350, below -100, so it becomes 150 and the item appears on the right.
                    if (_posxhokan < -mItemSize.x)
                    {
						//補完
                        _posx += contentExtents;
                    }
                    else if (_posxhokan > viewableArea.x + mItemSize.x)
                    {
						//補完
                        _posx -= contentExtents;                        
                    }

                    _LineObject[_Objectcnt].transform.position = gameObject.transform.position + (Vector3.right * _posx);

   				}
				else
				{
					//ループじゃない場合
	                if (float.IsNaN(_contentScrollDist))
				    {
					    //はじめはこっち
		                _LineObject[_Objectcnt].transform.position = gameObject.transform.position + (Vector3.right * (1f +( mItemSize.x * _Objectcnt) - (viewableArea.x * 0.5f)));
                    }
				    else
                    {
		                // Same formula as the loop case, without wrapping.
		                _LineObject[_Objectcnt].transform.position = gameObject.transform.position + (Vector3.right * (_contentScrollDist +( mItemSize.x * _Objectcnt) - (viewableArea.x * 0.5f)));
        			}

				}

				// Each row sits one item height below the previous one.
				_LineObject[_Objectcnt].transform.position -= Vector3.up * (mItemSize.y * _lineCnt);
				
				StSpriteGroupBaseData _basedata = _slitem.mSpriteGroupBaseData;
				// The sprite group's base position follows the item so its sprites can be placed
				// from it.
				_basedata.position = mDrawListObject[_lineCnt][_Objectcnt].transform.position;

				if(_basedata.dataarray != null)
				{
					for(int _spcnt = 0; _spcnt < _basedata.dataarray.Length; _spcnt++)
						{
						StSpriteBaseData _spdata = _basedata.dataarray[_spcnt];
						TouchSprite _sp = _spdata.spriteObject;

						// Sprites not yet initialized are skipped for this frame.
						if(_sp.IsInitialized == false)
							{
							continue;
							}

						if(m_bTouchSpriteSisor)
							{
							//スプライトのサイズを変更して
							float _rateret = GuiSpriteRectSisor(_sp, _basedata.position, _basedata.dataarray[_spcnt]);
							//上限下限の判定を行いスプライトの非表示を行う
							_slitem.ScrollSpriteHideCheck(_rateret, _sp);
                            //シーン初期状態でのポジションを保存
							if (_sp is DragDropScript)
							{
								((DragDropScript)_sp).BasePosition = _sp.transform.position;
							}
                        }
						// Runs whether or not cropping is on.
						_sp.TransformSprite();
                    }
				}

				if(m_bTouchSpriteSisor)
					{
					//クリッピング領域を設定する
					Rect3D _clipping = new Rect3D();

					//初期座標を矩形に設定
					_clipping.FromPoints(
						new Vector3(-viewableArea.x * 0.5f,	viewableArea.y * 0.5f,			0),
						new Vector3( viewableArea.x*0.5f,	viewableArea.y * 0.5f,			0),
						new Vector3(-viewableArea.x * 0.5f,	-viewableArea.y*0.5f - (_lineCnt * mItemSize.y),	0));

					//3次元矩形を初期矩形から、ローカル→ワールド変更を行い、ローカル値からグローバル値にする
					_clipping.MultFast( gameObject.transform.localToWorldMatrix);

					//クリッピングを設定
					foreach (SpriteText _label in _slitem.m_SpriteTextList)
					{
							_label.ClippingRect = _clipping;
						}
					}

				}
			}
		//---------------------------------------




	}






    public void TouchBegan(Vector3 touchPos)
    {
        // Ignored while scrolling is off, for example during a hold that unlocked the sprites.
        if (!IsScroll || !IsTouch)
        {
            return;
        }

		// A new touch returns control to the scroller, so the slider follows it again.
		mbSliderFocus = false;
		// Arms the hold check in TouchStationary for this touch.
		mbManualTouchCheck	= true;
        listTouchCountTime = 0;
        mScroller.TouchBegan(touchPos);

    }


    public bool mbLoopScroll;

    bool mbManualTouch = false;
    bool mbManualTouchCheck = false;

    /// <summary>
    /// Drag distance beyond which item sprite focus is cancelled; a negative value turns this off.
    /// </summary>
    public float CanselSpriteDist = 20.0f;

private float contentExtents;

    public void TouchMoved(Vector3 touchPos)
    {
        if (!IsScroll || !IsTouch)
        {
            return;
        }

        // Any movement restarts the hold timer.
        listTouchCountTime = 0;
        mScroller.TouchMoved(touchPos);

        //負の値は処理を行わない
        if (CanselSpriteDist < 0)
        {
            return;
        }

        Camera cam = parentScene.targetCamera;
        // Converted with parentScene's camera to match the scroller's stored start position.
        Vector3 _pos = cam.ScreenToWorldPoint(touchPos);

        Vector3 ppos = mScroller.TouchStartScreenPosition;

        //規定の距離よりも大きい場合は、タッチのキャンセルフラグを立てる
        if ((_pos - ppos).sqrMagnitude >= CanselSpriteDist * CanselSpriteDist)
        {
            foreach (GameObject[] _LineObject in mListObject)
            {
                foreach (GameObject _Object in _LineObject)
                {
                    SpriteItemListData _slitem = _Object.GetComponent<SpriteItemListData>();
                    _slitem.CanselSpriteFocus();
                }
            }

        }
    }


    public void TouchStationary(Vector3 touchPos)
    {
        if (!IsScroll || !IsTouch)
        {
            return;
        }

        mScroller.TouchStationary(touchPos);

        // Accumulates only while the touch stays still.
        listTouchCountTime += UnityEngine.Time.deltaTime;
        // mbManualTouchCheck is cleared below, so the hold fires at most once per touch.
        if (mbManualTouchCheck && unLockSpriteWaitTime >= 0)
        {
            if (listTouchCountTime > unLockSpriteWaitTime)
            {
                //GuiSpriteをアンロックし、スクロールをとめる
                IsScroll = false;
                IsGuiLock = false;
                mbManualTouchCheck = false;

                if (CheckTouchGuiSprite())
                {
                    // Update passes the touch to parentScene on the next frame.
                    mbManualTouch = true;
                }
                else
                {
                    //GuiSpriteにタッチしていない時は、ロック情報を元に戻す
                    IsScroll = true;
                    IsGuiLock = true;
                }
            }
        }
    }


    public void TouchEnded(Vector3 touchPos)
    {
        if (!IsScroll || !IsTouch)
        {
            return;
        }
        mScroller.TouchEnded(touchPos);
    }
    public void TouchCanceled(Vector3 touchPos)
    {
        if (!IsScroll || !IsTouch)
        {
            return;
        }

        mScroller.TouchCanceled(touchPos);
    }

    
    /// <summary>
    /// 他のスプライトがタッチされたかどうか
    /// </summary>
    bool CheckTouchGuiSprite()
    {
        // iPhone and Android test every current touch; other platforms test the mouse position.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:

                return CheckTouchGuiSpriteTouch();

            default:

                return CheckTouchGuiSpriteMouse();
        }
    }

    bool CheckTouchGuiSpriteTouch()
    {
        // Any active touch counts, not only the one being held.
        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch t = Input.touches[i];
            Ray ray = parentScene.targetCamera.ScreenPointToRay(t.position);

            TouchSprite ts = parentScene.GetHitSprite(ray);
            // A hit sprite counts only if its isTouch flag is set.
            if (ts != null && ts.isTouch)
            {
                return true;
            }
        }

        return false;
    }
    bool CheckTouchGuiSpriteMouse()
    {
        Ray ray = parentScene.targetCamera.ScreenPointToRay(Input.mousePosition);

        TouchSprite ts = parentScene.GetHitSprite(ray);
        if (ts != null && ts.isTouch)
        {
            return true;
        }

        return false;
    }



	void CreateScrollList(GameObject[] _objectList)
	{
        mAwakePosition = gameObject.transform.position;

		for(int i = 0; i < mListObjectOneLineNum; i++)
		{
			GameObject _item;

			// Each item starts at the world origin; Update places it once the list is initialized.
			_item = (GameObject)Instantiate(objectPrefab, Vector3.zero, Quaternion.identity);
			SpriteItemListData _slitem = _item.GetComponent<SpriteItemListData>();
			if (_slitem == null)
			{
				_slitem = _item.AddComponent<SpriteItemListData>();
			}

			_objectList[i] = _item;

			_slitem.mParentSelectList = this;
			// The parent link is set before ReInitSpriteBaseData runs.
			_slitem.ReInitSpriteBaseData();
		}
	}

    void CreateScrollListNonPrehab(GameObject[] _objectList)
    {
        mAwakePosition = gameObject.transform.position;

        // Walks mListObjectOneLineNum entries, which is the length of row 0.
        for (int i = 0; i < mListObjectOneLineNum; i++)
        {
            GameObject _item;

            _item = _objectList[i];
            SpriteItemListData _slitem = _item.GetComponent<SpriteItemListData>();
            if (_slitem == null)
            {
                _slitem = _item.AddComponent<SpriteItemListData>();
            }

            _slitem.mParentSelectList = this;
            _slitem.ReInitSpriteBaseData();
        }
    }


    /// <summary>
    /// スクロールリストオブジェクトのベースデータを書き換え
    /// </summary>
	public void ChangeBaseData()
	{
        // Re-runs the per-item setup on every row, adding SpriteItemListData where missing.
        mAwakePosition = gameObject.transform.position;

        for (int _LineCount = 0; _LineCount < mListLineNum; _LineCount++)
        {
            GameObject[] _LineObject = mListObject[_LineCount];
            for (int _Objectcnt = 0; _Objectcnt < _LineObject.Length; _Objectcnt++)
            {
                SpriteItemListData _slitem = _LineObject[_Objectcnt].GetComponent<SpriteItemListData>();
                if (_slitem == null)
                {
                    _slitem = _LineObject[_Objectcnt].AddComponent<SpriteItemListData>();
                }

                _slitem.mParentSelectList = this;
                _slitem.ReInitSpriteBaseData();
            }
        }
	}

    public void InputSliderDelegate(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {

            // Pressing or dragging gives the slider focus; release events give it back; other
            // events leave the focus as it is.
            case POINTER_INFO.INPUT_EVENT.NO_CHANGE:
            case POINTER_INFO.INPUT_EVENT.DRAG:

                mbSliderFocus = true;
			    break;

            case POINTER_INFO.INPUT_EVENT.RELEASE:
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:

                mbSliderFocus = false;
                break;
        }
           
    }

    void UnLockGuiSprite()
    {
        foreach (GameObject[] _LineObject in mListObject)
        {
            foreach (GameObject _Object in _LineObject)
            {
                SpriteItemListData _slitem = _Object.GetComponent<SpriteItemListData>();
                _slitem.UnLockGuiSprite();
            }
        }
    }
    void LockGuiSprite()
    {
        foreach (GameObject[] _LineObject in mListObject)
        {
            foreach (GameObject _Object in _LineObject)
            {
                SpriteItemListData _slitem = _Object.GetComponent<SpriteItemListData>();
                _slitem.LockGuiSprite();
            }
        }
    }


    public float GuiSpriteRectSisor(TouchSprite _sprite, Vector3 _basepos, StSpriteBaseData _basedata)
    {
        //ベースデータのUVを取得
        Vector3 _localpos = _basedata.localPosition;
        // Starting values; they are changed only if the sprite sticks out of the window on one
        // side.
        Vector2 _uv = (Vector2)_basedata.uv;
        Vector2 _uvsize = (Vector2)_basedata.uvsize;
        Vector2 _size = (Vector2)_basedata.size;
        Vector3 _ret = _basepos;

        Vector3 _child = _basepos + _localpos;

        float _rate = 0.0f;

		// The window is the first row's area centred on this transform; only its x edges are used
		// for cropping.
		Rect _viewrect = Rect.MinMaxRect(gameObject.transform.position.x - (viewableArea.x * 0.5f), gameObject.transform.position.y - (viewableArea.y * 0.5f),
							gameObject.transform.position.x + (viewableArea.x * 0.5f), gameObject.transform.position.y + (viewableArea.y * 0.5f));

		// Left overflow is checked first; a sprite overflowing both sides is cropped on the left
		// only.
		if (_viewrect.x > _child.x - (_basedata.size.x * 0.5f))
		{
            float _offset;
			_offset = (_viewrect.x) - (_child.x - (_basedata.size.x * 0.5f));

            if (_offset > _basedata.size.x)
                _offset = _basedata.size.x;


			// Cut fraction, capped at 1: width 100, uvsize 64, 30 beyond the edge gives rate 0.3,
			// uv.x plus 19.2, uvsize 44.8, size 70, and the centre moves 15 right so the right
			// edge stays put.
			_rate = _offset/_basedata.size.x;

			_uv.x = _basedata.uv.x + _rate * _basedata.uvsize.x;
			_uv.y = _basedata.uv.y;

			_uvsize.x = _basedata.uvsize.x - (_rate * _basedata.uvsize.x);
			_uvsize.y = _basedata.uvsize.y;
			
			_size.x = _basedata.size.x - _offset;
			if (_size.x < 0)
			{
				_size.x = 0;
			}
			_size.y = _basedata.size.y;

			_ret.x = _basepos.x + (_offset * 0.5f);
			_ret.y = _basepos.y;
			_ret.z = _basepos.z;
		}
		else if (_viewrect.xMax < (_child.x + (_basedata.size.x * 0.5f)))
		{
            float _offset;
            _offset = (_child.x + (_basedata.size.x * 0.5f)) - (_viewrect.xMax);

            if (_offset > _basedata.size.x)
                _offset = _basedata.size.x;

			_rate = _offset/_basedata.size.x;

			// Cropping on the right keeps the UV origin and shortens uvsize and size, moving the
			// centre left by half the cut.
			_uv.x = _basedata.uv.x;
			_uv.y = _basedata.uv.y;

			_uvsize.x = _basedata.uvsize.x - (_rate * _basedata.uvsize.x);
			_uvsize.y = _basedata.uvsize.y;
			
			_size.x = _basedata.size.x - _offset;
			if (_size.x < 0)
			{
				_size.x = 0;
			}
			_size.y = _basedata.size.y;

			_ret.x = _basepos.x - (_offset * 0.5f);
			_ret.y = _basepos.y;
			_ret.z = _basepos.z;
		}

        //ベースポジションを座標変更
        _sprite.transform.position = _ret + _basedata.localPosition;



        //表示状態・非表示状態を判定
        if (!_sprite.IsDraw)
        {
            //非表示状態ではスプライトのサイズを変更しない
            return _rate;
        }


        if (_sprite.parentManager == null)
        {
            //親スプライトマネージャ未設定時は変更しない
            return _rate;
        }


        // Integer casts truncate, so 19.2 becomes 19.
        _sprite.ChangeUV((int)_uv.x, (int)_uv.y, (int)_uvsize.x, (int)_uvsize.y);
        _sprite.ChangeSize(_size.x, _size.y);

        return _rate;
    }

    public void SpriteTextRectSisor(SpriteText _sprite, Vector3 _basepos, StSpriteBaseData _basedata)
    {
        return;
    }

    /// <summary>
    /// コンテンツの幅を返します
    /// </summary>
    /// <value>幅</value>
    public float ContentExtents
    {
        get
        {
            // Width of the widest row, from ChangeDrawScrollList.
            return contentExtents;
        }
    }

    //---------------------
    //以下ネストに関する処理
    //self
    Vector3 mAwakePosition;

    /// <summary>
    /// ネスト対応。TransForm（ゲームオブジェクト）のローカルベース座標を返却
    /// </summary>
    public Vector3 ItemOffset(Transform tfm)
    {
        // スクロールリストが親にいない場合、
        // 現在の位置で外部に渡す
        Transform tmp = tfm;
        // Walks up from tfm to see whether this list is tfm or one of its ancestors.
        for (; tmp != null; tmp = tmp.parent)
        {
            if (tmp == this.transform)
            {
                break;
            }

        }

        if (tmp != null)
        {
            // Inside the list the local position is returned unchanged.
            return tfm.localPosition;
        }


        // Otherwise subtracts how far the list has moved in x and y since mAwakePosition, plus its
        // current z: recorded (0,0,0), now (50,-20,5), item at (100,0,0) gives (50,20,-5).
        Vector3 offset = transform.position;
        offset.x -= mAwakePosition.x;
        offset.y -= mAwakePosition.y;
        return tfm.position - offset;
    }
    //---------------

	/// <summary>
	/// 現在のページ
	/// </summary>
	/// <value>ページ</value>
	public	int	Page
    {
        get
        {


            if (mScroller == null)
            {
                // Before Initialize there is no scroller and the page reads as 0; the setter needs
                // a scroller.
                return 0;
            }
            else
            {
                return mScroller.getPage();
            }
            
            
 
        }
        set
        {
            mScroller.setPage(value);
        }
    }

	public int GetObjectPage(GameObject _gob)
    {
        // Returns the object's column index within the drawn rows, from the first row that holds
        // it, or -1 if it is not drawn.
        foreach (GameObject[] _LineObject in mDrawListObject)
        {
            for (int i = 0; i < _LineObject.Length; i++ )
            {
                if (_LineObject[i] == _gob)
                {
                    return i;
                }
            }
        }

       return -1;
    }

    /// <summary>
    /// １ページ送り（回転ずし専用)
    /// </summary>
    public void NextPage()
    {
        // Only a FlickScroller pages; with any other scroller the call does nothing.
        FlickScroller _scroller = mScroller as FlickScroller;
        if (_scroller == null)
            return;


        _scroller.SmoothNextPage();
    }
    /// <summary>
    /// １ページ戻す（回転ずし専用)
    /// </summary>
    public void PrevPage()
    {
        FlickScroller _scroller = mScroller as FlickScroller;
        if (_scroller == null)
            return;

        _scroller.SmoothPrevPage();
    }

    /// <summary>
    /// ページ数取得。
    /// </summary>
    /// <returns></returns>
    public int PageNum()
    {
        // Truncates: content 1000 with page width 300 gives 3.
        int _pagenum = (int)(ContentExtents / pageSize.x);
        return _pagenum;
    }


    //空きオブジェクトを取得する
    public GameObject GetBlankObject()
    {

        // Searches in row-major order and returns the first item whose IsUse is false, or null if
        // all are in use.
        foreach (GameObject[] _LineObject in mListObject)
        {
            foreach (GameObject _Object in _LineObject)
            {
                SpriteItemListData _slitem = _Object.GetComponent<SpriteItemListData>();
                if (_slitem == null)
                {
                    continue;
                }

                if (_slitem.IsUse == false)
                {
                    return _Object;
                }

            }
        }

        return null;
    }

	public	GameObject[][]	gameObjectList
	{
		// Returns the list's own array, so changes through it affect the list directly.
		get{ return mListObject;}
	}


    //アイテムデータリストを処理する
    public void ItemDataCallMethod(string _method, object[] _arg)
    {
        foreach (GameObject[] _LineObject in mListObject)
        {
            foreach (GameObject _Object in _LineObject)
            {
                SpriteItemListData _slitem = _Object.GetComponent<SpriteItemListData>();
                if (_slitem == null)
                {
                    continue;
                }

                System.Type _type = _slitem.GetType();
                // Finds a public method by name on each item; items without it are skipped, and
                // _arg must fit its parameters.
                System.Reflection.MethodInfo _method_instance = _type.GetMethod(_method);

                if (_method_instance == null)
                {
                    continue;
                }

                _method_instance.Invoke(_slitem, _arg);

            }
        }
        return;
    }
};
