/*
 * Maps EasyTouch gestures onto a TouchInterface on the same object and onto TouchSelector. A
 * single _state lets only one gesture own input at a time: a long tap, swipe or pinch may start
 * only from None, its follow-up events act only while that state holds, and its end or any cancel
 * returns to None. Long taps move the handler, pinches zoom it, and swipes and taps go to
 * TouchSelector.
 */
using UnityEngine;

public class MouseController : MonoBehaviour
{
	enum InputState
	{
		None,
		Swipe,
		LongTap,
		Pinch,
	}
	
	private TouchInterface _handler;
	private InputState _state;
	
	void Start ()
	{
		_state = InputState.None;
		_handler = GetComponent<TouchInterface>();
		
		EasyTouch.On_LongTapStart += OnLongTapStart;
		EasyTouch.On_LongTap += OnLongTap;
		EasyTouch.On_LongTapEnd += OnLongTapEnd;
		
		EasyTouch.On_SwipeStart += OnSwipeStart;
		EasyTouch.On_Swipe += OnSwipe;
		EasyTouch.On_SwipeEnd += OnSwipeEnd;
		
		EasyTouch.On_PinchEnd += OnPinchEnd;
		EasyTouch.On_PinchIn += OnPinchIn;
		EasyTouch.On_PinchOut += OnPinchOut;
		
		EasyTouch.On_SimpleTap += OnTap;
		EasyTouch.On_DoubleTap += OnDoubleTap;
		
		EasyTouch.On_Cancel += OnCancel;
		EasyTouch.On_Cancel2Fingers += OnCancel;
	}
	
	/// <summary>
	/// EasyTouch events are static, so the handlers must be removed here or they would keep firing
	/// into this destroyed component.
	/// </summary>
	void OnDestroy ()
	{
		EasyTouch.On_LongTapStart -= OnLongTapStart;
		EasyTouch.On_LongTap -= OnLongTap;
		EasyTouch.On_LongTapEnd -= OnLongTapEnd;
        
		EasyTouch.On_SwipeStart -= OnSwipeStart;
		EasyTouch.On_Swipe -= OnSwipe;
		EasyTouch.On_SwipeEnd -= OnSwipeEnd;
		
		EasyTouch.On_PinchEnd -= OnPinchEnd;
		EasyTouch.On_PinchIn -= OnPinchIn;
		EasyTouch.On_PinchOut -= OnPinchOut;
		
		EasyTouch.On_DoubleTap -= OnDoubleTap;
		EasyTouch.On_SimpleTap -= OnTap;
		
		EasyTouch.On_Cancel -= OnCancel;
		EasyTouch.On_Cancel2Fingers -= OnCancel;
	}
	
	private void OnLongTapStart(Gesture gesture)
	{
		if (!IsFree()) return;
		
		SetState(InputState.LongTap);
		_handler.Move(gesture.position, false, 4f);
	}
	
	private void OnLongTap(Gesture gesture)
	{
		if (!IsState(InputState.LongTap)) return;
		
		_handler.Move(gesture.position, false, 4f);
	}
	
	private void OnLongTapEnd(Gesture gesture)
	{
		if (!IsState(InputState.LongTap)) return;
		
		SetState(InputState.None);
		_handler.StopMove();
	}
	
	private void OnPinchIn(Gesture gesture)
	{
		// Parsed as (another gesture is active) or (the fingers are under 50 apart); a running
		// pinch may continue, but a pinch cannot take over from a swipe or long tap.
		if (!IsFree() && !IsState(InputState.Pinch) || gesture.twoFingerDistance < 50f) return;
		
		SetState(InputState.Pinch);
		// Pinching in zooms out; the amount is the pinch delta times the frame time.
		_handler.ZoomOut(gesture.deltaPinch * Time.deltaTime);
	}
	
	private void OnPinchOut(Gesture gesture)
	{
		if (!IsFree() && !IsState(InputState.Pinch) || gesture.twoFingerDistance < 50f) return;

		SetState(InputState.Pinch);
		_handler.ZoomIn(gesture.deltaPinch * Time.deltaTime);
	}
	
	private void OnPinchEnd(Gesture gesture)
	{
		if (!IsState(InputState.Pinch)) return;
		
		SetState(InputState.None);
	}
	
	private void OnSwipeStart(Gesture gesture)
	{
		// Only a one-finger swipe selects; swipes with more fingers are ignored here.
		if (!IsFree() || gesture.touchCount != 1) return;
		
		SetState(InputState.Swipe);
		TouchSelector.OnTouchStart(gesture.position);
	}
	
	private void OnSwipe(Gesture gesture)
	{
		if (!IsState(InputState.Swipe)) return;
		
		TouchSelector.OnTouchMove(gesture.position);
	}
	
	private void OnSwipeEnd(Gesture gesture)
	{
		if (!IsState(InputState.Swipe)) return;
		
		SetState(InputState.None);
		TouchSelector.OnTouchFinish(gesture.position);
	}
	
	private void OnTap(Gesture gesture)
	{
		if (!IsFree()) return;
		
		TouchSelector.OnClick(gesture.position);
	}
	
	private void OnDoubleTap(Gesture gesture)
	{
		if (!IsFree()) return;

		// A double tap counts as one more click at the same spot.
		TouchSelector.OnClick(gesture.position);
	}
	
	private void OnCancel(Gesture gesture)
	{
		// Any cancel drops the current gesture without calling StopMove or OnTouchFinish.
		SetState(InputState.None);	
	}
	
	private void SetState(InputState state) {
		_state = state;
	}
	
	private bool IsFree() {
		return _state == InputState.None;
	}
	
	private bool IsState(InputState state) {
		return _state == state;
	}
}
