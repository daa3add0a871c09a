/*
 * Two-finger camera control as a per-frame state machine. With two touches it enters Start, then
 * settles on zoom or pan and stays there until fewer than two touches remain. Zoom changes the
 * orthographic size at a fixed rate, in the direction the finger spacing has moved since the
 * gesture began. Pan moves the camera at a fixed speed, away from the side of the screen centre
 * where the first finger is. MoveTo and StopMove drive one reusable position tween on the camera
 * for smooth moves to a world point.
 */
using System;

using UnityEngine;

public class TouchInterface : MonoBehaviour {
    public enum TouchMode {
        NoTouches, Start, Recognized_Zoom, Recognized_Move,
    }

    [SerializeField]
    public Transform StaticBackground;

    public TouchMode Mode;

    public Vector2 CenterPoint;
    /// <summary>
    /// _unit is the shorter screen side divided by this, and is used as pixels per inch when
    /// Screen.dpi is 0.
    /// </summary>
    public float UnitCoeff = 8f;
    private float _unit;

    public float Distance;
    public float StartDistance;

    public Vector3 StartPos;

    
    public float ZoomSpeed;
    public float MoveSpeed;

    public float MinZoom;
    public float MaxZoom;

    protected GoTween PositionTween;
    protected Camera MainCamera;

    /// <summary>
    /// In inches. Start multiplies them by the dpi to get pixels.
    /// </summary>
    protected float MinZoomDistance = 0.5f;
    protected float MinMoveDistance = 0.01f;

    protected PositionTweenProperty PositionProperty = new PositionTweenProperty( Vector3.zero, false, false );
    protected static GoTweenConfig TweenConfig = new GoTweenConfig()
                                                 {
                                                     easeType = GoEaseType.SineInOut
                                                 };
    
    private void Start()
    {
        // MaxZoom becomes the camera's starting size, and the background is scaled by
        // MinZoom/MaxZoom.
        MaxZoom = Camera.main.orthographicSize;
        StaticBackground.localScale = Vector3.one * MinZoom/MaxZoom;
        CenterPoint = new Vector2(Screen.width/2, Screen.height/2);

        _unit = Mathf.Min(Screen.width, Screen.height)/UnitCoeff;
        // For example, 720×1280 with UnitCoeff 8 gives 90 px per inch when dpi is unknown, so the
        // thresholds are 45 px and 0.9 px. At dpi 320 they are 160 px and 3.2 px.
        var dpi = Mathf.Approximately(Screen.dpi, 0f) ? _unit : Screen.dpi;
        MinZoomDistance *= dpi;
        MinMoveDistance *= dpi;
        
        MainCamera = Camera.main;
        // Built once with a 1 second duration and kept after it completes so MoveTo can restart
        // it. It starts paused.
        PositionTween = new GoTween( MainCamera.transform, 1.0f, TweenConfig )
                        {
                            autoRemoveOnComplete = false
                        };
        PositionTween.addTweenProperty( PositionProperty );
        PositionTween.pause();
        Go.addTween( PositionTween );
    }

    /// <summary>
    /// Last nonzero zoom direction. It starts at 0, so a gesture whose distance equals its start
    /// distance does not zoom.
    /// </summary>
    private int _oldSign;

    private void Update()
    {
        switch (Mode)
        {
            case TouchMode.NoTouches:
                UpdateNoTouches();
                break;
            case TouchMode.Start:
                UpdateStart();
                break;
            case TouchMode.Recognized_Zoom:
                UpdateRecognized_Zoom();
                break;
            case TouchMode.Recognized_Move:
                UpdateRecognized_Move();
                break;
        }
    }

    private void UpdateNoTouches()
    {
        if (Input.touchCount >= 2)
        {
            Mode = TouchMode.Start;

            StartDistance = Vector2.Distance( Input.touches[0].position, Input.touches[1].position );
            StartPos = Input.touches[0].position;
        }
    }

    private void UpdateStart()
    {
        if (Input.touchCount < 2)
        {
            Mode = TouchMode.NoTouches;
            return;
        }

        var t1 = Input.touches[0];
        var t2 = Input.touches[1];

        // Tests the finger spacing itself, not its change, so fingers placed farther apart than
        // MinZoomDistance count as zoom at once. Pan needs the first finger to move
        // MinMoveDistance while the fingers stay close.
        if (Vector2.Distance( t1.position, t2.position ) > MinZoomDistance)
        {
            Mode = TouchMode.Recognized_Zoom;
        }
        else if (Vector2.Distance( StartPos, t1.position ) > MinMoveDistance)
        {
            Mode = TouchMode.Recognized_Move;
        }
    }

    void UpdateRecognized_Zoom()
    {
        if (Input.touchCount < 2)
        {
            Mode = TouchMode.NoTouches;
            return;
        }

        var t1 = Input.touches[0];
        var t2 = Input.touches[1];

        var curDistance = Vector2.Distance( t1.position, t2.position );

        // Zoom direction -1..+1
        var sign = Math.Sign(curDistance - StartDistance);
        if (sign == 0)
        {
            sign = _oldSign;
        }

        // A positive sign shrinks the size (zoom in) and a negative one grows it. The step is
        // ZoomSpeed × deltaTime, for example 4 × 0.02 = 0.08, clamped to MinZoom..MaxZoom.
        if (sign < 0 && MainCamera.orthographicSize < MaxZoom ||
            sign > 0 && MainCamera.orthographicSize > MinZoom)
        {
            _oldSign = sign;
            MainCamera.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize - sign*ZoomSpeed*Time.deltaTime, MinZoom, MaxZoom);
        }
    }

    /// <summary>
    /// Unlike the gesture zoom, these two only check the limit before stepping and do not clamp.
    /// </summary>
    public void ZoomIn(float mod = 1)
    {
        if (MainCamera.orthographicSize > MinZoom)
        {
            MainCamera.orthographicSize -= ZoomSpeed*mod*Time.deltaTime;
        }
    }

    public void ZoomOut(float mod = 1)
    {
        if (MainCamera.orthographicSize < MaxZoom)
        {
            MainCamera.orthographicSize += ZoomSpeed*mod*Time.deltaTime;
        }
    }

    private void UpdateRecognized_Move()
    {
        if (Input.touchCount < 2)
        {
            Mode = TouchMode.NoTouches;
            return;
        }
        // Uses only the first touch, with the direction inverted and three times the speed.
        Move(Input.touches[0].position, true, 3);
    }

    public void Move(Vector2 pos, bool inverse = false, float mod = 1)
    {
        Vector2 delta = pos - CenterPoint;

        if (inverse)
        {
            delta *= -1;
        }

        // Only the direction from the centre counts. For example, MoveSpeed 100, mod 3 and
        // deltaTime 0.02 move 100×3×0.02/50 = 0.12 units. A point exactly at the centre gives no
        // move.
        Vector3 target = delta.normalized * MoveSpeed * mod * Time.deltaTime / 50;
        MainCamera.transform.position += target;
    }

    public void MoveTo(Vector3 worldPosition)
    {
        // Keeps the camera's own z, so the tween moves it only in x and y.
        worldPosition.z = MainCamera.transform.position.z;
        PositionProperty.resetWithNewEndValue(worldPosition);
        PositionTween.restart(true);
    }

    public void StopMove()
    {
        PositionTween.pause();
    }
}
