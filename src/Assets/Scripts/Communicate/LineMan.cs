/*
 * Draws a TrailRenderer line that follows touch input in world space, driven by a state machine
 * that Update advances. A touch stroke goes StartLine, StartWait, Start; ContinueLine and EndLine
 * then set Move targets that the trail object chases each frame until it settles through EndWait
 * and End back to Wait. StartFlick takes a fixed start and end and runs FlickWait, Flick, Move.
 * Each new stroke replaces the trail object with a fresh instance of the loaded prefab. LineEnable
 * hides or shows the line by zeroing or restoring the trail's time and widths.
 */
using UnityEngine;

public class LineMan : MonoBehaviour {

    public enum LineState
    {
        Wait,
        StartWait,
        Start,
        Move,
        EndWait,
        End,

        FlickWait,
        Flick,
    }

    public enum LineType
    {
        Default,     //デフォルト
        Flick,       //フリック：使用停止中
        Swipe,       //スワイプ
        Tap,         //タップ
    };
    /// <summary>
    /// Indexed by (int)LineType, so the order must match the enum; SetColorType writes the chosen
    /// entry to the material's _Color.
    /// </summary>
    public Color[] m_LineColor = new Color[] {
        new Color( 0.7f, 1.0f, 0.65f, 0 ),   //デフォルトの線の色              
        new Color( 1.0f, 1.0f, 0.3f, 1 ),          //フリックの線の色          使用しない
        new Color( 0.4f, 1.0f, 1.0f, 0 ),         //スワイプの線の色
        new Color( 1.0f, 0.75f, 0.3f, 0 ),    //タップの線の色
    };
    //　Time             … 保持の時間
    //　startWidth …… 始点幅
    //　endWidth     …… 終点幅

    
    public GameObject m_Prefav = null;
    /// <summary>
    /// These are only defaults: LoadObject overwrites all three with the prefab's trail settings,
    /// and LineEnable restores those values when the line is shown.
    /// </summary>
    private float m_Time = 1.0f;
    private float m_StartWidth = 20.0f;
    private float m_EndWidth = 20.0f;
    public GameObject m_Object;

    private Vector3 m_PrevPos;
    private Vector3 m_TargetPos;             //目標座標

    /// <summary>
    /// Serves both as the snap distance and as the divisor in Update. Within 10 world units the
    /// object jumps to the target; otherwise each frame covers one tenth of the segment from
    /// m_PrevPos.
    /// </summary>
    private float m_ChaseWait = 10.0f;       //追従待機時間

    private LineState m_State = LineState.Wait;
    private LineType m_Type = LineType.Default;

    Camera targetCamera = null;              //カメラ

    public LineType NowLineType
    {
        get
        {   
            return m_Type;
        }
    }
    void Start()
    {
        LoadObject();

        GameObject obj = GameObject.Find("UICamera");
        // Requires a scene object named UICamera with a Camera component, which every
        // screen-to-world conversion uses.
        targetCamera = obj.GetComponent<Camera>();

        // Must follow LoadObject, because it reads the material from m_Object.
        SetColorType(LineType.Default);
        m_State = LineState.Wait;
  
        m_TargetPos = m_Object.transform.position;
    }
    void OnDestroy()
    {
        DestroyObject();
    }

    public void DestroyObject()
    {
        m_State = LineState.Wait;

        if (m_Object != null)
        {
            // Reading TrailRenderer.material gives the instance its own material copy, so that
            // copy is destroyed along with the object.
            Destroy(m_Object.GetComponent<TrailRenderer>().material);	// SetColorType で複製したマテリアル
            Destroy(m_Object);
            m_Object = null;
        }
        m_Prefav = null;

        targetCamera = null;
    }

    void LoadObject()
    {
        GameObject go = Resources.Load("Line/TrailLine") as GameObject;
        m_Object = Instantiate(go) as GameObject;
        m_Prefav = go;

        go = null;

        m_Time = m_Object.GetComponent<TrailRenderer>().time;
        m_StartWidth = m_Object.GetComponent<TrailRenderer>().startWidth;
        m_EndWidth = m_Object.GetComponent<TrailRenderer>().endWidth;
    }
    void ReLoadObject( Vector3 pos )
    {
        if (m_Object != null)
        {
            Destroy(m_Object.GetComponent<TrailRenderer>().material);	// SetColorType で複製したマテリアル
            Destroy(m_Object);
            m_Object = null;
        }

        // A fresh instance at the start point carries no positions from the previous stroke; the
        // current color type is reapplied to its new material.
        m_Object = Instantiate(m_Prefav, pos, Quaternion.identity) as GameObject;
        SetColorType( m_Type );
    }

    void Update()
    {
        if (m_State == LineState.Wait)
        {
            return;
        }

        switch( m_State )
        {
            case LineState.StartWait ://スタート待機
                m_State = LineState.Start;          //計算が間に合わなくなったのですぐさまスタートに変更
                break;
            case LineState.Start:
                // Stays in Start, re-enabling the line each frame, until ContinueLine calls
                // SetStateMove.
                LineEnable = true;
                break;
            case LineState.Move:     //移動中
            case LineState.EndWait:  //終了待機

                    // Example: m_PrevPos (0,0,0) and target (100,0,0) give a step of 10 per frame.
                    // After nine moving frames the object is at 90; on the next frame the distance
                    // of 10 is within m_ChaseWait, so it snaps to 100 and Move becomes EndWait.
                    // EndWait then ends on the following frame, because the distance is 0.
                    float distance = Vector3.Distance(m_Object.transform.position, m_TargetPos);
                    
                    if (distance <= m_ChaseWait)
                    {
                        m_Object.transform.position = m_TargetPos;
                        if (m_State == LineState.Move)
                        {
                            m_State = LineState.EndWait;
                        }
                        else
                        {
                            m_State = LineState.End;
                        }
                    }
                    else
                    {
                        // The step is measured from m_PrevPos, not from the current position, so
                        // it keeps the same size on every frame of a segment.
                        Vector3 move = m_TargetPos - m_PrevPos;         //たどり着くまでの距離を測る

                        move /= m_ChaseWait;

                        m_Object.transform.position += move;            //X時間後たどり着くようにスピードを割り振る
                    }
                break;
            case LineState.End:
                m_State = LineState.Wait;
                break;
            case LineState.FlickWait:
                m_State = LineState.Flick;
                break;
            // The trail is enabled one frame after FlickWait, then hands over to Move toward the
            // flick end point.
            case LineState.Flick:
                LineEnable = true;
                m_State = LineState.Move;
                break;
        }
    }
	/// <summary>
	/// Gets a value indicating whether this instance is moveing.
	/// </summary>
	/// <value><c>true</c> if this instance is moveing; otherwise, <c>false</c>.</value>
    public bool IsMoveing
    {
        get
        {
            bool Ret = false;
            // StartWait and EndWait count as not moving, so ContinueLine handles those states
            // differently.
            if (m_State == LineState.Start || m_State == LineState.Move)
            {
                Ret = true;
            }
            return Ret;
        }
    }

    //アウトライン設定
	/// <summary>
	/// Sets the type of the color.
	/// </summary>
	/// <param name="type">Type.</param>
    public void SetColorType(LineType type)
    {
        m_Object.GetComponent<TrailRenderer>().material.SetColor("_Color",m_LineColor[(int)type]);
        m_Type = type;
    }

    //スタート地点
	/// <summary>
	/// Starts the line.
	/// </summary>
	/// <param name="pos">Position.</param>
    public void StartLine( Vector3 pos )
    {
        // Screen coordinates are mapped through the UI camera, and z is flattened to 0 so that
        // distances are measured in the 2D plane.
        pos = targetCamera.ScreenToWorldPoint(pos);
        pos.z = 0;
        SetStateStartWait( pos );
    }

    //引き続き地点
	/// <summary>
	/// Continues the line.
	/// </summary>
	/// <param name="pos">Position.</param>
    public void ContinueLine( Vector3 pos )
    {
        pos = targetCamera.ScreenToWorldPoint(pos);
        pos.z = 0;
        if (IsMoveing)      //移動中
        {
            SetStateMove( pos );
        }
        else if (m_State == LineState.Wait)      //スタートから移動状態に入る以前に再度移動状態に入ってしまうため対策
        {
            // In Wait, a move begins a new stroke; in StartWait, EndWait, End or the flick states,
            // the position is dropped.
            SetStateStartWait(pos);
        }
    }

    //終了地点
	/// <summary>
	/// Ends the line.
	/// </summary>
	/// <param name="pos">Position.</param>
    public void EndLine(Vector3 pos)
    {
        pos = targetCamera.ScreenToWorldPoint(pos);
        pos.z = 0;
        if (m_State == LineState.Move)      //移動中のみ
        {
            SetStateMove( pos );
        }
    }

    //フリック用のライン起動 //先頭   //最後尾
	/// <summary>
	/// Starts the flick.
	/// </summary>
	/// <param name="_pos">_position.</param>
	/// <param name="_end_pos">End position.</param>
    public void StartFlick(Vector3 _pos , Vector3 _end_pos)
    {
        _pos = targetCamera.ScreenToWorldPoint(_pos);
        _end_pos = targetCamera.ScreenToWorldPoint(_end_pos);

        _pos.z = _end_pos.z = 0;
        
        m_State = LineState.Wait;

        
        ReLoadObject(_pos);
        // Kept hidden until the Flick state, so placing the object at _pos draws no segment.
        LineEnable = false;

        m_Object.transform.position = _pos;
        m_Object.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

        m_PrevPos = _pos;
        m_TargetPos = _end_pos;

        m_State = LineState.FlickWait;
    }

	/// <summary>
	/// Sets the state start wait.
	/// </summary>
	/// <param name="pos">Position.</param>
    void SetStateStartWait(Vector3 pos)
    {
        LineEnable = false;

        ReLoadObject( pos );

        m_PrevPos = pos;
        m_Object.transform.position = pos;
        m_Object.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

        // Update turns StartWait into Start on the next frame, and Start shows the line.
        m_State = LineState.StartWait;
    }

	/// <summary>
	/// Sets the state move.
	/// </summary>
	/// <param name="pos">Position.</param>
    void SetStateMove( Vector3 pos )
    {
        // The segment starts from wherever the object is now, so a new target set mid-chase
        // continues from the current point.
        m_PrevPos = m_Object.transform.position;
        if( LineEnable == false )
        {
            LineEnable = true;
        }
        m_TargetPos = pos;

        m_State = LineState.Move;
    }

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="LineMan"/> line enable.
	/// </summary>
	/// <value><c>true</c> if line enable; otherwise, <c>false</c>.</value>
    bool LineEnable
    {
        get
        {
            return m_Object.GetComponent<TrailRenderer>().enabled;
        }
        set
        {
            m_Object.GetComponent<TrailRenderer>().enabled = value;

            // A disabled line gets zero time and widths; enabling restores the values cached by
            // LoadObject.
            float fValue_time = 0.0f;
            float fValue_StartWidth = 0.0f;
            float fValue_EndWidth = 0.0f;
            if (value == true)          //アクティブ扱い
            {
                fValue_time = m_Time;
                fValue_StartWidth = m_StartWidth;
                fValue_EndWidth = m_EndWidth;
            }

            m_Object.GetComponent<TrailRenderer>().time = fValue_time;
            m_Object.GetComponent<TrailRenderer>().startWidth = fValue_StartWidth;
            m_Object.GetComponent<TrailRenderer>().endWidth = fValue_EndWidth;

            // Toggles the whole GameObject's active flag together with the renderer.
            m_Object.gameObject.active = value;
        }
    }
}
