/*
 * Follows the bone like its base class, but only while free mode is off. When the free-mode setter
 * runs, it snaps to the bone origin without the offset. With no bone, it stays where it is.
 */
using UnityEngine;

/// <summary>
/// アイカメラ
/// </summary>
public class LookAtTraceObject : LookAtObject
{
    void LateUpdate()
    {
        // In free mode the position is left alone.
        if ((m_LookBone != null) && (m_FreeMode == false))
        {
            Vector3 v = m_LookBone.TransformPoint(Vector3.zero);
            v += m_Ofs[(int)m_OfsIndex];
            transform.position = v;
        }
    }

    /// <summary>
    /// 自由自在にぃ
    /// </summary>
    protected override void SetFreeMode()
    {
        Vector3 v;

        // 指定されているか
        if (m_LookBone != null)
        {
            // The offset is not added here, unlike in LateUpdate.
            v = m_LookBone.TransformPoint(Vector3.zero);
            transform.position = v;
        }
        else
        {
            v = transform.position;
        }
    }
}
