/*
 * On each frame with exactly one touch, forwards its begin, move and end or cancel to
 * TouchSelector; stationary frames and frames with any other finger count send nothing.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
	void Update ()
	{
        if (Input.touchCount == 1) // 1 finger
        {
            HandleOneFinger();
        }
    }
    
    void HandleOneFinger() {
        Touch touch = Input.touches[0];
        
        Vector2 point = touch.position;

        // Touch press
        if (touch.phase == TouchPhase.Began)
        {
			TouchSelector.OnTouchStart(point);
        }   
            
        // Touch drag
        else if (touch.phase == TouchPhase.Moved)
        {
			TouchSelector.OnTouchMove(point);
        }
            
        // Touch release
        else if (touch.phase == TouchPhase.Ended 
            || touch.phase == TouchPhase.Canceled)
        {
            TouchSelector.OnTouchFinish(point);
        }
    }
}
