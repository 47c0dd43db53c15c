/*
 * Orbit camera that circles a look point at a distance clamped between 250 and its starting
 * distance, using smoothed rotation requests, eased panning, a shake offset and a background
 * camera that slides with the rotation. Awake records the starting pose. Each Update runs the base
 * fit step, eases the pan, clamps the look point unless free mode is on, advances the shake and
 * blends the rotation. It then places both cameras. Callers act only through requests (SetRotate,
 * AddLength, AddPosition, QuakeStart) that Update applies later.
 */
using System;
using UnityEngine;
public class ModelCamera : PerspectiveCamera
{
	private const float fLengthMin = 250f;

	public GameObject targetObject;

	public bool revH;

	public bool revV;

	public Vector3 mLookPos;

	private Vector3 mFirstPos;

	private Vector3 mBGFirstPos;

	private Quaternion mFirstRot;

	/// <summary>
	/// Current distance from the look point, kept between fLengthMin and mOriginalLen, the absolute
	/// starting z.
	/// </summary>
	public float mLen;

	private float mOriginalLen;

	private float mRotateH;

	private float mRotateV;

	private float mSampleRotateH;

	private float mSampleRotateV;

	public float reqRotateH;

	public float reqRotateV;

	/// <summary>
	/// Progress from 0 to 1 of the current rotation blend; Update adds twice the frame time, so one
	/// blend takes half a second.
	/// </summary>
	private float mreqRotateTimer;

	public bool offsetCalcOff;

	private enCameraQuakeType mQuakeType;

	private Vector3 mvQuakeOfs;

	private Vector3 mvQuakeStart;

	private Vector3 mvQuakeEnd;

	private float mQuakeSpeed;

	private float mQuakePower;

	private float mQuakeRate;

	private float mQuakeTime;

	private float mQuakeTimeCount;

	private Vector3 mAddPosTarget;

	private Vector3 mAddPosBase;

	private float mAddPositionTimer;

	private bool mbAddPosition;

	public float posMaxY;

	public float posMinY;

	public bool FreeMode
	{
		get
		{
			return this.offsetCalcOff;
		}
		set
		{
			this.offsetCalcOff = value;
		}
	}

	public void ResetLookPosition()
	{
		this.mLen = this.mOriginalLen;
		this.mLookPos = this.mFirstPos;
		this.mLookPos.z = 0f;
	}

	/// <summary>
	/// A new request is accepted only once the previous blend has passed 0.6 (0.3 s in); earlier
	/// requests are dropped. The current angles become the blend start so the turn continues
	/// without a jump.
	/// </summary>
	public void SetRotate(float h, float v)
	{
		if (this.mreqRotateTimer >= 0.6f)
		{
			this.mreqRotateTimer = 0f;
			this.reqRotateH = h;
			this.reqRotateV = v;
			this.mSampleRotateH = this.mRotateH;
			this.mSampleRotateV = this.mRotateV;
		}
	}

	public void SetRotate(float h)
	{
		if (this.mreqRotateTimer >= 0.6f)
		{
			this.mreqRotateTimer = 0f;
			this.reqRotateH = h;
			this.mSampleRotateH = this.mRotateH;
		}
	}

	public void AddLength(float ofs)
	{
		// With an original length of 1000, mLen 300 and ofs -100, the result 200 is raised to 250.
		float len = this.mLen + ofs;
		if (len > this.mOriginalLen)
		{
			len = this.mOriginalLen;
		}
		else if (len < fLengthMin)
		{
			len = fLengthMin;
		}
		this.mLen = len;
	}

	public void SetLengthOfsSubOriginalLen(float ofs)
	{
		// Uses the same clamp as AddLength; a negative ofs still gives the original length.
		float len = this.mOriginalLen - ofs;
		if (len > this.mOriginalLen)
		{
			len = this.mOriginalLen;
		}
		else if (len < fLengthMin)
		{
			len = fLengthMin;
		}
		this.mLen = len;
	}

	public void StopAddPosition()
	{
		this.mAddPositionTimer = 0f;
		this.mbAddPosition = false;
	}

	/// <summary>
	/// The pan is scaled by zoom, so at half the original distance an offset moves half as far.
	/// Calls made during an ease add to the pending target. The target y is capped by a limit that
	/// runs from the start height at full distance to posMaxY at minimum distance.
	/// </summary>
	public void AddPosition(Vector3 ofs)
	{
		float lenScale = this.mLen / this.mOriginalLen;
		ofs *= lenScale;
		if (this.mbAddPosition)
		{
			this.mAddPosTarget += ofs;
		}
		else
		{
			this.mAddPosTarget = this.mLookPos + ofs;
		}
		if (!this.offsetCalcOff)
		{
			float lenRange = this.mOriginalLen - fLengthMin;
			float zoomRate = (this.mLen - fLengthMin) / lenRange;
			float maxY = Mathf.Lerp(this.posMaxY, this.mFirstPos.y, zoomRate);
			if (this.mAddPosTarget.y > maxY)
			{
				this.mAddPosTarget.y = maxY;
			}
			else if (this.mAddPosTarget.y < this.posMinY)
			{
				this.mAddPosTarget.y = this.posMinY;
			}
		}
		// Each call restarts from the current look point, so the ease stays continuous even when
		// the previous one was only part done.
		this.mAddPosBase = this.mLookPos;
		this.mAddPositionTimer = 0f;
		this.mbAddPosition = true;
	}

	private void _addPosition()
	{
		if (this.mbAddPosition)
		{
			// The timer rises at ten times frame time, so a pan completes in about 0.1 s.
			this.mAddPositionTimer += Time.deltaTime * 10f;
			if (this.mAddPositionTimer > 1f)
			{
				this.mAddPositionTimer = 1f;
				this.mbAddPosition = false;
			}
			this.mLookPos = Vector3.Lerp(this.mAddPosBase, this.mAddPosTarget, this.mAddPositionTimer);
		}
	}

	/// <summary>
	/// With a target object, x follows the target's x scaled by how far the camera is zoomed in; at
	/// full distance zoomLen is 0 and x returns to 0. The y range shrinks to the start height at
	/// full distance and widens to posMinY..posMaxY at minimum distance.
	/// </summary>
	private void _look_pos_ofs()
	{
		float targetRate = 0f;
		if (this.targetObject != null)
		{
			targetRate = this.targetObject.transform.position.x / this.mOriginalLen;
		}
		float zoomLen = this.mOriginalLen - this.mLen;
		this.mLookPos.x = targetRate * zoomLen;
		float lenRange = this.mOriginalLen - fLengthMin;
		float zoomRate = (this.mLen - fLengthMin) / lenRange;
		float minY = Mathf.Lerp(this.posMinY, this.mFirstPos.y, zoomRate);
		float maxY = Mathf.Lerp(this.posMaxY, this.mFirstPos.y, zoomRate);
		if (this.mLookPos.y < minY)
		{
			this.mLookPos.y = minY;
		}
		else if (this.mLookPos.y > maxY)
		{
			// An overshoot above the cap shrinks by 5% per frame. For example, an excess of 10
			// leaves y at maxY + 9.5; once the excess is 1 or less, y snaps to the cap.
			float over = this.mLookPos.y - maxY;
			if (over > 1f)
			{
				over *= 0.95f;
				maxY += over;
			}
			this.mLookPos.y = maxY;
		}
	}

	/// <summary>
	/// A shake swings between zero and an end offset. HEIGHT and WIDTH use an axis scaled by power,
	/// and RANDOM uses a random direction in the view plane. Other types fall back to WIDTH with a
	/// unit offset that ignores power.
	/// </summary>
	public void QuakeStart(enCameraQuakeType _type, float _speed, float _power, float time)
	{
		Vector3 start = Vector3.zero;
		Vector3 end;
		switch (_type)
		{
		case enCameraQuakeType.HEIGHT:
			end = Vector3.up * _power;
			break;
		case enCameraQuakeType.WIDTH:
			end = Vector3.right * _power;
			break;
		case enCameraQuakeType.RANDOM:
		{
			float angle = UnityEngine.Random.Range(0f, 6.28318548f);
			Vector3 dir = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0f);
			end = Vector3.Normalize(dir) * _power;
			break;
		}
		default:
			_type = enCameraQuakeType.WIDTH;
			end = Vector3.right;
			break;
		}
		this.mvQuakeStart = start;
		this.mvQuakeEnd = end;
		this.mvQuakeOfs.x = (this.mvQuakeOfs.y = (this.mvQuakeOfs.z = 0f));
		this.mQuakeType = _type;
		this.mQuakeSpeed = _speed;
		this.mQuakePower = _power;
		this.mQuakeRate = 0f;
		this.mQuakeTime = time;
		this.mQuakeTimeCount = 0f;
	}

	private void QuakeTurn()
	{
		// Runs when the blend rate passes 1, and subtracting 1 keeps the leftover progress. The
		// old end becomes the start and the end flips to the opposite side. RANDOM also turns the
		// end by up to 45 degrees either way and rescales it to the shake power.
		this.mQuakeRate -= 1f;
		this.mvQuakeStart = this.mvQuakeEnd;
		switch (this.mQuakeType)
		{
		case enCameraQuakeType.HEIGHT:
			this.mvQuakeEnd.y = this.mvQuakeEnd.y * -1f;
			break;
		case enCameraQuakeType.WIDTH:
			this.mvQuakeEnd.x = this.mvQuakeEnd.x * -1f;
			break;
		case enCameraQuakeType.RANDOM:
		{
			Vector3 dir = Vector3.zero;
			float angle = UnityEngine.Random.Range(-0.7853982f, 0.7853982f);
			dir.x = this.mvQuakeEnd.x * -1f;
			dir.y = this.mvQuakeEnd.y * -1f;
			float x = dir.x;
			dir.x = x * Mathf.Cos(angle) - dir.y * Mathf.Sin(angle);
			dir.y = x * Mathf.Sin(angle) + dir.y * Mathf.Cos(angle);
			this.mvQuakeEnd = Vector3.Normalize(dir) * this.mQuakePower;
			break;
		}
		default:
			this.mvQuakeEnd.x = this.mvQuakeEnd.x * -1f;
			break;
		}
	}

	/// <summary>
	/// Awake sets the duration to -1, so no shake runs before QuakeStart. A shake of time 0 still
	/// runs for one frame because the count starts at 0.
	/// </summary>
	public bool IsQuake()
	{
		return this.mQuakeTimeCount <= this.mQuakeTime;
	}

	private void QuakeUpdate()
	{
		if (!this.IsQuake())
		{
			this.mvQuakeOfs.x = (this.mvQuakeOfs.y = (this.mvQuakeOfs.z = 0f));
			return;
		}
		this.mQuakeTimeCount += Time.deltaTime;
		this.mQuakeRate += this.mQuakeSpeed * Time.deltaTime;
		if (this.mQuakeRate > 1f)
		{
			this.QuakeTurn();
		}
		this.mvQuakeOfs = Vector3.Lerp(this.mvQuakeStart, this.mvQuakeEnd, this.mQuakeRate);
	}

	private void Awake()
	{
		this.mFirstRot = base.transform.rotation;
		this.mFirstPos = base.transform.position;
		// The starting z distance becomes the maximum zoom length, and the rotation timer starts
		// at 1 so the first SetRotate call is accepted.
		this.mOriginalLen = Mathf.Abs(this.mFirstPos.z);
		this.mLen = this.mOriginalLen;
		this.mLookPos = this.mFirstPos;
		this.mLookPos.z = 0f;
		this.mreqRotateTimer = 1f;
		this.mvQuakeOfs = new Vector3(0f, 0f, 0f);
		this.mQuakeSpeed = 0f;
		this.mQuakePower = 0f;
		this.mQuakeRate = 0f;
		this.mQuakeTime = -1f;
		this.mQuakeTimeCount = 0f;
	}

	private void Start()
	{
		// The background camera's start position anchors its rotation-based slide in Update, so
		// bgCamera must be assigned before Start.
		this.mBGFirstPos = this.bgCamera.transform.position;
	}

	private void Update()
	{
		this.SelfUpdate();
		this._addPosition();
		if (!this.offsetCalcOff)
		{
			this._look_pos_ofs();
		}
		this.QuakeUpdate();
		// The rotation blends from the sampled angles toward the request; the timer is capped at
		// 1, after which the angles rest at the requested values.
		this.mRotateH = Mathf.Lerp(this.mSampleRotateH, this.reqRotateH, this.mreqRotateTimer);
		this.mRotateV = Mathf.Lerp(this.mSampleRotateV, this.reqRotateV, this.mreqRotateTimer);
		this.mreqRotateTimer += Time.deltaTime * 2f;
		if (this.mreqRotateTimer > 1f)
		{
			this.mreqRotateTimer = 1f;
		}
		float rotateH = this.mRotateH;
		float rotateV = this.mRotateV;
		Quaternion yaw = Quaternion.AngleAxis(PerspectiveCamera.SafeAngle(rotateH), Vector3.up);
		Quaternion pitch = Quaternion.AngleAxis(PerspectiveCamera.SafeAngle(rotateV), Vector3.right);
		Quaternion rotation = yaw * pitch;
		// The camera sits mLen behind the look point along the rotated back axis and faces it. The
		// shake offset is added after LookAt, so shaking moves the camera but does not turn it.
		Vector3 offset = rotation * Vector3.back * this.mLen;
		base.transform.position = this.mLookPos + offset;
		base.transform.LookAt(this.mLookPos);
		base.transform.position = base.transform.position + this.mvQuakeOfs;
		Vector3 position = this.bgCamera.transform.position;
		float sign = 1f;
		if (this.revH)
		{
			sign = -1f;
		}
		// The background moves 1.5 units per degree of horizontal rotation, opposite to the
		// rotation unless revH is set, and 1 unit per degree vertically, inverted when revV is
		// set.
		position.x = this.mBGFirstPos.x + rotateH * 1.5f * -sign;
		sign = 1f;
		if (this.revV)
		{
			sign = -1f;
		}
		position.y = this.mBGFirstPos.y + rotateV * sign;
		this.bgCamera.transform.position = position + this.mvQuakeOfs;
	}
}
