/*
 * Lays out its thumbnails in a three-column grid. It shows or hides each thumbnail's parts, and
 * sets its touch state, depending on whether its EventThumbnailButton is shown. It can cancel
 * touches on every thumbnail beneath it.
 */
using UnityEngine;

/// <summary>
/// 挿絵コレクションのリストでっす。
/// </summary>
public class IllustThumbnailViewItem : SpriteItemListData
{
    /// <summary>
    /// データでっす。
    /// ３コしありまっせー
    /// </summary>
    public IllustThumbnailData[] m_IllustDataList = null;

    public override void InitObject(int _LineNo, int _Index)
    {
        // 位置を修正するよー
        int index = 0;
        // m_IllustDataList must be assigned before this runs, or the foreach throws.
        foreach (var v in m_IllustDataList)
        {
            // 3つだからだよ
            var p = v.transform.position;

            // Column is index mod 3 and row is index div 3; index 4 gives x = 144 + 176 = 320 and
            // y = 268 − 248 = 20.
            p.x = 144 + (176 * (index % 3));
            p.y = 268 - (248 * (index / 3));

            v.transform.position = p;

            ++index;
        }

        ReInitSpriteBaseData();
    }

    /// <summary>
    /// 子供スプライトからのカスタムの制御が必要だったときに呼ばれまっす。
    /// </summary>
    public override void LockGuiSprite()
    {
    }
    /// <summary>
    /// 子供スプライトからのカスタムの制御が必要だったときに呼ばれまっす。
    /// </summary>
    public override void UnLockGuiSprite()
    {
    }

    /// <summary>
    /// アクティブなセルだったときの処理
    /// </summary>
    public void ActiveScrollList()
    {
        // アクティブなスクロールに設定するよ
        foreach (var v in m_IllustDataList)
        {
            // Show しているかどうか
            if ( v.m_IllustSprite.GetComponent<EventThumbnailButton>().m_bShow)
            {
                // For a shown thumbnail, the illustration and the question sprite are drawn and
                // touchable, and the WP label gets Hide(true).
                v.m_IllustSprite.DrawCtrl(true);
                v.m_QuestionSprite.DrawCtrl(true);
                v.m_IllustSprite.IsTouch = true;
                v.m_RequireWP.Hide(true);
            }
            else
            {
                // Otherwise only the question sprite is drawn, touch is off, and the WP label gets
                // Hide(false).
                v.m_QuestionSprite.DrawCtrl(true);
                v.m_IllustSprite.DrawCtrl(false);
                v.m_IllustSprite.IsTouch = false;
                v.m_RequireWP.Hide(false);
            }
        }
    }

    /// <summary>
    /// 非アクティブセルだったときの処理
    /// </summary>
    public void NonActiveScrollList()
    {
        // アクティブなスクロールに設定するよ
        foreach (var v in m_IllustDataList)
        {
            // まったくもって
            v.m_IllustSprite.IsTouch = false;
        }
    }

    /// <summary>
    /// リストが表示解除されたときに Finger を null にする。
    /// </summary>
    public override void CanselSpriteFocus()
    {
        // 全部キャンセルだよん
        var v_SpriteDataArray = gameObject.GetComponentsInChildren<IllustThumbnailData>();

        // This searches the child hierarchy rather than using m_IllustDataList, so every
        // IllustThumbnailData below is cancelled.
        foreach (var SpriteData in v_SpriteDataArray)
        {
            SpriteData.m_IllustSprite.IsTouchCansel = true;
            SpriteData.m_QuestionSprite.IsTouchCansel = true;
        }
    }
}
