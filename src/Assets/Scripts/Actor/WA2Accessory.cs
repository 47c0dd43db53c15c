/*
 * Stores the Actor bone an accessory attaches to, and builds an accessory number list for a PV
 * number and a character. For Kazusa, when the table entry for _pvNum is non-zero, 200 plus that
 * entry is prepended to the WA2Actress list: _pvNum 3 with [5, 7] gives [203, 5, 7].
 */
using System;
using UnityEngine;

public class WA2Accessory : MonoBehaviour
{
	public Actor.BoneTypes m_AttachBone;

	public Actor.BoneTypes Bone
	{
		get
		{
			return m_AttachBone;
		}
		set
		{
			m_AttachBone = value;
		}
	}

	public static AccessoryTypes GetAccessoryTypes(string _name)
	{
		return (AccessoryTypes)Enum.Parse(Type.GetType("AccessoryTypes"), _name);
	}

	public static int[] AccessoriesArray(int _pvNum, WA2Data.CharacterType _chType)
	{
		int[] pvAccessories = new int[8] { 1, 2, 3, 2, 1, 0, 0, 0 };
		int[] accessories = WA2Actress.AccessoriesArray();
		if (_pvNum != 0)
		{
			// A _pvNum above 8 or below 0 indexes outside the table and throws.
			int pvAccessory = pvAccessories[_pvNum - 1];
			if (pvAccessory != 0 && _chType == WA2Data.CharacterType.Kazusa)
			{
				int[] result;
				if (accessories != null)
				{
					result = new int[accessories.Length + 1];
					accessories.CopyTo(result, 1);
					accessories = null;
				}
				else
				{
					result = new int[1];
				}
				result[0] = 200 + pvAccessory;
				return result;
			}
		}
		// Returned unchanged, possibly null, for _pvNum 0, a zero entry or another character.
		return accessories;
	}
}
