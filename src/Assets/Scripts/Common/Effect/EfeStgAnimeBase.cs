/*
 * Component that only holds a public array of material name strings.
 */
using UnityEngine;

public class EfeStgAnimeBase : MonoBehaviour
{
	public	string[]	m_MaterialNames;

	public EfeStgAnimeBase()
	{
	}
}
