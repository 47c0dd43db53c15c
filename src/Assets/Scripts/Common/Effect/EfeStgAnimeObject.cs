/*
 * Component whose only data is one public Color field.
 */
using UnityEngine;

public class EfeStgAnimeObject : MonoBehaviour
{
	public Color	m_Color;

	public EfeStgAnimeObject()
	{
	}
}
