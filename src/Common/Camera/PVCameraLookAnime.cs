/*
 * Fixed-position PV camera whose AnimationPlayer child plays base clips and extra clips loaded by
 * number. LateUpdate keeps either the camera or the animation player turned toward the look point.
 * Awake records the base clip count, look-at flag and look point so that later calls can restore
 * them. A zoom-out look-at switch lasts until the animation stops, and LateUpdate then turns
 * always-look-at off.
 */
using System;
using UnityEngine;
public class PVCameraLookAnime : PVFixCamera
{
	private int m_BaseClipCount;

	private Animation m_Animation;

	private Transform m_AnimationTFM;

	private sbyte[] m_ExtensionClipIDList;

	private Transform m_BaseLookatPoint;

	private bool m_BaseAlwaysLookAt;

	private bool m_isZoomOut;

	public bool LookAtAnimationPlayerMode
	{
		get;
		set;
	}

	private void Awake()
	{
		// An AnimationPlayer child with an Animation component is required here for the clip count
		// read below.
		for (int i = 0; i < base.transform.childCount; i++)
		{
			Transform child = base.transform.GetChild(i);
			if (child.name == PVCameraBase.AnimPlayerObjName)
			{
				this.m_AnimationTFM = child;
				this.m_Animation = child.GetComponent<Animation>();
				break;
			}
		}
		this.m_BaseClipCount = this.m_Animation.GetClipCount();
		this.m_BaseAlwaysLookAt = this.m_AlwaysLookAt;
		this.m_BaseLookatPoint = this.m_LookatPoint;
	}

	/// <summary>
	/// Removes only the extension clips, leaving the base clips on the component. Afterwards
	/// m_Animation is null, so the Play and Stop methods return without acting.
	/// </summary>
	public void ResourcePurge()
	{
		if (this.m_Animation != null)
		{
			this.StopAnimation();
			if (this.m_ExtensionClipIDList != null)
			{
				sbyte[] extensionClipIDList = this.m_ExtensionClipIDList;
				for (int i = 0; i < extensionClipIDList.Length; i++)
				{
					int clipID = extensionClipIDList[i];
					string clipName = string.Format("{0:D3}", clipID);
					this.m_Animation.RemoveClip(clipName);
				}
				this.m_ExtensionClipIDList = null;
			}
			this.m_Animation = null;
			this.m_isZoomOut = false;
		}
		if (this.m_AnimationTFM != null)
		{
			this.m_AnimationTFM = null;
		}
	}

	private void LateUpdate()
	{
		// Zoom-out look-at ends once the clip finishes. Always-look-at then stays off until
		// ResetAlwaysLookAt or SetLookatPoint restores it.
		if (this.m_isZoomOut && !this.m_Animation.isPlaying)
		{
			this.m_AlwaysLookAt = false;
			this.m_isZoomOut = false;
		}
		if (base.IsActiveCamera() && this.m_AlwaysLookAt)
		{
			if (this.LookAtAnimationPlayerMode)
			{
				this.m_AnimationTFM.LookAt(this.m_LookatPoint.position);
			}
			else
			{
				base.transform.LookAt(this.m_LookatPoint.position);
			}
		}
	}

	public void ResetLookAtAnimationPlayer()
	{
		this.m_AnimationTFM.position = Vector3.zero;
		this.m_AnimationTFM.rotation = Quaternion.identity;
		// The local assignments come last and win, leaving the player at its parent's origin with
		// no rotation.
		this.m_AnimationTFM.localPosition = Vector3.zero;
		this.m_AnimationTFM.localRotation = Quaternion.identity;
	}

	public int GetBaseClipCount()
	{
		return this.m_BaseClipCount;
	}

	public void ResetLookatPoint()
	{
		// Clears free mode on the current target's LookAtObject before restoring the base point,
		// which undoes what SetLookatPoint set.
		LookAtObject lookAt = this.m_LookatPoint.gameObject.GetComponent<LookAtObject>();
		if (lookAt != null)
		{
			lookAt.FreeMode = false;
		}
		this.m_LookatPoint = this.m_BaseLookatPoint;
	}

	protected void SetLookatPoint(Transform _transform)
	{
		LookAtObject lookAt = _transform.gameObject.GetComponent<LookAtObject>();
		if (lookAt != null)
		{
			lookAt.FreeMode = true;
		}
		this.m_LookatPoint = _transform;
	}

	/// <summary>
	/// Always-look-at returns to its base value before the new target is set, so each switch starts
	/// from the base setting.
	/// </summary>
	public void SetLookatPoint(Transform _transform, bool _isZoomOut)
	{
		this.m_isZoomOut = _isZoomOut;
		this.ResetAlwaysLookAt();
		this.SetLookatPoint(_transform);
	}

	public void ResetAlwaysLookAt()
	{
		this.m_AlwaysLookAt = this.m_BaseAlwaysLookAt;
	}

	/// <summary>
	/// Clips load from Resources with three-digit names (id 12 loads "PV/012"). The ids are kept as
	/// sbyte so that ResourcePurge can remove the same clips later.
	/// </summary>
	public void LoadExtensionAnimations(int[] _ids)
	{
		this.m_ExtensionClipIDList = new sbyte[_ids.Length];
		int clipIndex = 0;
		for (int i = 0; i < _ids.Length; i++)
		{
			int id = _ids[i];
			this.m_ExtensionClipIDList[clipIndex++] = (sbyte)id;
			string clipName = string.Format("{0:D3}", id);
			AnimationClip animationClip = UnityEngine.Object.Instantiate(Resources.Load("PV/" + clipName)) as AnimationClip;
			this.m_Animation.AddClip(animationClip, clipName);
		}
	}

	public void PlayAnimation(int _num)
	{
		if (this.m_Animation == null)
		{
			return;
		}
		this.m_Animation.Play(this.GetClipName(_num));
	}

	public void StopAnimation(int _num)
	{
		if (this.m_Animation == null)
		{
			return;
		}
		this.m_Animation.Stop(this.GetClipName(_num));
	}

	public void StopAnimation()
	{
		if (this.m_Animation == null)
		{
			return;
		}
		this.m_Animation.Stop();
	}

	/// <summary>
	/// Moves to fixed position _id first (1-based; 0 keeps the current position), then plays clip
	/// _num.
	/// </summary>
	public void PlayAnimation(int _num, int _id)
	{
		this.SwitchCamera(_id);
		this.PlayAnimation(_num);
	}

	protected string GetClipName(int _num)
	{
		return string.Format("{0:D3}", _num);
	}
}
