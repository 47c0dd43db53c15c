/*
 * Debug camera for inspecting models. It initializes once UICamera fitting is done and scales the
 * field of view by the UI camera's size ratio. While m_isLookAt is set it faces m_LookAt, and it
 * restores its earlier pose when look-at is switched off.
 */
using UnityEngine;

public class DbgModelCheckCamera : PerspectiveCamera
{
    public bool m_isLookAt;
    public bool m_isLookAtTrg;
    public Transform m_LookAt;
    public Vector3    m_Position;
    public Quaternion m_Rotate;
    protected override void SelfAwake( ){}
    
    protected override void SelfUpdate()
    {
        if( UICamera.s_Fiting && !m_bInit )
        {
            m_bInit = true;
            Initalize();
            UICamera uiCam = bgCamera.GetComponent<UICamera>();
            if( uiCam != null ) {
                // Example: a base FOV of 60 with a ratio of 1.5 gives 40.
                GetComponent<Camera>().fieldOfView = mBaseFOV / uiCam.GetCameraSizeRatio();
            }
        }
        if( m_isLookAt )
        {
            // m_isLookAtTrg marks that the pose is saved, so it is captured only on the first
            // look-at frame and restored once.
            if( m_isLookAtTrg == false )
            {
                m_Position = transform.position;
                m_Rotate   = transform.rotation;
                m_isLookAtTrg = true;
            }
            transform.LookAt( m_LookAt );
        }
        else
        {
            if( m_isLookAtTrg )
            {
                transform.position = m_Position;
                transform.rotation = m_Rotate;
                m_isLookAtTrg = false;
            }
        }
    }
}
