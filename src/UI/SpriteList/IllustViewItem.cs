/*
 * Places its single view sprite at world x 320, y 0, keeping its z, and then re-inits the sprite
 * data. The lock hooks do nothing.
 */
using UnityEngine;

/// <summary>
/// 挿絵コレクションのリストでっす。
/// </summary>
public class IllustViewItem : SpriteItemListData
{
    public TouchSprite m_ViewSprite = null;

    public override void InitObject(int _LineNo, int _Index)
    {
        // 位置を修正するよー
        Vector3 v = m_ViewSprite.transform.position;
        v.x = 320;
        v.y = 0;
        m_ViewSprite.transform.position = v;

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
}
