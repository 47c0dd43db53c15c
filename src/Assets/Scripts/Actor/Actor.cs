/*
 * Drives a character built from three parts, Body, Head and Hair, each with its own legacy
 * Animation component, and keeps them in sync by sending every motion call with the same clip name
 * to all three. Motions are addressed by number, and GetClipName turns that number into a clip
 * name. m_MotionList records which numbers have clips loaded, so OnDestroy can remove those clips.
 * Queries read only the Body Animation. MakeBonelist finds named transforms under the Body object
 * for GetBone, and OnDestroy stops and releases everything before calling the ResourcePurge hook.
 */
using System;
using UnityEngine;

public class Actor : MonoBehaviour
{
	public const int iMotionMax = 64;

	public GameObject TargetCamera { get; set; }

	protected Transform[] m_BoneList = new Transform[(int)BoneTypes.MAX];

	/// <summary>
	/// Motion numbers with clips loaded; a negative entry marks an empty slot. Until
	/// ClearMotionList runs, every entry is 0, which counts as motion 0.
	/// </summary>
	protected sbyte[] m_MotionList = new sbyte[iMotionMax];

	protected GameObject[] m_BodyObjects = new GameObject[(int)BodyObjectType.Max];

	protected Animation[] m_Animations = new Animation[(int)BodyObjectType.Max];

	/// <summary>
	/// MakeBonelist searches for transforms named exactly like these members and stores each at its
	/// enum index; MAX only gives the count.
	/// </summary>
	public enum BoneTypes
	{
		ROOT,
		KOSHI,
		HARA,
		MUNE,
		KUBI,
		ATAMA,
		OPP,
		TE_L,
		TE_R,
		ASHI_D_L,
		ASHI_D_R,
		MAX
	}

	protected enum BodyObjectType
	{
		Body,
		Head,
		Hair,
		Max
	}

	protected virtual void ResourcePurge()
	{
	}

	private void OnDestroy()
	{
		TargetCamera = null;
		for (int i = 0; i < (int)BodyObjectType.Max; i++)
		{
			if (m_Animations[i] != null)
			{
				m_Animations[i].Stop();
				RemoveAnimationClip(ref m_Animations[i]);
				m_Animations[i] = null;
			}
		}
		for (int j = 0; j < (int)BoneTypes.MAX; j++)
		{
			m_BoneList[j] = null;
		}
		for (int k = 0; k < (int)BodyObjectType.Max; k++)
		{
			if (m_BodyObjects[k] != null)
			{
				UnityEngine.Object.Destroy(m_BodyObjects[k]);
				m_BodyObjects[k] = null;
			}
		}
		ResourcePurge();
		// Runs after ResourcePurge, so anything the override releases can be unloaded as well.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Removes one clip per used slot of m_MotionList, so that list must match the clips actually
	/// added.
	/// </summary>
	private void RemoveAnimationClip(ref Animation _anime)
	{
		for (int i = 0; i < iMotionMax; i++)
		{
			int motionNum = m_MotionList[i];
			if (motionNum >= 0)
			{
				string clipName = GetClipName(motionNum);
				_anime.RemoveClip(clipName);
			}
		}
	}

	private void Update()
	{
		SelfUpdate();
	}

	protected virtual void SelfUpdate()
	{
	}

	public void MotionPlay(int _idx)
	{
		string clipName = GetClipName(_idx);
		for (int i = 0; i < (int)BodyObjectType.Max; i++)
		{
			m_Animations[i].Play(clipName);
		}
	}

	public void MotionStop(int _idx)
	{
		string clipName = GetClipName(_idx);
		for (int i = 0; i < (int)BodyObjectType.Max; i++)
		{
			m_Animations[i].Stop(clipName);
			m_Animations[i][clipName].weight = 0f;
		}
	}

	public void MotionStop()
	{
		for (int i = 0; i < (int)BodyObjectType.Max; i++)
		{
			m_Animations[i].Stop();
		}
	}

	public bool IsMotionPlay()
	{
		// Reads the Body Animation only and relies on the parts being driven together.
		return m_Animations[0].isPlaying;
	}

	public bool IsMotionPlay(int _idx)
	{
		string clipName = GetClipName(_idx);
		return m_Animations[0].IsPlaying(clipName);
	}

	public void MotionBlend(int _idx, float _weight)
	{
		string clipName = GetClipName(_idx);
		for (int i = 0; i < (int)BodyObjectType.Max; i++)
		{
			m_Animations[i].Blend(clipName, _weight);
		}
	}

	public void MotionBlend(int _idx, float _weight, float _length)
	{
		string clipName = GetClipName(_idx);
		for (int i = 0; i < (int)BodyObjectType.Max; i++)
		{
			m_Animations[i].Blend(clipName, _weight, _length);
		}
	}

	public void MotionCrossFadeStop(int _idx, float _length)
	{
		string clipName = GetClipName(_idx);
		for (int i = 0; i < (int)BodyObjectType.Max; i++)
		{
			// PlayMode.StopAll stops clips on every layer, whereas MotionCrossFade uses the
			// default mode, which stops only the same layer.
			m_Animations[i].CrossFade(clipName, _length, PlayMode.StopAll);
		}
	}

	public void MotionCrossFade(int _idx, float _length)
	{
		string clipName = GetClipName(_idx);
		for (int i = 0; i < (int)BodyObjectType.Max; i++)
		{
			m_Animations[i].CrossFade(clipName, _length);
		}
	}

	public void CrossFadeQueued(int _idx, float _length)
	{
		string clipName = GetClipName(_idx);
		for (int i = 0; i < (int)BodyObjectType.Max; i++)
		{
			m_Animations[i].CrossFadeQueued(clipName, _length);
		}
	}

	public float GetMotionSpeed(int _idx)
	{
		string clipName = GetClipName(_idx);
		return m_Animations[0][clipName].speed;
	}

	public void SetMotionSpeed(int _idx, float _speed)
	{
		string clipName = GetClipName(_idx);
		for (int i = 0; i < (int)BodyObjectType.Max; i++)
		{
			m_Animations[i][clipName].speed = _speed;
			// Changing the speed also rewinds the clip to its start.
			m_Animations[i][clipName].time = 0f;
		}
	}

	public WrapMode GetMotionWrapMode(int _idx)
	{
		string clipName = GetClipName(_idx);
		return m_Animations[0][clipName].wrapMode;
	}

	protected string GetClipName(int _motion_num)
	{
		// Zero-pads to three digits: 7 gives "007" and 42 gives "042", while 1234 stays "1234".
		return $"{_motion_num:D3}";
	}

	protected void ClearMotionList()
	{
		for (int i = 0; i < iMotionMax; i++)
		{
			m_MotionList[i] = -1;
		}
	}

	protected int MotionCount()
	{
		int count = 0;
		for (int i = 0; i < iMotionMax; i++)
		{
			if (m_MotionList[i] >= 0)
			{
				count++;
			}
		}
		return count;
	}

	protected void AddAnimationClip(AnimationClip _ac, ref Animation _anime, string _ac_name)
	{
		AddAnimationClip(_ac, ref _anime, _ac_name, 0);
	}

	protected void AddAnimationClip(AnimationClip _ac, ref Animation _anime, string _ac_name, int _layer)
	{
		_anime.AddClip(_ac, _ac_name);
		_anime[_ac_name].layer = _layer;
	}

	protected void MakeBonelist()
	{
		string[] names = Enum.GetNames(typeof(BoneTypes));
		Transform _root = m_BodyObjects[(int)BodyObjectType.Body].transform;
		// Stops before the last name to skip MAX; a bone that is not found keeps its previous slot
		// value.
		for (int i = 0; i < names.Length - 1; i++)
		{
			if (_find_bone(ref _root, ref names[i], out var _bone))
			{
				m_BoneList[i] = _bone;
			}
		}
	}

	/// <summary>
	/// Depth-first search that checks a node before its children; the first match in child order
	/// wins.
	/// </summary>
	private bool _find_bone(ref Transform _root, ref string _name, out Transform _bone)
	{
		if (_root.name == _name)
		{
			_bone = _root;
			return true;
		}
		for (int i = 0; i < _root.childCount; i++)
		{
			Transform _child = _root.GetChild(i);
			if (_find_bone(ref _child, ref _name, out _bone))
			{
				return true;
			}
		}
		_bone = null;
		return false;
	}

	public Transform GetBone(BoneTypes _type)
	{
		// Null if MakeBonelist has not found this bone.
		return m_BoneList[(int)_type];
	}
}
