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
		int[] array = new int[8] { 1, 2, 3, 2, 1, 0, 0, 0 };
		int[] array2 = WA2Actress.AccessoriesArray();
		if (_pvNum != 0)
		{
			int num = array[_pvNum - 1];
			if (num != 0 && _chType == WA2Data.CharacterType.Kazusa)
			{
				int[] array3;
				if (array2 != null)
				{
					array3 = new int[array2.Length + 1];
					array2.CopyTo(array3, 1);
					array2 = null;
				}
				else
				{
					array3 = new int[1];
				}
				array3[0] = 200 + num;
				return array3;
			}
		}
		return array2;
	}
}
