/*
 * Camera that loads three directed camera animations from an asset bundle chosen by the static PV
 * number and plays them by number. Start clears the state and adds an Animation component. Update
 * calls ResourceLoad until it reports done, then sets IsReady. ResourcePurge stops playback,
 * removes the listed clips and releases the bundle.
 */
using System;
using UnityEngine;
public class PVCamera : PVCameraBase
{
	public const int iMotionMax = 3;

	protected Animation m_Animation;

	private GameObject m_ResourceObj;

	private int m_ResReadSeq;

	/// <summary>
	/// Slots holding clip numbers, where -1 means empty; RemoveAnimationClip removes only the clips
	/// named by filled slots.
	/// </summary>
	protected sbyte[] m_MotionList = new sbyte[iMotionMax];

	protected int[] MotionLayers = new int[]
	{
		0,
		1,
		2,
		3,
		4
	};

	public bool IsReady
	{
		get;
		set;
	}

	private void Update()
	{
		if (!this.IsReady && PVCameraBase.m_PVNum != 0 && this.ResourceLoad())
		{
			this.IsReady = true;
		}
	}

	private void Start()
	{
		// Start resets the PV number to 0, and Update does no loading while it is 0, so Setup must
		// be called after this Start.
		PVCameraBase.m_PVNum = 0;
		this.ClearMotionList();
		this.m_Animation = base.gameObject.AddComponent<Animation>();
		this.m_Animation.playAutomatically = false;
	}

	/// <summary>
	/// Advances one stage per call. Stage 0 requests the bundle named from the two-digit PV number
	/// (5 gives "PVCam05_" plus the version name). Stage 1 waits for an OK result and adds clips
	/// 001 to 003 on layers 1 to 3. Stage 2 only reports done.
	/// </summary>
	protected bool ResourceLoad()
	{
		bool result = false;
		switch (this.m_ResReadSeq)
		{
		case 0:
		{
			string path = string.Format("PVCam{0:D2}_{1}", PVCameraBase.m_PVNum, ResourceMan.VersionName());
			this.m_ResourceObj = ResourceMan.Instance.ReadAssetBundle(ref path);
			this.m_ResReadSeq++;
			break;
		}
		case 1:
		{
			ResourceObj resourceObj = ResourceMan.Resource(ref this.m_ResourceObj);
			if (resourceObj.Result == ResourceObj.ResultType.OK)
			{
				for (int i = 0; i < 3; i++)
				{
					string path = string.Format("DirectionCam{0}", i + 1);
					GameObject camObj = UnityEngine.Object.Instantiate(resourceObj.GetBaseObject(ref path)) as GameObject;
					AnimationClip clip = camObj.animation.clip;
					this.AddAnimationClip(clip, ref this.m_Animation, string.Format("{0:D3}", i + 1), this.MotionLayers[i + 1]);
					// Only the animation clip is kept; the temporary instance is destroyed.
					UnityEngine.Object.Destroy(camObj);
					camObj = null;
				}
				this.m_ResReadSeq++;
				result = true;
			}
			break;
		}
		case 2:
			result = true;
			break;
		}
		return result;
	}

	public virtual void ResourcePurge()
	{
		this.m_Animation.Stop();
		this.RemoveAnimationClip(ref this.m_Animation);
		UnityEngine.Object.Destroy(this.m_Animation);
		this.m_Animation = null;
		if (this.m_ResourceObj != null)
		{
			ResourceMan.Instance.DestroyAssetBundle(ref this.m_ResourceObj);
		}
		this.m_ResourceObj = null;
	}

	public bool IsAnimation()
	{
		return this.m_Animation.isPlaying;
	}

	public void PlayAnimation(int _num)
	{
		string clipName = this.GetClipName(_num);
		this.m_Animation.Play(clipName);
	}

	public void StopAnimation(int _num)
	{
		// 0 stops every clip instead of naming one.
		if (_num == 0)
		{
			this.m_Animation.Stop();
			return;
		}
		string clipName = this.GetClipName(_num);
		this.m_Animation.Stop(clipName);
	}

	protected string GetClipName(int _motion_num)
	{
		return string.Format("{0:D3}", _motion_num);
	}

	protected void ClearMotionList()
	{
		for (int i = 0; i < iMotionMax; i++)
		{
			this.m_MotionList[i] = -1;
		}
	}

	protected int MotionCount()
	{
		int count = 0;
		for (int i = 0; i < iMotionMax; i++)
		{
			if (this.m_MotionList[i] >= 0)
			{
				count++;
			}
		}
		return count;
	}

	protected void AddAnimationClip(AnimationClip _ac, ref Animation _anime, string _ac_name, int _layer)
	{
		_anime.AddClip(_ac, _ac_name);
		_anime[_ac_name].layer = _layer;
	}

	private void RemoveAnimationClip(ref Animation _anime)
	{
		for (int i = 0; i < iMotionMax; i++)
		{
			int motionNum = this.m_MotionList[i];
			if (motionNum >= 0)
			{
				string clipName = this.GetClipName(motionNum);
				_anime.RemoveClip(clipName);
			}
		}
	}
}
