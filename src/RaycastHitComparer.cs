/*
 * Orders boxed RaycastHit values for a non-generic sort by the world z position of each hit
 * collider's transform, smallest z first; equal z values compare as 0.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// RaycastHit の並び替えに使用します
/// </summary>
public class RaycastHitComparer : IComparer
{
    public int Compare(object x, object y)
    {
		RaycastHit xw = (RaycastHit)x;
		RaycastHit yw = (RaycastHit)y;
        if(xw.collider.transform.position.z < yw.collider.transform.position.z)
        {
            return -1;
        }
        else
        if(xw.collider.transform.position.z > yw.collider.transform.position.z)
        {
            return 1;
        }
        return 0;
    }
}
