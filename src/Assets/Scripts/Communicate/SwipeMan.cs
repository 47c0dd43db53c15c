using UnityEngine;

public class SwipeMan : MonoBehaviour {

    private Vector3 m_PrePos;
    private bool m_isDragMoving = false;
    
    private float m_TotalDistance = 0;     //総移動距離(左右前後上下)
    private float fDistanceTap = 320.0f;       //範囲外初期値(指定範囲内はタップ扱い)

    private bool m_bOk = true;

    /// <summary>
    /// ドラッグを開始
    /// </summary>
	/// <returns><c>true</c>, if drag was oned, <c>false</c> otherwise.</returns>
	/// <param name="now_pos">Now position.</param>
    public bool OnDrag(Vector3 now_pos)
    {
        bool Ret = false;
      
        m_PrePos = now_pos;
        m_TotalDistance = 0;
        m_isDragMoving = true;
        m_bOk = true;

        return Ret;
    }
    /// <summary>
    /// ドラッグ継続中
    /// </summary>
	/// <returns><c>true</c>, if drag was continued, <c>false</c> otherwise.</returns>
	/// <param name="now_pos">Now position.</param>
    public bool ContinueDrag(Vector3 now_pos)
    {
        bool Ret = false;

        // Once a swipe has been reported, later moves in the same drag report nothing until OnDrag
        // re-arms this flag.
        if (!m_bOk)
        {
            return false;
        }
        // Without a prior OnDrag, the first move only records the start point, so no swipe can
        // fire on it.
        if (!m_isDragMoving)
        {
            m_PrePos = now_pos;
            m_TotalDistance = 0;
            m_isDragMoving = true;
        }
        else
        {
            Ret = CheckSwipe(now_pos);
            if (Ret) 
            {
                m_bOk = false;
            }
        }
        return Ret;
    }
    /// <summary>
    /// ドラッグ終了
    /// </summary>
	/// <returns><c>true</c>, if drag was offed, <c>false</c> otherwise.</returns>
	/// <param name="now_pos">Now position.</param>
    public bool OffDrag(Vector3 now_pos)
    {
        bool Ret = false;
        if (m_bOk)
        {
            // A release after a swipe was already reported returns false, so one drag yields at
            // most one swipe.
            Ret = CheckSwipe(now_pos);
        }
        return Ret;
    }
    
	/// <summary>
	/// Gets the scene.
	/// </summary>
	/// <value>The scene.</value>
    CommunicateScene Scene
    {
        get
        {
            // Looked up on every access, so a CommunicateScene must sit on the same object.
            return this.gameObject.GetComponent<CommunicateScene>();
        }
    }

	/// <summary>
	/// Checks the swipe.
	/// </summary>
	/// <returns><c>true</c>, if swipe was checked, <c>false</c> otherwise.</returns>
	/// <param name="now_pos">Now position.</param>
    bool CheckSwipe(Vector3 now_pos)
    {
                 
        bool Ret = false;

        UpdateDistance(now_pos);

        float fTotalDis = m_TotalDistance;
        float fInputTime = GetSwipeTime();

        //とりあえず距離と時間満たしてればOK
        if (fTotalDis >= (Scene.DistanceTap + fDistanceTap) && Scene.fInputTimerFlick < fInputTime)
        {
            Ret = true;
        }
        return Ret;
    }

	/// <summary>
	/// Updates the length of the touch.
	/// </summary>
	/// <param name="now_pos">Now position.</param>
    void UpdateDistance(Vector3 now_pos)
    {
        // This sums path length, not net displacement, so moving back and forth still counts.
        if (now_pos != m_PrePos)        //変わってたら距離追加
        {
            float Far = GetDistance(m_PrePos, now_pos);
            m_TotalDistance += Far;
            m_PrePos = now_pos;
        }
    }

	/// <summary>
	/// Gets the distance.
	/// </summary>
	/// <returns>The distance.</returns>
	/// <param name="vOld">V old.</param>
	/// <param name="vNew">V new.</param>
    float GetDistance(Vector3 vOld, Vector3 vNew)
    {
        //vOldの座標をｚを除去して計算
        vOld.z = 0;
        // Vector3 is a value type, so zeroing z leaves the caller's positions untouched and only x
        // and y count.
        vNew.z = 0;

        return Vector3.Distance(vOld, vNew);
    }

	/// <summary>
	/// Gets the swipe time.
	/// </summary>
	/// <returns>The swipe time.</returns>
    float GetSwipeTime()
    {
        return Scene.EndInputTimer - Scene.FirstInputTimer;
    }
}
