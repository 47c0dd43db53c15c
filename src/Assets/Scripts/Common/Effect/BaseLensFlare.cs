/*
 * Provides the shared behaviour for lens flare effects. Start calls SetStart only when isAutoStart
 * is set; otherwise outside code must call it. SetStart runs the virtual Initialize once. After
 * that, Update forwards each frame to SelfUpdate, but only while IsView is true. Setting IsView to
 * false calls HideFlareList so a subclass can hide its parts. The helpers all read m_Camera and
 * m_Light, so both must be assigned before any of them runs.
 */
using UnityEngine;

public class BaseLensFlare : MonoBehaviour
{
    public enum LensFlareType       //タイプ選択
    {
        ZoomLens,
        Streaks,
    };

    protected LensFlareType m_LensFlareType = LensFlareType.ZoomLens;       //タイプ
    public Transform m_Light = null;        //ライト担当
    public Camera m_Camera = null;      //カメラ担当
    public bool isAutoStart;     //自動起動
    private bool isInitialized = false;
    /// <summary>
    /// Starts false, so SelfUpdate does not run even after initialization until someone sets IsView
    /// to true.
    /// </summary>
    private bool isView;     //表示状態

    public LensFlareType lensFlareType {
        get { return m_LensFlareType; }       //タイプ取得
    }

    //自動起動
    public bool IsAutoStart {
        get { return isAutoStart; }
    }
    //初期化したかどうか
    public bool IsInitialized {
        get { return isInitialized; }
    }
    //表示切り替えの値
    public bool IsView {
        set
        {
            isView = value;
            // Only hiding fires a callback; setting true just lets Update resume calling
            // SelfUpdate.
            if (!isView)
            {
                HideFlareList();
            }
        }
        get { return isView; }
    }

    //自動起動なら開始時に始める。そうでなければ外部から呼び出す
	void Start ()
    {
        if (IsAutoStart)
        {
            SetStart();
        }
	}
	
    //初期化が完了していて表示ならアップデート呼び出し
	void Update ()
    {
        if (!IsInitialized)
        {
            return;
        }
        if (!isView)
        {
            return;
        }
        SelfUpdate();
	}

    //デストロイ　たまに落ちるので、基盤系
    void OnDestroy()
    {
        _OnDestroy();
    }

    //初期化してないなら初期化を行い、初期化したことをtrue
    public void SetStart()
    {
        // Repeated calls are no-ops, so Initialize never runs twice.
        if (IsInitialized)
        {
            return;
        }
        Initialize();
        // Set after Initialize returns, so Update skips SelfUpdate until initialization has
        // finished.
        isInitialized = true;
    }
    //初期化用
    public virtual void Initialize()
    {
    }
    //更新を呼び出す用
    public virtual void SelfUpdate()
    {
    }

    //基盤となるデストロイ用
    public virtual void _OnDestroy()
    {
    }

    //カメラとライトの距離を測る
    public float GetCameraLightDistance()
    {
        return Vector3.Distance(m_Camera.transform.position, m_Light.transform.position);
    }

    //画面中央のカメラとカメラ付近の距離を測る　カメラからその位置なのでほぼ0f
    public float GetCameraCenterNearDistance ()
    {
        // Viewport z is the distance from the camera, so this is the distance to the near-plane
        // point at screen centre; for example, nearClipPlane 0.3 gives about 0.3.
        return Vector3.Distance(m_Camera.transform.position, m_Camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, m_Camera.nearClipPlane)));
    }

    //カメラ内部にいるかどうかを調べて返す
    public bool IsInCameraLight ()
    {
        bool isInside = false;
        Vector3 viewportPos = m_Camera.WorldToViewportPoint(m_Light.transform.position);
        // Only x and y are tested and both edges are inclusive, so a viewport position of (1.0,
        // 0.5) counts as inside.
        if (0.0f <= viewportPos.x && viewportPos.x <= 1.0f && 0.0f <= viewportPos.y && viewportPos.y <= 1.0f)
            isInside = true;
        return isInside;
    }

    //今一つ精度が悪いが一応ビルボード補正をしておく
    public Quaternion BillboardRotation(ref GameObject _obj, float rot)
    {
        Quaternion rotation = new Quaternion(0, 0, 0, 1);
        Vector3 normal = new Vector3(0, 1, 0);
        Vector3 direction = m_Camera.transform.position - _obj.transform.position;
        direction = direction.normalized;

        Vector3 cross = Vector3.Cross(normal, direction);
        // theta is the angle, in radians, between world up and the direction to the camera; a
        // camera straight above the object gives theta 0.
        float theta = Mathf.Acos(Vector3.Dot(direction, normal));

        cross = cross.normalized;
        // The result tips the object 90 degrees about X, turns it by theta about Y, then adds the
        // extra rot degrees about Y.
        rotation = Quaternion.AngleAxis(90.0f, Vector3.right) *
                    Quaternion.AngleAxis(theta * Mathf.Rad2Deg, normal) *
                    Quaternion.AngleAxis(rot, normal);
        return rotation;
    }

    //派生用だが、ビルボードがないのでこれ用
    public virtual void HideFlareList()
    {
    }

    public void SetBillboard (ref GameObject _obj, float rot = 0)
    {
        Vector3 normal = new Vector3(0, 1, 0);

        // Copies the camera's rotation, applies a fixed Euler(90, 180, 0) turn, then spins by rot
        // degrees about local Y.
        _obj.transform.rotation =
            m_Camera.transform.rotation * Quaternion.Euler(90, 180, 0) *
            Quaternion.AngleAxis(rot, normal);
    }
}
