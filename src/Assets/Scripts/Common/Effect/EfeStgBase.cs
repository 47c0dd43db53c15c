/*
 * Base for stage background effect components. It holds the stage root, a sequence state and a
 * list of the material instances under the stage, and it offers name-based helpers that scroll
 * texture offsets and set or pulse the _TintColor of those materials. SetStage stores the root and
 * moves the sequence to Init. A subclass then calls MakeMaterialList before using the helpers,
 * which loop over m_MaterialList with no null check. RemoveStage clears the list, runs the
 * CallRemoveStage hook and marks the sequence Remove.
 */
using UnityEngine;
using System.Collections;
using System;

public class EfeStgBase : MonoBehaviour
{
	#region Constant

	protected const string	StageLensFlareDir	= "Effect/LensFlare/";

	#endregion

	protected enum	EfeStgSeq
	{
		None,
		Init,
		Update,
		Remove,
	}

	protected EfeStgSeq				m_EfeStgSeq;

	protected GameObject			m_StageObj;
	/// <summary>
	/// Holds the Material instances gathered by _CreateList, sorted by MaterialNameComparer; it is
	/// null until MakeMaterialList runs and again after RemoveStage.
	/// </summary>
	protected ArrayList				m_MaterialList;		//マテリアルリストmaterial順で格納

	protected Color					m_AnimeTintColorRGB;

	/// <summary>
	/// The stage number is ignored here; an override must still reach SetStage(GameObject), since
	/// that is what moves the sequence to Init.
	/// </summary>
	public virtual void SetStage(GameObject _stg, int _stageNum)
	{
		SetStage(_stg);
	}

	protected void SetStage(GameObject _stg)
	{
		m_StageObj		= _stg;

		m_EfeStgSeq		= EfeStgSeq.Init;
	}

	public virtual void RemoveStage()
	{
		// The list is cleared before the hook runs, so CallRemoveStage already sees m_MaterialList
		// as null.
		_ClearMaterialList();

		CallRemoveStage();

		m_StageObj	= null;

		m_EfeStgSeq	= EfeStgSeq.Remove;
	}

	protected virtual void CallRemoveStage()
	{
	}

	private void _ClearMaterialList()
	{
		if (m_MaterialList != null)
		{
			m_MaterialList.Clear();
			m_MaterialList = null;
		}
	}


	// ▼見える・見えないの操作 **********************

	public virtual void DisplayOff(bool _right)
	{
	}

	public virtual void DisplayOn()
	{
	}

	// ▲見える・見えないの操作 **********************

	// ▼音楽プレビュー関連 **********************

	public virtual void StartPVSignal()
	{
	}

	public virtual void EnablePVEditMode()
	{
	}

	// ▲音楽プレビュー関連 **********************

    /// <summary>
    /// 親から再帰的にAnimationを探してArrayListで返す静的メソッド
    /// </summary>
    public static ArrayList GetAnimations(Transform _transform)
    {
        ArrayList arrayList = new ArrayList();

        //	自分のアニメーションの取得
        Animation animation = _transform.gameObject.animation;
        // Animation components with no clips are skipped.
        if (animation != null && animation.GetClipCount() > 0)
            arrayList.Add(animation);

        //	子供それぞれのアニメーションを再帰で取得
        foreach(Transform transform in _transform)
        {
            ArrayList temp = GetAnimations(transform);
            // A child subtree without animations returns null, so the check keeps AddRange from
            // receiving null.
            if (temp != null)
                arrayList.AddRange(temp);
        }

        //	なにも入っていなかったら null で返す！！！
        if (arrayList.Count == 0)
            arrayList = null;

        //	全体の配列を返す
        return arrayList;
    }

	/// <summary>
	/// PingPong moves fValue from 0 up to _length and back, so alpha swings linearly between _from
	/// and _to over 2 × _length of _t. With EfeStg05's (2, 0.45, 0.7), _t = 1 gives a ratio of 0.5
	/// and alpha 0.575, and _t = 3 gives the same value on the way back.
	/// </summary>
	protected void AnimeTintColor(Material _mat, float _length, float _from, float _to, float _t)
	{
		string strRGBA = "_TintColor";

		float fValue = Mathf.PingPong(_t, _length);
		float fMod = Mathf.Lerp(_from, _to, fValue / _length);

		Color tintColor = m_AnimeTintColorRGB;
		tintColor.a = fMod;

		_mat.SetColor(strRGBA, tintColor);
	}

	/// <summary>
	/// renderer.materials names its instances with a " (Instance)" suffix, so the suffix is added
	/// and name hashes are compared; every matching material is tinted.
	/// </summary>
	protected void AnimeTintColor(string _name, float _length, float _from, float _to, float _t)
	{
		string strMat = _name + " (Instance)";
		int hash = strMat.GetHashCode();
		for (int i = 0; i < m_MaterialList.Count; i++)
		{
			Material mat = (Material)m_MaterialList[i];
			if (mat.name.GetHashCode() == hash)
			{
				AnimeTintColor(mat, _length, _from, _to, _t);
			}
		}
	}

	/// <summary>
	/// Sets the full colour including alpha, whereas AnimeTintColor replaces only alpha.
	/// </summary>
	protected void SetTintColor(string _name, Color _col)
	{
		string strMat = _name + " (Instance)";
		int hash = strMat.GetHashCode();
		for (int i = 0; i < m_MaterialList.Count; i++)
		{
			Material mat = (Material)m_MaterialList[i];
			if (mat.name.GetHashCode() == hash)
			{
				mat.SetColor("_TintColor", _col);
			}
		}
	}

	/// <summary>
	/// One interpolated value drives both axes, scaled by _u and _v; min 0, max 1, t 0.25, u -1 and
	/// v 0 give offset (-0.25, 0).
	/// </summary>
	protected void AnimeUVScroll(string _name, float _u, float _v, float _min, float _max, float _t)
	{
		float fValue = Mathf.Lerp(_min, _max, _t);
		string strMat = _name + " (Instance)";
		int hash = strMat.GetHashCode();
		for (int i = 0; i < m_MaterialList.Count; i++)
		{
			Material mat = (Material)m_MaterialList[i];
			if (mat.name.GetHashCode() == hash)
			{
				Vector2 vec = mat.mainTextureOffset;
				vec.x = fValue * _u;
				vec.y = fValue * _v;
				mat.mainTextureOffset = vec;
			}
		}
	}

	protected void MakeMaterialList()
	{
		_ClearMaterialList();

		m_MaterialList = new ArrayList();

		// Needs m_StageObj from SetStage; the list is rebuilt from empty, so repeated calls do not
		// duplicate entries.
		_CreateList(m_StageObj.transform);
	}

	/// <summary>
	/// Depth-first walk from the stage root that adds each renderer's per-instance materials.
	/// </summary>
	private void _CreateList(Transform _tfm)
	{
		if (_tfm.gameObject.renderer != null && _tfm.gameObject.renderer != null)
		{
			IComparer comparer = new MaterialNameComparer();

			for (int i = 0; i < _tfm.gameObject.renderer.materials.Length; i++)
			{
				Material mat = _tfm.gameObject.renderer.materials[i];
				m_MaterialList.Add(mat);

				// The list is re-sorted after each add, so the final order follows name hashes
				// rather than the hierarchy.
				m_MaterialList.Sort(comparer);
			}
		}
		for (int i = 0; i < _tfm.GetChildCount(); i++)
		{
			_CreateList(_tfm.GetChild(i));			
		}
	}
}

//マテリアル名を比較するクラス
public class MaterialNameComparer : IComparer
{
	/// <summary>
	/// Orders by name hash code, not alphabetically; equal names compare equal.
	/// </summary>
	public int Compare(object _x, object _y)
	{
		Material cX = (Material)_x;
		Material cY = (Material)_y;

		int hashX = cX.name.GetHashCode(); 
		int hashY = cY.name.GetHashCode();

		if (hashX == hashY) return 0;
		if (hashX > hashY) return 1;

		return -1;
	}
}
