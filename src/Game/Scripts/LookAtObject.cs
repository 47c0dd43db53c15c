/*
 * Each LateUpdate, moves this object to the world position of an assigned bone plus a
 * per-character offset from m_Ofs. SetBone and RemoveBone switch the following on and off. Setting
 * FreeMode calls a virtual hook that subclasses override.
 */
using UnityEngine;

/// <summary>
/// キャラの視線追従のやつ
/// </summary>
public class LookAtObject : MonoBehaviour
{
    /// <summary>
    /// Indexed by the integer value of m_OfsIndex, so each character type in use must map into this
    /// array.
    /// </summary>
    public Vector3[] m_Ofs = new Vector3[2];

    public Transform m_LookBone = null;

    public WA2Data.CharacterType m_OfsIndex;

    protected bool m_FreeMode = false;

    public bool FreeMode
    {
        get
        {
            return m_FreeMode;
        }
        set
        {
            m_FreeMode = value;

            // The field is stored before the hook runs, so overrides read the new value.
            SetFreeMode();
        }
    }

    public void SetBone( Transform _bone, WA2Data.CharacterType _type )
    {
        m_LookBone = _bone;
        m_OfsIndex = _type;
    }

    public void RemoveBone()
    {
        m_LookBone = null;
    }

    void LateUpdate()
    {
        if (m_LookBone != null)
        {
            // TransformPoint of the zero vector gives the bone's world-space origin.
            Vector3 v = m_LookBone.TransformPoint( Vector3.zero );
            v += m_Ofs[(int)m_OfsIndex];
            transform.position = v;
        }
    }

    protected virtual void SetFreeMode()
    {
    }
}
