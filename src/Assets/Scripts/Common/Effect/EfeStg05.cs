/*
 * Drives the stage 5 background effect on top of EfeStgBase. SetStage instantiates the two lens
 * flare prefabs named by LensFlareType from Resources. It also caches the named children of the
 * first "BG5_0" child of the stage in a left group and a right group. Once the base sequence is
 * Init, Update builds the material list, then each frame advances a 0..1 timer per axis for four
 * named materials, writes their texture offsets and pulses the tint alpha of wave1_1. DisplayOff
 * hides one group's renderers, DisplayOn shows both, and CallRemoveStage drops the groups and
 * destroys the flares.
 */
using UnityEngine;
using System;

public class EfeStg05 : EfeStgBase
{
	#region Constant

	private const string	strDisplayCtrlObjectRootName	= "BG5_0";

	#endregion

	/// <summary>
	/// Member names are compared with child object names under BG5_0, so renaming a member breaks
	/// the lookup; the matching order fills the array slots.
	/// </summary>
	private enum DisplayCtrlObjectLeft
	{
		flower,
		leaf3,
	}

	private enum DisplayCtrlObjectRight
	{
		leaf4,
		treeR,
	}

    /// <summary>
    /// Each name is appended to StageLensFlareDir, so Stg05_1 loads "Effect/LensFlare/Stg05_1".
    /// </summary>
    private enum LensFlareType
    {
        Stg05_1,
        Stg05_2,
    }

    /// <summary>
    /// Names must equal the material names without the " (Instance)" suffix; the integer value
    /// indexes the loop-time, direction and timer tables.
    /// </summary>
    protected enum UVAnimeMaterials
    {
        sky_anime,
        wave1_1,
        wave1_2,
        wave1_3,
    }

	/// <summary>
	/// Seconds for one 0..1 cycle per material, U then V, in UVAnimeMaterials order; being public,
	/// serialized values on the component can replace these. A 0 makes the per-frame increment
	/// infinite for any positive frame time, so CheckTimer resets that axis to 0 every frame.
	/// </summary>
	public float[]	m_animeLoopTimesU = new float[]{ 300f, 12f, 14f, 0f };
	public float[]	m_animeLoopTimesV = new float[]{ 0f, 30f, 36f, 20f };
	/// <summary>
	/// Direction factors multiplied into the 0..1 timer: -1 scrolls negative, 1 positive, and 0
	/// holds that axis at offset 0.
	/// </summary>
	private float[,]	m_UVs =		// [,0] = U, [,1] = V
	{
		{ -1f, 0f },
		{ 1f, -1f },
		{ -1f, -1f },
		{ 0f, -1f },
	};
	/// <summary>
	/// Current 0..1 progress per material and axis, indexed the same way as m_UVs.
	/// </summary>
	private float[,] m_Timers = new float[Enum.GetValues(typeof(UVAnimeMaterials)).Length, 2];

    private GameObject[] m_LensFlares = new GameObject[Enum.GetValues(typeof(LensFlareType)).Length];

	public GameObject[]	m_DisplayCtrlObjectLeft = new GameObject[Enum.GetValues(typeof(DisplayCtrlObjectLeft)).Length];

	public GameObject[]	m_DisplayCtrlObjectRight = new GameObject[Enum.GetValues(typeof(DisplayCtrlObjectRight)).Length];

	public override void SetStage(GameObject _stg, int _stageNum)
	{
		SetStage(_stg);

        for (LensFlareType n = LensFlareType.Stg05_1; n <= LensFlareType.Stg05_2; ++n)
        {
			string strPath = StageLensFlareDir + n.ToString();
            m_LensFlares[(int)n] = Instantiate(Resources.Load(strPath)) as GameObject;
        }

		for (int child_no = 0; child_no < _stg.transform.GetChildCount(); ++child_no)
		{
			Transform childHavyWeightObj = _stg.transform.GetChild(child_no);
			// Only the first child named BG5_0 is searched; the break below ends the outer loop.
			if (childHavyWeightObj.name == strDisplayCtrlObjectRootName)
			{
				int ObjListIndex;

				ObjListIndex = 0;
				foreach (DisplayCtrlObjectLeft child_base in Enum.GetValues(typeof(DisplayCtrlObjectLeft)))
				{
					string strChildName = child_base.ToString();
					for (int i = 0; i < childHavyWeightObj.GetChildCount(); ++i)
					{
						Transform ChildObj = childHavyWeightObj.GetChild(i);
						if (ChildObj.name == strChildName)
						{
							// The slot index advances only on a match, so a missing name leaves
							// the last slots null, while DisplayOff and DisplayOn expect every
							// slot to be filled.
							m_DisplayCtrlObjectLeft[ObjListIndex++] = ChildObj.gameObject;
							break;
						}
					}
				}

				ObjListIndex = 0;
				foreach (DisplayCtrlObjectRight child_base in Enum.GetValues(typeof(DisplayCtrlObjectRight)))
				{
					string strChildName = child_base.ToString();
					for (int i = 0; i < childHavyWeightObj.GetChildCount(); ++i)
					{
						Transform ChildObj = childHavyWeightObj.GetChild(i);
						if (ChildObj.name == strChildName)
						{
							m_DisplayCtrlObjectRight[ObjListIndex++] = ChildObj.gameObject;
							break;
						}
					}
				}

				break;
			}
		}

		// Grey RGB for the tint; this alpha is replaced each frame by AnimeTintColor.
		m_AnimeTintColorRGB.r = 0.5f;
		m_AnimeTintColorRGB.g = 0.5f;
		m_AnimeTintColorRGB.b = 0.5f;
		m_AnimeTintColorRGB.a = 0.5f;
	}

	protected override void CallRemoveStage()
	{
		for (int i = 0; i < m_DisplayCtrlObjectRight.Length; i++)
		{
			m_DisplayCtrlObjectRight[i] = null;
		}
		for (int i = 0; i < m_DisplayCtrlObjectLeft.Length; i++)
		{
			m_DisplayCtrlObjectLeft[i] = null;
		}

        // The flare instances were created here, so they are destroyed; the display objects belong
        // to the stage and are only forgotten.
        for (int i = 0; i < m_LensFlares.Length; ++i)
        {
            if (m_LensFlares[i] != null)
            {
                Destroy(m_LensFlares[i]);
                m_LensFlares[i] = null;
            }
        }
	}

	private void Update()
	{
		switch (m_EfeStgSeq)
		{
		case EfeStgSeq.Init:
		{
			// Runs once after SetStage, gathering the stage's material instances before any
			// scrolling reads m_MaterialList.
			MakeMaterialList();
			m_EfeStgSeq = EfeStgSeq.Update;
			break;
		}

		case EfeStgSeq.Update:
		{
			foreach (UVAnimeMaterials result in Enum.GetValues(typeof(UVAnimeMaterials)))
			{
				int	idx = (int)result;
	
				// Adding deltaTime divided by the loop seconds moves the timer from 0 to 1 over
				// one loop; wave1_1's 12 s U loop reaches 0.5 after 6 s.
				m_Timers[idx, 0] += Time.deltaTime / m_animeLoopTimesU[idx];
				CheckTimer(0, idx);
	
				m_Timers[idx, 1] += Time.deltaTime / m_animeLoopTimesV[idx];
				CheckTimer(1, idx);
	
				// For wave1_1 after 6 s, the U timer is 0.5 and the V timer is 0.2 (6/30), giving
				// offset (0.5 × 1, 0.2 × -1) = (0.5, -0.2).
				AnimeUVScrollStg05(result.ToString(), m_UVs[idx, 0], m_UVs[idx, 1], m_Timers[idx, 0], m_Timers[idx, 1]);

				if (result == UVAnimeMaterials.wave1_1)
				{
					// The alpha swings from 0.45 to 0.7 and back every 4 seconds of game time.
					AnimeTintColor(result.ToString(), 2f, 0.45f, 0.7f, Time.time);
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// A timer that reaches 1 restarts at 0 and drops the overshoot, so the offset snaps back to 0
	/// at the end of each loop.
	/// </summary>
	private void CheckTimer(int _uv, int _idx)
	{
		float timer = m_Timers[_idx, _uv];
		if (timer >= 1f)
		{
			timer = 1f;
			m_Timers[_idx, _uv] = 0f;
		}
	}

	/// <summary>
	/// Lerp from 0 to 1 clamps each timer into 0..1; every material whose name hash matches gets
	/// offset (timerU × _u, timerV × _v).
	/// </summary>
	protected void AnimeUVScrollStg05(string _name, float _u, float _v, float _tu, float _tv)
	{
		float u = Mathf.Lerp(0f, 1f, _tu);
		float v = Mathf.Lerp(0f, 1f, _tv);
		string strMat = _name + " (Instance)";
		int hash = strMat.GetHashCode();
		for (int i = 0; i < m_MaterialList.Count; i++)
		{
			Material mat = (Material)m_MaterialList[i];
			if (mat.name.GetHashCode() == hash)
			{
				Vector2 vec = mat.mainTextureOffset;
				vec.x = u * _u;
				vec.y = v * _v;
				mat.mainTextureOffset = vec;
			}
		}
	}

	/// <summary>
	/// false hides the left group and true the right; only renderers change, and the objects stay
	/// active.
	/// </summary>
	public override void DisplayOff(bool _right)
	{
		GameObject[] objAry = m_DisplayCtrlObjectLeft;
		if (_right)	objAry = m_DisplayCtrlObjectRight;

		for (int i = 0; i < objAry.Length; i++)
		{
			objAry[i].renderer.enabled = false;
		}
	}

	public override void DisplayOn()
	{
		_DisplayOn(m_DisplayCtrlObjectLeft);
		_DisplayOn(m_DisplayCtrlObjectRight);
	}

	private void _DisplayOn(GameObject[] _objAry)
	{
		for (int i = 0; i < _objAry.Length; i++)
		{
			_objAry[i].renderer.enabled = true;
		}
	}

}
