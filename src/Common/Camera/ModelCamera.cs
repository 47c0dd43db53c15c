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

	public float mLen;

	private float mOriginalLen;

	private float mRotateH;

	private float mRotateV;

	private float mSampleRotateH;

	private float mSampleRotateV;

	public float reqRotateH;

	public float reqRotateV;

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
		float num = this.mLen + ofs;
		if (num > this.mOriginalLen)
		{
			num = this.mOriginalLen;
		}
		else if (num < fLengthMin)
		{
			num = fLengthMin;
		}
		this.mLen = num;
	}

	public void SetLengthOfsSubOriginalLen(float ofs)
	{
		float num = this.mOriginalLen - ofs;
		if (num > this.mOriginalLen)
		{
			num = this.mOriginalLen;
		}
		else if (num < fLengthMin)
		{
			num = fLengthMin;
		}
		this.mLen = num;
	}

	public void StopAddPosition()
	{
		this.mAddPositionTimer = 0f;
		this.mbAddPosition = false;
	}

	public void AddPosition(Vector3 ofs)
	{
		float num = this.mLen / this.mOriginalLen;
		ofs *= num;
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
			float num2 = this.mOriginalLen - fLengthMin;
			float num3 = (this.mLen - fLengthMin) / num2;
			float num4 = Mathf.Lerp(this.posMaxY, this.mFirstPos.y, num3);
			if (this.mAddPosTarget.y > num4)
			{
				this.mAddPosTarget.y = num4;
			}
			else if (this.mAddPosTarget.y < this.posMinY)
			{
				this.mAddPosTarget.y = this.posMinY;
			}
		}
		this.mAddPosBase = this.mLookPos;
		this.mAddPositionTimer = 0f;
		this.mbAddPosition = true;
	}

	private void _addPosition()
	{
		if (this.mbAddPosition)
		{
			this.mAddPositionTimer += Time.deltaTime * 10f;
			if (this.mAddPositionTimer > 1f)
			{
				this.mAddPositionTimer = 1f;
				this.mbAddPosition = false;
			}
			this.mLookPos = Vector3.Lerp(this.mAddPosBase, this.mAddPosTarget, this.mAddPositionTimer);
		}
	}

	private void _look_pos_ofs()
	{
		float num = 0f;
		if (this.targetObject != null)
		{
			num = this.targetObject.transform.position.x / this.mOriginalLen;
		}
		float num2 = this.mOriginalLen - this.mLen;
		float num3 = num * num2;
		this.mLookPos.x = num3;
		float num4 = this.mOriginalLen - fLengthMin;
		float num5 = (this.mLen - fLengthMin) / num4;
		float num6 = Mathf.Lerp(this.posMinY, this.mFirstPos.y, num5);
		float num7 = Mathf.Lerp(this.posMaxY, this.mFirstPos.y, num5);
		if (this.mLookPos.y < num6)
		{
			this.mLookPos.y = num6;
		}
		else if (this.mLookPos.y > num7)
		{
			float num8 = this.mLookPos.y - num7;
			if (num8 > 1f)
			{
				num8 *= 0.95f;
				num7 += num8;
			}
			this.mLookPos.y = num7;
		}
	}

	public void QuakeStart(enCameraQuakeType _type, float _speed, float _power, float time)
	{
		Vector3 zero = Vector3.zero;
		Vector3 vector;
		switch (_type)
		{
		case enCameraQuakeType.HEIGHT:
			vector = Vector3.up * _power;
			break;
		case enCameraQuakeType.WIDTH:
			vector = Vector3.right * _power;
			break;
		case enCameraQuakeType.RANDOM:
		{
			Vector3 vector2 = default(Vector3);
			float num = UnityEngine.Random.Range(0f, 6.28318548f);
			vector2 = new Vector3(Mathf.Sin(num), Mathf.Cos(num), 0f);
			vector = Vector3.Normalize(vector2) * _power;
			break;
		}
		default:
			_type = enCameraQuakeType.WIDTH;
			vector = Vector3.right;
			break;
		}
		this.mvQuakeStart = zero;
		this.mvQuakeEnd = vector;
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
			Vector3 zero = Vector3.zero;
			float num = UnityEngine.Random.Range(-0.7853982f, 0.7853982f);
			zero.x = this.mvQuakeEnd.x * -1f;
			zero.y = this.mvQuakeEnd.y * -1f;
			float x = zero.x;
			zero.x = x * Mathf.Cos(num) - zero.y * Mathf.Sin(num);
			zero.y = x * Mathf.Sin(num) + zero.y * Mathf.Cos(num);
			this.mvQuakeEnd = Vector3.Normalize(zero) * this.mQuakePower;
			break;
		}
		default:
			this.mvQuakeEnd.x = this.mvQuakeEnd.x * -1f;
			break;
		}
	}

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
		this.mRotateH = Mathf.Lerp(this.mSampleRotateH, this.reqRotateH, this.mreqRotateTimer);
		this.mRotateV = Mathf.Lerp(this.mSampleRotateV, this.reqRotateV, this.mreqRotateTimer);
		this.mreqRotateTimer += Time.deltaTime * 2f;
		if (this.mreqRotateTimer > 1f)
		{
			this.mreqRotateTimer = 1f;
		}
		float num = this.mRotateH;
		float num2 = this.mRotateV;
		Quaternion quaternion = Quaternion.AngleAxis(PerspectiveCamera.SafeAngle(num), Vector3.up);
		Quaternion quaternion2 = Quaternion.AngleAxis(PerspectiveCamera.SafeAngle(num2), Vector3.right);
		Quaternion quaternion3 = quaternion * quaternion2;
		Vector3 vector = quaternion3 * Vector3.back * this.mLen;
		base.transform.position = this.mLookPos + vector;
		base.transform.LookAt(this.mLookPos);
		base.transform.position = base.transform.position + this.mvQuakeOfs;
		Vector3 position = this.bgCamera.transform.position;
		float num3 = 1f;
		if (this.revH)
		{
			num3 = -1f;
		}
		position.x = this.mBGFirstPos.x + num * 1.5f * -num3;
		num3 = 1f;
		if (this.revV)
		{
			num3 = -1f;
		}
		position.y = this.mBGFirstPos.y + num2 * num3;
		this.bgCamera.transform.position = position + this.mvQuakeOfs;
	}
}
