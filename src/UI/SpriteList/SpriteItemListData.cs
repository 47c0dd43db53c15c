/*
 * Builds a snapshot of the cell's child sprites (offset from the cell, UV rect, UV size and size)
 * in ReInitSpriteBaseData, and every lock, cancel and draw toggle walks that snapshot instead of
 * searching the children again. Touch locking and draw disabling each save the sprites' earlier
 * state in an array whose non-null value also marks the mode as active, so repeated calls keep the
 * first snapshot and the matching undo restores it and nulls the array. Scroll hiding is tracked
 * apart in a list, so it only re-shows sprites it hid itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スクロールリスト（SelectSpriteList）の1セルの基底クラス
/// セル配下のスプライトの基本情報（位置・UV・サイズ）を保持し、リストからの表示・タッチ制御を受ける
/// </summary>
public class SpriteItemListData : MonoBehaviour
{
    public SelectSpriteList         mParentSelectList;                                  // 親リスト
    public enSchollItemVisibleType  m_VisibleType = enSchollItemVisibleType.VISIBLE;    // 非表示の方法
    public StSpriteGroupBaseData    mSpriteGroupBaseData = new StSpriteGroupBaseData(); // スプライトの基本情報
    public SpriteText[]             m_SpriteTextList = new SpriteText[0];               // セル配下のテキスト
    public bool                     IsUse;                                              // 使用中

    private bool[]                  m_TouchBackup;                                      // GUIロック前のタッチ状態
    private bool[]                  m_DrawBackup;                                       // 描画無効前の表示状態
    private bool[]                  m_TextBackup;                                       // 描画無効前のテキスト非表示状態
    private List<TouchSprite>       m_ScrollHideList = new List<TouchSprite>();         // スクロールで隠したスプライト

    /// <summary>
    /// セルの初期化（行番号・インデックス）
    /// </summary>
    public virtual void InitObject(int _LineNo, int _Index)
    {
        // The line number and index are unused here; the base cell only rebuilds its sprite
        // snapshot.
        ReInitSpriteBaseData();
    }

    /// <summary>
    /// 配下のスプライトの基本情報を現在の状態から作り直す
    /// </summary>
    public void ReInitSpriteBaseData()
    {
        TouchSprite[] sprites = gameObject.GetComponentsInChildren<TouchSprite>();
        mSpriteGroupBaseData.position = transform.position;
        mSpriteGroupBaseData.dataarray = new StSpriteBaseData[sprites.Length];
        for (int i = 0; i < sprites.Length; i++)
        {
            TouchSprite sp = sprites[i];
            StSpriteBaseData data = new StSpriteBaseData();
            data.spriteObject = sp;
            // A world-space offset from the cell, not a transform local position: a sprite at
            // (110,-40,0) in a cell at (100,-20,0) stores (10,-20,0).
            data.localPosition = sp.transform.position - transform.position;
            data.uv = new Vector3(sp.pixelX, sp.pixelY, 0.0f);
            data.uvsize = new Vector3(sp.pixelWidth, sp.pixelHeight, 0.0f);
            data.size = new Vector3(sp.width, sp.height, 0.0f);
            mSpriteGroupBaseData.dataarray[i] = data;
        }
        m_SpriteTextList = gameObject.GetComponentsInChildren<SpriteText>();
        // Old backups are indexed by the previous sprite array, so they are dropped; a later
        // UnLockGuiSprite or DrawEnable then returns without restoring anything.
        m_TouchBackup = null;
        m_DrawBackup = null;
        m_ScrollHideList.Clear();
    }

    /// <summary>
    /// GUIロック（スクロール中）：配下のスプライトのタッチを止める
    /// </summary>
    public virtual void LockGuiSprite()
    {
        // A second lock would overwrite the saved states with the false values set by the first,
        // so it is ignored.
        if (m_TouchBackup != null)
        {
            return;
        }
        StSpriteBaseData[] dataArray = DataArray();
        m_TouchBackup = new bool[dataArray.Length];
        for (int i = 0; i < dataArray.Length; i++)
        {
            m_TouchBackup[i] = dataArray[i].spriteObject.isTouch;
            dataArray[i].spriteObject.isTouch = false;
        }
    }

    /// <summary>
    /// GUIロック解除：タッチ状態を元に戻す
    /// </summary>
    public virtual void UnLockGuiSprite()
    {
        if (m_TouchBackup == null)
        {
            return;
        }
        StSpriteBaseData[] dataArray = DataArray();
        // Bounded by both lengths so a backup and sprite array of different sizes cannot index out
        // of range.
        for (int i = 0; i < dataArray.Length && i < m_TouchBackup.Length; i++)
        {
            dataArray[i].spriteObject.isTouch = m_TouchBackup[i];
        }
        m_TouchBackup = null;
    }

    /// <summary>
    /// 配下のスプライトのタッチをキャンセルさせる（リストがスクロールを始めた）
    /// </summary>
    public virtual void CanselSpriteFocus()
    {
        // Nothing is saved; UnLockScroll sets the flag to false on every sprite whatever it was
        // before.
        foreach (StSpriteBaseData data in DataArray())
        {
            data.spriteObject.IsTouchCansel = true;
        }
    }

    /// <summary>
    /// スクロール操作に入った：配下のスプライトのタッチはキャンセル
    /// </summary>
    public void LockScroll()
    {
        CanselSpriteFocus();
    }

    /// <summary>
    /// スクロール操作を止めた（GUI操作へ）：配下のスプライトのキャンセルを解除
    /// </summary>
    public void UnLockScroll()
    {
        foreach (StSpriteBaseData data in DataArray())
        {
            data.spriteObject.IsTouchCansel = false;
        }
    }

    /// <summary>
    /// m_VisibleTypeを反映する（INVISIBLE・GONEは描画しない）
    /// </summary>
    public void ChangeVisibleType()
    {
        if (m_VisibleType == enSchollItemVisibleType.INVISIBLE || m_VisibleType == enSchollItemVisibleType.GONE)
        {
            DrawDisable();
        }
        else
        {
            DrawEnable();
        }
    }

    /// <summary>
    /// 描画を戻す（DrawDisable前の表示状態に）
    /// </summary>
    public void DrawEnable()
    {
        if (m_DrawBackup == null)
        {
            return;
        }
        StSpriteBaseData[] dataArray = DataArray();
        for (int i = 0; i < dataArray.Length && i < m_DrawBackup.Length; i++)
        {
            dataArray[i].spriteObject.DrawCtrl(m_DrawBackup[i]);
        }
        // m_TextBackup is always filled together with m_DrawBackup in DrawDisable, so it is
        // non-null whenever this point is reached.
        for (int i = 0; i < m_SpriteTextList.Length && i < m_TextBackup.Length; i++)
        {
            m_SpriteTextList[i].Hide(m_TextBackup[i]);
        }
        m_DrawBackup = null;
    }

    /// <summary>
    /// 配下のスプライトとテキストをすべて描画しない
    /// </summary>
    public void DrawDisable()
    {
        if (m_DrawBackup != null)
        {
            return;
        }
        StSpriteBaseData[] dataArray = DataArray();
        m_DrawBackup = new bool[dataArray.Length];
        for (int i = 0; i < dataArray.Length; i++)
        {
            // The saved value is what DrawEnable hands back to DrawCtrl, so a sprite hidden before
            // the disable stays hidden after it.
            m_DrawBackup[i] = dataArray[i].spriteObject.IsDraw;
            dataArray[i].spriteObject.DrawCtrl(false);
        }
        m_TextBackup = new bool[m_SpriteTextList.Length];
        for (int i = 0; i < m_SpriteTextList.Length; i++)
        {
            m_TextBackup[i] = m_SpriteTextList[i].IsHidden();
            m_SpriteTextList[i].Hide(true);
        }
    }

    /// <summary>
    /// 表示領域からはみ出た割合(_rate)が1以上なら隠し、戻ったら表示し直す
    /// </summary>
    public void ScrollSpriteHideCheck(float _rate, TouchSprite _sprite)
    {
        bool hide = (_rate >= 1.0f);
        // Nothing to do when the wanted state already matches membership: rate 1.2 on a listed
        // sprite, or 0.5 on an unlisted one.
        if (hide == m_ScrollHideList.Contains(_sprite))
        {
            return;
        }
        if (hide)
        {
            if (!_sprite.IsDraw)
            {
                // Not listing it means a later rate below 1 finds it absent, returns early, and
                // leaves it hidden.
                return;         // 元々非表示
            }
            m_ScrollHideList.Add(_sprite);
        }
        else
        {
            m_ScrollHideList.Remove(_sprite);
        }
        _sprite.DrawCtrl(!hide);
    }

    private StSpriteBaseData[] DataArray()
    {
        if (mSpriteGroupBaseData.dataarray == null)
        {
            // Before the first ReInitSpriteBaseData the array is null; an empty one turns every
            // loop above into a no-op.
            return new StSpriteBaseData[0];
        }
        return mSpriteGroupBaseData.dataarray;
    }
}
