/*
 * Feeds one pointer into a SelectSpriteList each frame, and only while the list has a camera and
 * its scene allows touch. On iOS and Android it reads touches; elsewhere it reads mouse button 0.
 * The position is either the raw screen point (TouchFullScreen) or the hit point on this object's
 * BoxCollider. A press is accepted only inside that area and while the scene allows new touch
 * sprites. After that, the same finger's moves, stationary frames and ends are forwarded until
 * release.
 */
using UnityEngine;

public class ScrollTouch : MonoBehaviour
{
	public	SelectSpriteList			parentSelectList;
		
	Vector2 mTouchPos;
	
	/// <summary>
	/// The finger being followed, or -1 when no press is active. The mouse path uses 0.
	/// </summary>
	int touchFingerId = -1;

	private Vector2 mLastMousePosition;	// Multi-Touchの時は無効

	/// <summary>
	/// Mouse moves of 1 unit or less per frame are reported as stationary.
	/// </summary>
	float mouseDeadZone = 1.0f;		// Multi-Touchの時は無効

	Vector3 mMousePositionDiff;		// Multi-Touchの時は無効

	 public void Initialize() {
	} 
	
    // Update is called once per frame
    void Update()
    {
		if ( parentSelectList.targetCamera != null && parentSelectList.parentScene.IsActiveTouch == true ){

	        switch (Application.platform) {
	        case RuntimePlatform.IPhonePlayer:
	        case RuntimePlatform.Android:
	            TouchCheckTouch();
	            break;
	        default:
	            TouchCheckMouse();// Touchは、エディターでのテストができないので
				break; //編集しやすいようにマウス処理にしている。
	        }
		}

    }
    
 	// マルチタッチ無効
 	void TouchCheckTouch()
	{
        int _touchCount = Input.touchCount;
     	for(int i = 0 ; i < _touchCount ; i ++ )
		{
			Touch t = Input.touches[i];

			// While a press is active, every other finger is skipped.
			if ( touchFingerId != -1 && touchFingerId != t.fingerId ){
				continue;
			}

            // Starts from the last known position, so a touch that misses the collider reuses it.
            Vector2 touchPos = mTouchPos;
            bool touchedArea;
            RaycastHit hit;
            if (parentSelectList.TouchFullScreen == true ){
                touchedArea = true;
                touchPos = t.position;
            } else {
				Ray touchRay = parentSelectList.targetCamera.ScreenPointToRay(t.position);
				BoxCollider col = gameObject.GetComponent<BoxCollider>();
				// Casts against this object's collider only, out to the camera's far clip plane.
				touchedArea = col.Raycast(touchRay, out hit, parentSelectList.targetCamera.farClipPlane);
                if (touchedArea) {
                    // Assigning the 3D hit point to a Vector2 keeps only x and y.
                    touchPos = hit.point;
                }
            }
            mTouchPos = touchPos;

			TouchPhase tphase = t.phase;

            if (tphase == TouchPhase.Began) {
                if (!touchedArea) {
                    continue;
                }
                if (parentSelectList.parentScene.IsTouchAddSprite) {
					parentSelectList.TouchBegan(touchPos);
					touchFingerId = t.fingerId;
                }
                // Returns after a Began, so later touches in this frame are not examined.
                return;
            }
            
            // If no press is being tracked, the whole loop stops here.
            if (touchFingerId == -1) { return; }
			switch(tphase){
			case TouchPhase.Moved:
				parentSelectList.TouchMoved (touchPos);
				break;
			case TouchPhase.Stationary:
				parentSelectList.TouchStationary (touchPos);
				break;
			case TouchPhase.Ended:
				// The id is cleared before forwarding, so the next press can start even if the
				// handler changes state.
				touchFingerId = -1;
				parentSelectList.TouchEnded (touchPos);
				break;
			case TouchPhase.Canceled:			
				touchFingerId = -1;
				parentSelectList.TouchCanceled (touchPos);
				break;
			}


		}
    }
    
	void TouchCheckMouse()
 	{
	    Vector2 touchPos = mTouchPos;
        bool touchedArea;
        RaycastHit hit;

		if (parentSelectList.TouchFullScreen == false ){
			Ray touchRay = parentSelectList.targetCamera.ScreenPointToRay(Input.mousePosition);
			BoxCollider col = gameObject.GetComponent<BoxCollider>();
			touchedArea = col.Raycast(touchRay, out hit, parentSelectList.targetCamera.farClipPlane);
			if (touchedArea) {
				touchPos = hit.point;
			}
		} else  {
            touchedArea = true;
            touchPos = Input.mousePosition;
        }
       	mTouchPos = touchPos;
		// A press outside the collider is ignored. Until a press inside starts one, the held and
		// release branches below return early.
		if (Input.GetMouseButtonDown(0)) {
            if (touchedArea)
        	{
        		mLastMousePosition = touchPos;
              	if (parentSelectList.parentScene.IsTouchAddSprite) {
					parentSelectList.TouchBegan(touchPos);
					// Fixed id 0 marks the mouse press as active.
					touchFingerId = 0;
              	}
              	return;
            }
		} else if (Input.GetMouseButton(0)) {
			mMousePositionDiff = mLastMousePosition - touchPos;
            if (touchFingerId == -1) { return; }
			// Example: a difference of (0.6, 0.6) has squared length 0.72, which is under 1, so it
			// is reported as Stationary rather than Moved.
			if (mMousePositionDiff.sqrMagnitude > mouseDeadZone * mouseDeadZone) {
				parentSelectList.TouchMoved(touchPos);
			} else {
				parentSelectList.TouchStationary(touchPos);
			}
        	// The reference point is updated every frame, so the dead zone applies to each frame's
        	// step rather than to the whole drag.
        	mLastMousePosition = touchPos;
		} else if (Input.GetMouseButtonUp(0)) {
       		if (touchFingerId == -1) { return; }
       		touchFingerId = -1;
			// The mouse path reports only Ended and never Canceled.
			parentSelectList.TouchEnded(touchPos);
		}
    }
    

	
	/// <summary>
	/// Gets the finger id being tracked.
	/// </summary>
	/// <value>The tracked finger id, or -1 if none.</value>
    public int FingerId { get { return touchFingerId; } }

}
