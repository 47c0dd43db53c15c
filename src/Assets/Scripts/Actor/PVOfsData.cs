/*
 * Holds two public float arrays that Unity serializes with the component.
 */
using UnityEngine;

public class PVOfsData : MonoBehaviour
{
	public float[] m_StageYofsSetuna;

	public float[] m_StageYofsKazusa;
}
