/*
 * Two-finger camera control driven from outside: StartTouch resets the gesture and UpdateTouch
 * handles one step of it. The first step only records the finger distance. Later steps compare
 * that distance with the previous one: a change beyond MinDelta, as a fraction of screen width,
 * zooms, and a smaller change pans. Switching between zoom and pan needs ChangeModeInterval
 * seconds since the last switch, and the step that switches does nothing else. With DebugMode on,
 * OnGUI draws a red square at each finger.
 */
using UnityEngine;

public class TouchHandler : MonoBehaviour {
    public bool DebugMode;

    public float MinZoom;
    public float MaxZoom;
    public float ZoomSpeed;

    public float MoveSpeed;
    public float MinDelta;
    public float MaxDeltaZoom;
    public float MaxMove;

    public float ChangeModeInterval;
    /// <summary>
    /// Finger distance in pixels from the last step. 0 means there is no baseline yet, so the next
    /// step only records it.
    /// </summary>
    private float distance;
    /// <summary>
    /// Time.time of the last mode switch. It starts at 0.
    /// </summary>
    private float lastChange;
    public float Z, M;

    private TMode mode;

    public Transform background;

    void Start()
    {
        // MaxZoom is replaced by the camera's starting size, so zooming out stops at the first
        // view. The background is scaled by MinZoom/MaxZoom, for example 2/8 gives 0.25.
        MaxZoom = Camera.main.orthographicSize;
        background.localScale = Vector3.one * MinZoom/MaxZoom;
        
        // A 1×1 red texture stretched over the 5×5 debug markers.
        markerTexture = new Texture2D(1,1);
        markerTexture.SetPixel(0,0,Color.red);
        markerTexture.Apply();

        rects = new[]
        {new Rect(),new Rect() };
        rects[0].width = 5;
        rects[0].height = 5;
        rects[1].width = 5;
        rects[1].height = 5;
    }

    public void StartTouch()
    {
        distance = 0;
        mode = TMode.None;
    }


    Texture2D markerTexture;
    Rect[] rects;
    public void UpdateTouch()
    {
        Touch[] touches = Input.touches;
        if (touches.Length >= 2)
        {

            // onTouchStart
            Touch t1 = touches[0];
            Touch t2 = touches[1];

            rects[0].x = t1.position.x;
            // Touch y counts up from the bottom but GUI rects count from the top, hence the flip.
            rects[0].y = Screen.height - t1.position.y;

            rects[1].x = t2.position.x;
            rects[1].y = Screen.height - t2.position.y;

            // onTouchMove
            float curDistance = Vector2.Distance(t1.position, t2.position);
            // First Start
            if (distance == 0)
            {
                distance = curDistance;
                return;
            }

            // Zoom
            float delta = (distance - curDistance);
            distance = curDistance;
            // Positive when the fingers close. For example, 300 to 320 px on a 1000 px wide screen
            // gives delta -20 and normDelta -0.02, which with MinDelta 0.01 counts as spreading
            // and zooms in.
            float normDelta = delta/Screen.width;

            if (normDelta < -MinDelta)
            {
                if (mode == TMode.Zoom)
                {
                    ZoomIn(Z);
                }
                else
                {
                    // Not in zoom mode yet: switch only if ChangeModeInterval has passed since the
                    // last switch, otherwise pan this step.
                    if (Time.time - ChangeModeInterval > lastChange)
                    {
                        lastChange = Time.time;
                        mode = TMode.Zoom;
                    }
                    else
                    {
                        Move(touches);
                    }
                }

            }
            else if (normDelta > MinDelta)
            {
                if (mode == TMode.Zoom)
                {
                    ZoomOut(Z);
                }
                else
                {
                    if (Time.time - ChangeModeInterval > lastChange)
                    {
                        lastChange = Time.time;
                        mode = TMode.Zoom;
                    }
                    else
                    {
                        Move(touches);
                    }
                }
            }
            else
            {
                // Little distance change: pan if already panning. Otherwise switch to pan once the
                // interval allows; in zoom mode within the interval nothing happens.
                if (mode == TMode.Move)
                {
                    Move(touches);
                }
                else
                {
                    if (Time.time - ChangeModeInterval > lastChange)
                    {
                        lastChange = Time.time;
                        mode = TMode.Move;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Averages the two fingers' frame deltas and keeps only the direction, so each step moves
    /// MoveSpeed/orthographicSize world units against the drag, for example 2/4 = 0.5. Equal and
    /// opposite deltas give no move.
    /// </summary>
    public void Move(Touch[] touches)
    {
        //  Move
        float x = (touches[0].deltaPosition.x + touches[1].deltaPosition.x)/2;
        float y = (touches[0].deltaPosition.y + touches[1].deltaPosition.y)/2;

        Vector3 delta = new Vector2(x,y).normalized*MoveSpeed/Camera.main.orthographicSize;
        Camera.main.transform.position -= delta;
    }

    /// <summary>
    /// Clamps each axis to ±MaxMove but does not normalise, so speed follows the input. For
    /// example, MaxMove 10 turns (25, -3) into (10, -3).
    /// </summary>
    public void Move(Vector2 mouseMove)
    {
        float x = mouseMove.x;
        if (x > 0)
        {
            x = Mathf.Min(x, MaxMove);
        }
        else
        {
            x = Mathf.Max(x, -MaxMove);
        }
        
        float y = mouseMove.y;
        if (y > 0)
        {
            y = Mathf.Min(y, MaxMove);
        }
        else
        {
            y = Mathf.Max(y, -MaxMove);
        }

        Vector3 delta = new Vector2(x, y)*MoveSpeed/Camera.main.orthographicSize;
        Camera.main.transform.position -= delta;
    }

    public void ZoomIn(float val)
    {
        // The limit is checked before the step, so the size can end up to one step below MinZoom.
        // Each step is capped at MaxDeltaZoom.
        if (Camera.main.orthographicSize > MinZoom)
        {
            Camera.main.orthographicSize -= Mathf.Min(ZoomSpeed*val*Time.deltaTime, MaxDeltaZoom);
        }
    }

    public void ZoomOut(float val)
    {
        if (Camera.main.orthographicSize < MaxZoom)
        {
            Camera.main.orthographicSize += Mathf.Min(ZoomSpeed*val*Time.deltaTime, MaxDeltaZoom);
        }
    }

    void OnGUI()
    {
        if (DebugMode)
        {
            GUI.DrawTexture(rects[0], markerTexture);
            GUI.DrawTexture(rects[1], markerTexture);
        }
    }
}
