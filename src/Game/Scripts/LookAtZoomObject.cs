/*
 * While m_ActiveTrace is set, glides toward the bone's position in steps that last m_TraceWait
 * seconds. The height is kept at the offset's y. The free-mode hook collapses the glide onto one
 * point.
 */
using UnityEngine;

/// <summary>
/// 視線追従です。
/// </summary>
public class LookAtZoomObject : LookAtObject
{
    /// <summary>
    /// あくてぃぶ
    /// </summary>
    public bool m_ActiveTrace = false;

    /// <summary>
    /// Seconds per glide step; with 10 and 0.02 s frames, the timer rises 0.002 per frame and
    /// resamples after 500 frames.
    /// </summary>
    public float m_TraceWait = 10.0f;

    private Vector3 m_OldPosition;
    private Vector3 m_TargetPosition;

    /// <summary>
    /// 追加
    /// </summary>
    protected bool m_FreeModeLatch = false;

    /// <summary>
    /// Interpolation factor from 0 to 1 between m_OldPosition and m_TargetPosition.
    /// </summary>
    private float m_TraceTimer = 0;

    void LateUpdate()
    {
        if (m_ActiveTrace)
        {
            m_TraceTimer += Time.deltaTime / m_TraceWait;

            if (m_TraceTimer >= 1.0f)
            {
                // After the reset the factor is 0, so Lerp returns m_OldPosition, which is the
                // current position, and the object does not jump.
                m_TraceTimer = 0;

                if (m_LookBone != null)
                {
                    m_TargetPosition = m_LookBone.TransformPoint(Vector3.zero);
                    m_OldPosition = transform.position;
                }
                else
                {
                    // With no bone, both ends are the current position, so the object holds still.
                    m_TargetPosition = transform.position;
                    m_OldPosition = transform.position;
                }
            }

            Vector3 v = Vector3.Lerp(m_OldPosition, m_TargetPosition, m_TraceTimer);
            // y is pinned to the offset's y alone, not to the bone height plus the offset.
            v.y = m_Ofs[(int)m_OfsIndex].y;
            transform.position = v;
        }
    }

    /// <summary>
    /// 自由自在にぃ
    /// </summary>
	protected override void SetFreeMode()
    {
        // 一応初期化しておくです
        // アタッチされたときに SetFreeMode が呼ばれているぉ
        m_FreeModeLatch = false;

        Vector3 v;

        // 指定されているか
        if (m_LookBone != null)
        {
            v = m_LookBone.TransformPoint(Vector3.zero);
            v.y = m_Ofs[(int)m_OfsIndex].y;
            transform.position = v;
        }
        else
        {
            v = transform.position;
        }

        // Both ends are equal and the timer is 0, so tracing stays at v until the next resample.
        m_OldPosition = v;
        m_TargetPosition = v;
        m_TraceTimer = 0;
    }
}
