/*
 * Runs a scripted tutorial as a chain of stages, each first shown by an animated cursor demo and
 * then checked by driving the game itself toward that stage's goal. Update calls ProcessSpawning
 * and CheckAction every frame, then plays the current stage's Update_ animation while Shown is
 * false, or counts time up to Timer and calls ChangeMode once Shown is true. ChangeMode calls the
 * next stage's Start method when Passed is set, or repeats the current one, until SphereMove
 * passes and End hands off to GameMaster. The Start and Update_ methods share Cursors,
 * moveDistance, Shown and Passed, so each Start method resets them before its animation runs.
 */
using UnityEngine;

public class Tutor : MonoBehaviour
{
    /// <summary>
    /// Seconds counted while Shown is true; compared against Timer to decide when ChangeMode runs,
    /// and zeroed each time it does.
    /// </summary>
    private float time;

    public TutorMode Mode;
    public SpriteRenderer TutorObject;
    public Sprite Cursor;
    public Sprite ActiveCursor;

    /// <summary>
    /// True while no cursor demo is playing; Update only advances the stage timer in that state,
    /// and only runs an Update_ animation when it is false.
    /// </summary>
    public bool Shown = false;
    /// <summary>
    /// Set by CheckAction or the space key when the current stage's goal is met; ChangeMode reads
    /// it to pick the next stage or repeat this one.
    /// </summary>
    public bool Passed = false;

    public Sphere PlayerSphere;
    public Sphere EmptySphere;

    public float CursorSpeed = 1;
    public float ActivateDistance = 1;
    public float CursorDistance = 3;
    /// <summary>
    /// Seconds to wait with Shown true before ChangeMode is called; StartUpgrade sets it to 3 and
    /// later 0.5.
    /// </summary>
    public float Timer = 3.0f;

    public SpriteRenderer[] Cursors;

    private Vector3 cameraStartPos;
    private float cameraStartZoom;
    /// <summary>
    /// Progress of the current cursor demo: world units in MoveScreen and Zoom, degrees in Select,
    /// and seconds in the remaining stages.
    /// </summary>
    private float moveDistance;
    /// <summary>
    /// Target position shared by the Move and SphereMove stages and their checks in CheckAction.
    /// </summary>
    private Vector3 movePoint;
    /// <summary>
    /// Number of StartUpgrade calls; the first call only inserts a wait, and later calls build the
    /// Upgrade demo.
    /// </summary>
    private int clicks;

    void Start()
    {
        // Starting with Shown true makes Update wait Timer seconds and then call ChangeMode, which
        // calls StartMoveScreen when Mode is Start.
        Shown = true;
        // Camera position and zoom are captured once here; the MoveScreen and Zoom checks measure
        // against these values.
        cameraStartPos = Camera.main.transform.position;
        cameraStartZoom = Camera.main.orthographicSize;

        PlayerSphere.spawner.MaxPoints = 0;
    }

    /// <summary>
    /// Sets up the screen-drag demo: two cursors 2 units either side of this object, which
    /// Update_MoveScreen slides right together.
    /// </summary>
    void StartMoveScreen()
    {
        PlayerSphere.spawner.MaxPoints = 0;
        moveDistance = 0;
        Shown = false;
        Passed = false;
        Mode = TutorMode.MoveScreen;
        // A fresh array is made each time; the previous cursors were destroyed by the Update_
        // method that set Shown to true.
        Cursors = new SpriteRenderer[2];
        Cursors[0] = Instantiate(TutorObject, transform.position + Vector3.left * 2, Quaternion.identity) as SpriteRenderer;
        Cursors[1] = Instantiate(TutorObject, transform.position + Vector3.right * 2, Quaternion.identity) as SpriteRenderer;
        Cursors[0].sprite = Cursor;
        Cursors[1].sprite = Cursor;
    }

    /// <summary>
    /// Same two cursors as StartMoveScreen, but Update_Zoom moves them apart instead of sliding
    /// them together.
    /// </summary>
    void StartZoom()
    {
        moveDistance = 0;
        Shown = false;
        Passed = false;
        Mode = TutorMode.Zoom;
        Cursors = new SpriteRenderer[2];
        Cursors[0] = Instantiate(TutorObject, transform.position + Vector3.left * 2, Quaternion.identity) as SpriteRenderer;
        Cursors[1] = Instantiate(TutorObject, transform.position + Vector3.right * 2, Quaternion.identity) as SpriteRenderer;
        Cursors[0].sprite = Cursor;
        Cursors[1].sprite = Cursor;
    }

    /// <summary>
    /// One cursor 3 units left of this object, which Update_Select circles around the player
    /// sphere.
    /// </summary>
    void StartSelect()
    {
        moveDistance = 0;
        Shown = false;
        Passed = false;
        Mode = TutorMode.Select;
        Cursors = new SpriteRenderer[1];
        Cursors[0] = Instantiate(TutorObject, transform.position + Vector3.left * 3, Quaternion.identity) as SpriteRenderer;
        Cursors[0].sprite = Cursor;
    }

    /// <summary>
    /// Runs only when Passed is true; otherwise nothing changes, Shown stays true and ChangeMode is
    /// tried again after another Timer period.
    /// </summary>
    void StartMove()
    {
        if (Passed)
        {
            moveDistance = 0;
            Shown = false;
            Passed = false;
            Mode = TutorMode.Move;
            Cursors = new SpriteRenderer[1];
            // Target 15 units below this object; both the cursor and the selected points are sent
            // here.
            movePoint = transform.position + Vector3.down * 15;
            Cursors[0] = Instantiate(TutorObject, movePoint, Quaternion.identity) as SpriteRenderer;
            Cursors[0].sprite = Cursor;
        }
    }

    /// <summary>
    /// Guarded by Passed like StartMove; the cursor is placed on EmptySphere, the sphere the
    /// player's points attack.
    /// </summary>
    void StartConquer()
    {
        if (Passed)
        {
            moveDistance = 0;
            Shown = false;
            Passed = false;
            Mode = TutorMode.Conquer;
            Cursors = new SpriteRenderer[1];
            Cursors[0] = Instantiate(TutorObject, EmptySphere.transform.position, Quaternion.identity) as SpriteRenderer;
            Cursors[0].sprite = Cursor;
        }
    }

    /// <summary>
    /// The first call (clicks 0) only resets the timer to 3 seconds without changing Mode, so
    /// ChangeMode runs the Conquer case again after that pause; with Passed still true from
    /// Conquer, the second call builds the Upgrade demo.
    /// </summary>
    void StartUpgrade()
    {
        if (clicks == 0)
        {
            time = 0;
            Timer = 3;
            clicks += 1;
        }
        else
        {
            moveDistance = 0;
            Shown = false;
            Passed = false;
            Mode = TutorMode.Upgrade;
            Cursors = new SpriteRenderer[1];
            Cursors[0] = Instantiate(TutorObject, EmptySphere.transform.position, Quaternion.identity) as SpriteRenderer;
            // The Upgrade demo starts on the pressed sprite; Update_Upgrade switches it away and
            // back.
            Cursors[0].sprite = ActiveCursor;
            clicks += 1;
            // A shorter wait before the next ChangeMode, which rebuilds this demo if the upgrade
            // check has not passed.
            Timer = 0.5f;
        }
    }

    /// <summary>
    /// Guarded by Passed; the target is this object's position, toward which CheckAction moves
    /// EmptySphere.
    /// </summary>
    void StartSphereMove()
    {
        if (Passed)
        {
            moveDistance = 0;
            Shown = false;
            Passed = false;
            Mode = TutorMode.SphereMove;
            Cursors = new SpriteRenderer[1];
            movePoint = transform.position;
            Cursors[0] = Instantiate(TutorObject, movePoint, Quaternion.identity) as SpriteRenderer;
            Cursors[0].sprite = Cursor;
        }
    }

    /// <summary>
    /// Checks the current stage's goal every frame, including during the cursor demo, and for most
    /// stages also performs the action itself so the tutorial advances without player input.
    /// </summary>
    void CheckAction()
    {
        // Space skips the current stage by forcing Passed.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Passed = true;
        }
        switch (Mode)
        {
            case TutorMode.MoveScreen:
                // Pans the camera right at 5 units per second until it is more than 10 units from
                // its start, about 2 seconds.
                if (Vector3.Distance(Camera.main.transform.position, cameraStartPos) > 10)
                {
                    Passed = true;
                }
                else
                {
                    Camera.main.transform.position += Vector3.right * 5 * Time.deltaTime;
                }
                break;
            case TutorMode.Zoom:
                // Shrinks the orthographic size at 17.5 per second until it differs from the
                // starting size by more than 15, just under a second.
                if (Mathf.Abs(Camera.main.orthographicSize - cameraStartZoom) > 15)
                {
                    Passed = true;
                }
                else
                {
                    Camera.main.orthographicSize -= 17.5f * Time.deltaTime;
                }
                break;
            case TutorMode.Select:
                // Selection itself is done by Update_Select once its cursor completes a full
                // circle.
                if (Selector.Instance.selectedPoints.Count > 0)
                {
                    Passed = true;
                }
                else
                {
                    
                }
                break;
            case TutorMode.Move:
                // Passes as soon as any player point is within 5 units of movePoint.
                foreach ( Point point in PlayerSphere.GetPoints() )
                {
                    if (Vector3.Distance(point.transform.position, movePoint) < 5)
                    {
                        Passed = true;
                    }
                }
                // Every frame the selected points are re-sent to movePoint with a random offset of
                // up to 7.5 units on x and y, spreading them around the target.
                foreach(Point p in Selector.Instance.selectedPoints)
                {
                    p.Start_Move(movePoint + new Vector3(Random.value * 15 - 7.5f, Random.value * 15 - 7.5f));
                }
                break;
            case TutorMode.Conquer:
                // Passes once EmptySphere has the player's owner; until then every player point is
                // ordered to attack it each frame.
                if (EmptySphere.spawner.Owner == PlayerSphere.spawner.Owner)
                {
                    Passed = true;
                }
                else
                {
                    foreach (Point point in PlayerSphere.GetPoints())
                    {
                        point.Attack(EmptySphere);
                    }
                }
                break;
            case TutorMode.Upgrade:
                // Passes once EmptySphere is above level 1, selecting it through the Selector if
                // nothing is selected; the upgrade calls are made in Update_Upgrade.
                if (EmptySphere.Level > 1)
                {
                    if (Selector.Instance.selectedSphere == null)
                    {
                        Selector.Instance.ClickSphere(EmptySphere);
                    }
                    Passed = true;

                }
                else
                {

                }
                break;
            case TutorMode.SphereMove:
                // The distance check is skipped once Passed is set, but EmptySphere is still sent
                // toward movePoint every frame.
                if (!Passed && Vector3.Distance(EmptySphere.transform.position, movePoint) < 5)
                {
                    Passed = true;
                }
                EmptySphere.Move(movePoint);
                break;
        }
    }

	/// <summary>
	/// ProcessSpawning and CheckAction run first each frame, so a goal met this frame is already
	/// visible to ChangeMode in the same frame.
	/// </summary>
	void Update ()
    {
        ProcessSpawning();
        CheckAction();
	    if (Shown)
        {
            // ChangeMode fires only after time exceeds Timer; with Timer 3 at 60 frames per second
            // that is about 180 frames of waiting.
            if (time > Timer)
            {
                time = 0;
                ChangeMode();
            }
            else
            {
                time += Time.deltaTime;
            }
        }
        else
        {
            switch (Mode)
            {
                case TutorMode.MoveScreen:
                    Update_MoveScreen();
                    break;
                case TutorMode.Zoom:
                    Update_Zoom();
                    break;
                case TutorMode.Select:
                    Update_Select();
                    break;
                case TutorMode.Move:
                    Update_Move();
                    break;
                case TutorMode.Conquer:
                    Update_Conquer();
                    break;
                case TutorMode.Upgrade:
                    Update_Upgrade();
                    break;
                case TutorMode.SphereMove:
                    Update_SphereMove();
                    break;
            }
        }
	}

    /// <summary>
    /// Tops up points for the demos with one Spawn per frame up to 30: MoveScreen and Zoom fill the
    /// player sphere, and Conquer refills EmptySphere only after it is taken.
    /// </summary>
    void ProcessSpawning()
    {
        switch (Mode)
        {
            case TutorMode.MoveScreen:
                if (PlayerSphere.spawner.CurrentPoints < 30)
                {
                    PlayerSphere.spawner.Spawn();
                }
                break;
            case TutorMode.Zoom:
                if (PlayerSphere.spawner.CurrentPoints < 30)
                {
                    PlayerSphere.spawner.Spawn();
                }
                break;
            case TutorMode.Conquer:
                // MaxPoints is held at 0 on every Conquer frame, so EmptySphere only gains points
                // from the Spawn call below.
                EmptySphere.spawner.MaxPoints = 0;
                if (Passed)
                {
                    if (EmptySphere.spawner.CurrentPoints < 30)
                    {
                        EmptySphere.spawner.Spawn();
                    }
                }
                break;
            case TutorMode.Upgrade:
                break;
        }
    }

    /// <summary>
    /// Slides both cursors right by CursorSpeed units per second; with ActivateDistance 1 and
    /// CursorDistance 3 they press at 1, release at 2, and are removed with Shown set after 3
    /// units, about 3 seconds at speed 1.
    /// </summary>
    void Update_MoveScreen()
    {
        var delta = CursorSpeed * Time.deltaTime;
        Cursors[0].transform.position += delta * Vector3.right;
        Cursors[1].transform.position += delta * Vector3.right;
        moveDistance += delta;
        // The release branch is tested first, so the pressed sprite only appears when
        // CursorDistance exceeds twice ActivateDistance.
        if (moveDistance > (CursorDistance - ActivateDistance))
        {
            if (Cursors[0].sprite != Cursor)
            {
                Cursors[0].sprite = Cursor;
                Cursors[1].sprite = Cursor;
            }
        }
        else if (moveDistance > ActivateDistance)
        {
            if (Cursors[0].sprite != ActiveCursor)
            {
                Cursors[0].sprite = ActiveCursor;
                Cursors[1].sprite = ActiveCursor;
            }
        }
        if (moveDistance > CursorDistance)
        {
            Destroy(Cursors[0].gameObject);
            Destroy(Cursors[1].gameObject);
            Shown = true;
        }
    }

    /// <summary>
    /// Same timing and sprite switching as Update_MoveScreen, but the left cursor moves left and
    /// the right one moves right.
    /// </summary>
    void Update_Zoom()
    {
        var delta = CursorSpeed * Time.deltaTime;
        Cursors[0].transform.position -= delta * Vector3.right;
        Cursors[1].transform.position += delta * Vector3.right;
        moveDistance += delta;
        if (moveDistance > (CursorDistance - ActivateDistance))
        {
            if (Cursors[0].sprite != Cursor)
            {
                Cursors[0].sprite = Cursor;
                Cursors[1].sprite = Cursor;
            }
        }
        else if (moveDistance > ActivateDistance)
        {
            if (Cursors[0].sprite != ActiveCursor)
            {
                Cursors[0].sprite = ActiveCursor;
                Cursors[1].sprite = ActiveCursor;
            }
        }
        if (moveDistance > CursorDistance)
        {
            Destroy(Cursors[0].gameObject);
            Destroy(Cursors[1].gameObject);
            Shown = true;
        }
    }

    /// <summary>
    /// Circles the cursor around the player sphere at 50 degrees per second per unit of
    /// CursorSpeed; moveDistance counts degrees, so with CursorSpeed 1 one lap takes 7.2 seconds.
    /// </summary>
    void Update_Select()
    {
        var delta = CursorSpeed * 50 * Time.deltaTime;
        Cursors[0].transform.RotateAround(PlayerSphere.transform.position, Vector3.forward, delta);
        // RotateAround also turns the sprite, so its z angle is undone to keep it upright.
        Cursors[0].transform.Rotate(new Vector3(0,0,-Cursors[0].transform.eulerAngles.z));
        moveDistance += delta;
        Cursors[0].sprite = ActiveCursor;
        if (moveDistance > 360)
        {
            Destroy(Cursors[0].gameObject);
            Shown = true;
            // After the lap every player point is selected, which lets CheckAction's Select check
            // pass.
            foreach(Point point in PlayerSphere.GetPoints())
            {
                Selector.Instance.SelectPoint(point);
            }
        }
    }

    /// <summary>
    /// Time-driven pulse with thresholds scaled by one fifth: with CursorDistance 3 and
    /// ActivateDistance 1 it presses at 0.2 s, releases at 0.4 s and ends at 0.6 s.
    /// </summary>
    void Update_Move()
    {
        moveDistance += Time.deltaTime;
        if (moveDistance > (CursorDistance / 5 - ActivateDistance / 5))
        {
            if (Cursors[0].sprite != Cursor)
            {
                Cursors[0].sprite = Cursor;
            }
        }
        else if (moveDistance > ActivateDistance / 5)
        {
            if (Cursors[0].sprite != ActiveCursor)
            {
                // The effect spawns once, on the frame the sprite switches to pressed.
                Instantiate(Selector.Instance.upgradeEffect, Cursors[0].transform.position, Quaternion.identity);
                Cursors[0].sprite = ActiveCursor;
            }
        }
        if (moveDistance > CursorDistance / 5)
        {
            Destroy(Cursors[0].gameObject);
            Shown = true;
        }
    }

    /// <summary>
    /// Same pulse timing as Update_Move, shown over EmptySphere.
    /// </summary>
    void Update_Conquer()
    {
        moveDistance += Time.deltaTime;
        if (moveDistance > (CursorDistance / 5 - ActivateDistance / 5))
        {
            if (Cursors[0].sprite != Cursor)
            {
                Cursors[0].sprite = Cursor;
            }
        }
        else if (moveDistance > ActivateDistance / 5)
        {
            if (Cursors[0].sprite != ActiveCursor)
            {
                Instantiate(Selector.Instance.upgradeEffect, Cursors[0].transform.position, Quaternion.identity);
                Cursors[0].sprite = ActiveCursor;
            }
        }
        if (moveDistance > CursorDistance / 5)
        {
            Destroy(Cursors[0].gameObject);
            Shown = true;
        }
    }

    /// <summary>
    /// Reverse of the other pulses: starts pressed, releases between ActivateDistance/5 and
    /// (CursorDistance - ActivateDistance)/5 seconds, then presses again, spawning the effect on
    /// each switch.
    /// </summary>
    void Update_Upgrade()
    {
        moveDistance += Time.deltaTime;
        if (moveDistance > (CursorDistance / 5 - ActivateDistance / 5))
        {
            if (Cursors[0].sprite != ActiveCursor)
            {
                Instantiate(Selector.Instance.upgradeEffect, Cursors[0].transform.position, Quaternion.identity);
                Cursors[0].sprite = ActiveCursor;
            }
        }
        else if (moveDistance > ActivateDistance / 5)
        {
            if (Cursors[0].sprite != Cursor)
            {
                Instantiate(Selector.Instance.upgradeEffect, Cursors[0].transform.position, Quaternion.identity);
                Cursors[0].sprite = Cursor;
            }
        }
        if (moveDistance > CursorDistance / 5)
        {
            Destroy(Cursors[0].gameObject);
            Shown = true;
        }
        // Every point in EmptySphere is told to upgrade it on each frame of the demo; CheckAction
        // then waits for its Level to go above 1.
        foreach (Point point in EmptySphere.GetPoints())
        {
            point.UpgradeSphere(EmptySphere);
        }

        if (Passed)
        {
            EmptySphere.spawner.MaxPoints = 0;
        }
    }

    /// <summary>
    /// Same pulse as Update_Move, shown at movePoint while CheckAction moves EmptySphere there.
    /// </summary>
    void Update_SphereMove()
    {
        moveDistance += Time.deltaTime;
        if (moveDistance > (CursorDistance / 5 - ActivateDistance / 5))
        {
            if (Cursors[0].sprite != Cursor)
            {
                Cursors[0].sprite = Cursor;
            }
        }
        else if (moveDistance > ActivateDistance / 5)
        {
            if (Cursors[0].sprite != ActiveCursor)
            {
                Instantiate(Selector.Instance.upgradeEffect, Cursors[0].transform.position, Quaternion.identity);
                Cursors[0].sprite = ActiveCursor;
            }
        }
        if (moveDistance > CursorDistance / 5)
        {
            Destroy(Cursors[0].gameObject);
            Shown = true;
        }
    }

    /// <summary>
    /// Calls the next stage's Start method when Passed is true, else repeats the current one; the
    /// order is Start, MoveScreen, Zoom, Select, Move, Conquer, Upgrade, SphereMove, then End.
    /// </summary>
    void ChangeMode()
    {
        switch (Mode)
        {
            case TutorMode.Start:
                StartMoveScreen();
                break;
            case TutorMode.MoveScreen:
                if (Passed)
                {
                    StartZoom();
                }
                else
                {
                    StartMoveScreen();
                }
                break;
            case TutorMode.Zoom:
                if (Passed)
                {
                    StartSelect();
                }
                else
                {
                    StartZoom();
                }
                break;
            case TutorMode.Select:
                if (Passed)
                {
                    StartMove();
                }
                else
                {
                    StartSelect();
                }
                break;
            case TutorMode.Move:
                if (Passed)
                {
                    StartConquer();
                }
                else
                {
                    StartMove();
                }
                break;
            case TutorMode.Conquer:
                if (Passed)
                {
                    StartUpgrade();
                }
                else
                {
                    StartConquer();
                }
                break;
            case TutorMode.Upgrade:
                if (Passed)
                {
                    StartSphereMove();
                }
                else
                {
                    StartUpgrade();
                }
                break;

            case TutorMode.SphereMove:
                if (Passed)
                {
                    End();
                }
                else
                {
                    StartSphereMove();
                }
                break;
        }
    }

    /// <summary>
    /// Hands control to GameMaster once the last stage passes.
    /// </summary>
    void End()
    {
        GameMaster.Instance.StartWin();
    }
}
