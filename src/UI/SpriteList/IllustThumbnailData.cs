/*
 * Holds one thumbnail's illustration sprite, question sprite and required-WP text.
 */
using UnityEngine;

/// <summary>
/// イベント挿絵のサムネイルでっす。
/// </summary>
public class IllustThumbnailData : MonoBehaviour
{
#region SERIALIZE    
    public TouchSprite m_IllustSprite = null;
    public TouchSprite m_QuestionSprite = null;
    public SpriteText m_RequireWP = null;
#endregion
}
