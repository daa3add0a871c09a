// Stand-in for the EasyTouch gesture library: an EasyTouch component reads Input.touches each frame
// and raises the static gesture events (tap, double tap, long tap, swipe, pinch, cancel).
using UnityEngine;

public class Gesture
{
    public Vector2 position;
    public int touchCount;
    public float twoFingerDistance;
    public float deltaPinch;
}

public class EasyJoystick : MonoBehaviour { }

public class EasyTouch : MonoBehaviour
{
    public enum GestureType { Swipe, None, LongTap, Pinch, Cancel }

    public delegate void GestureHandler(Gesture gesture);

    public static event GestureHandler On_SimpleTap, On_DoubleTap, On_LongTapStart, On_LongTap, On_LongTapEnd,
        On_SwipeStart, On_Swipe, On_SwipeEnd, On_PinchIn, On_PinchOut, On_PinchEnd, On_Cancel, On_Cancel2Fingers;

    private const float LongTapTime = 1f;
    private const float DoubleTapTime = 0.3f;
    private const float SwipeDistance = 10f;

    private GestureType _current = GestureType.None;
    private Vector2 _start, _lastTapPosition;
    private float _startTime, _lastTapTime = float.MinValue, _pinchDistance;
    private int _lastCount;

    private void Update()
    {
        // Only Input.touches is read, so mouse clicks raise nothing here, whereas EasyTouch also
        // simulates touches with the mouse.
        var touches = Input.touches;
        float now = Time.realtimeSinceStartup;
        if (touches.Length >= 2)
        {
            float distance = Vector2.Distance(touches[0].position, touches[1].position);
            var center = (touches[0].position + touches[1].position) / 2;
            if (_lastCount < 2)
            {
                if (_current != GestureType.None) Raise(On_Cancel, touches[0].position, 1);
                _current = GestureType.None;
            }
            else if (distance != _pinchDistance)
            {
                var g = Make(center, 2);
                g.twoFingerDistance = distance;
                g.deltaPinch = Mathf.Abs(distance - _pinchDistance);
                _current = GestureType.Pinch;
                Raise(distance < _pinchDistance ? On_PinchIn : On_PinchOut, g);
            }
            _pinchDistance = distance;
        }
        else if (touches.Length == 1)
        {
            var t = touches[0];
            if (_lastCount >= 2)
            {
                Raise(_current == GestureType.Pinch ? On_PinchEnd : On_Cancel2Fingers, t.position, 2);
                _current = GestureType.Cancel;
            }
            if (t.phase == TouchPhase.Began)
            {
                _start = t.position;
                _startTime = now;
                _current = GestureType.None;
            }
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                EndOneFinger(t.position, now);
            }
            else if (_current == GestureType.Swipe) Raise(On_Swipe, t.position, 1);
            else if (_current == GestureType.LongTap) Raise(On_LongTap, t.position, 1);
            else if (_current == GestureType.None && Vector2.Distance(t.position, _start) > SwipeDistance)
            {
                _current = GestureType.Swipe;
                Raise(On_SwipeStart, _start, 1);
                Raise(On_Swipe, t.position, 1);
            }
            else if (_current == GestureType.None && now - _startTime > LongTapTime)
            {
                _current = GestureType.LongTap;
                Raise(On_LongTapStart, t.position, 1);
            }
        }
        else if (_lastCount >= 2 && _current == GestureType.Pinch)
        {
            Raise(On_PinchEnd, _start, 2);
            _current = GestureType.None;
        }
        _lastCount = touches.Length;
    }

    private void EndOneFinger(Vector2 position, float now)
    {
        if (_current == GestureType.Swipe) Raise(On_SwipeEnd, position, 1);
        else if (_current == GestureType.LongTap) Raise(On_LongTapEnd, position, 1);
        else if (_current == GestureType.None)
        {
            if (now - _lastTapTime < DoubleTapTime && Vector2.Distance(position, _lastTapPosition) < SwipeDistance * 2)
            {
                _lastTapTime = float.MinValue;
                Raise(On_DoubleTap, position, 1);
            }
            else
            {
                _lastTapTime = now;
                _lastTapPosition = position;
                Raise(On_SimpleTap, position, 1);
            }
        }
        _current = GestureType.None;
    }

    private static Gesture Make(Vector2 position, int count) { return new Gesture { position = position, touchCount = count }; }

    private static void Raise(GestureHandler handler, Vector2 position, int count) { Raise(handler, Make(position, count)); }

    private static void Raise(GestureHandler handler, Gesture gesture)
    {
        if (handler != null) handler(gesture);
    }
}
