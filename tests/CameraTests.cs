/*
 * Exercises the camera's touch control: pinch zoom within limits, panning, eased MoveTo and
 * StopMove, arbitration between pan, selection and click, and the TouchHandler and TouchClicker
 * components called directly. Most tests feed synthetic touches in screen pixels through the
 * device. The component tests build their object, set Input.SetTouches themselves and call
 * StartTouch, UpdateTouch and EndTouch in the order a real touch would.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CameraTests
{
    [Fact]
    public void TwoFingersZoomWithinTheLimitsOrPan()
    {
        var device = Play.Load("level1");
        var camera = Camera.main;
        // Spreading two fingers from 100 to 400 px apart zooms in: one spread takes the
        // orthographic size from 20 into 10–18, and three end between 7.5 and 8, the lower limit.
        device.Pinch(640, 360, 100, 400);
        Assert.InRange(camera.orthographicSize, 10, 18);
        device.Pinch(640, 360, 100, 400);
        device.Pinch(640, 360, 100, 400);
        Assert.InRange(camera.orthographicSize, 7.5f, 8);

        // Three pinches inward from 400 to 100 px end at the upper limit, between 20 and 20.5.
        for (int i = 0; i < 3; i++) device.Pinch(640, 360, 400, 100);
        Assert.InRange(camera.orthographicSize, 20, 20.5f);

        var before = camera.transform.position;
        device.Pan(300, 360, 320, 360);
        Assert.True(camera.transform.position.x > before.x);
    }

    [Fact]
    public void MoveToEasesTheCameraAndStopMoveHoldsIt()
    {
        var device = Play.Load("level1");
        var touch = Camera.main.GetComponent<TouchInterface>();
        touch.MoveTo(new Vector3(10, 5, 0));
        device.Wait(1.2f);
        // The eased move ends exactly on the target in x and y, with the camera's z of -10 kept.
        Assert.Equal(new Vector3(10, 5, -10), Camera.main.transform.position);

        touch.MoveTo(new Vector3(0, 0, 0));
        device.Wait(0.5f);
        // Stopping half a second into the ease back to the origin freezes the camera partway, with
        // x between 1 and 9, and a further second changes nothing.
        touch.StopMove();
        var held = Camera.main.transform.position;
        device.Wait(1);
        Assert.Equal(held, Camera.main.transform.position);
        Assert.InRange(held.x, 1f, 9f);
    }

    [Fact]
    public void GesturesPanSelectAndClickOneAtATime()
    {
        var device = Play.Load("level1");
        device.Wait(12);
        var x = Camera.main.transform.position.x;
        // Holding a finger near the right edge for two seconds scrolls the camera right by more
        // than one unit.
        device.Hold(1200, 360, 2);
        Assert.True(Camera.main.transform.position.x > x + 1);

        var player = Play.Find<Sphere>("player sphere");
        // The first finger begins and moves, a second finger begins while the first is still down,
        // and the empty step lifts both; the tap afterwards must still select the player sphere,
        // so the mixed gesture leaves no mode stuck.
        device.Step(new Touch { position = new Vector2(100, 100), phase = TouchPhase.Began });
        device.Step(new Touch { position = new Vector2(300, 100), phase = TouchPhase.Moved });
        device.Step(new Touch { position = new Vector2(300, 100), phase = TouchPhase.Moved }, new Touch { position = new Vector2(600, 100), phase = TouchPhase.Began });
        device.Step();
        Play.Tap(device, player.transform.position);
        Assert.Equal(player, Selector.Instance.selectedSphere);
    }

    [Fact]
    public void AReloadedLevelLeavesNoGestureHandlersBehind()
    {
        var device = Play.Load("level1");
        // Loads level1 a second time on top of the first; one tap must still select the sphere and
        // leave no upgradeEffect clone alive, so only the new scene's handlers answer it.
        device.Run("load level1");
        var player = Play.Find<Sphere>("player sphere");
        Play.Tap(device, player.transform.position);
        Assert.Equal(player, Selector.Instance.selectedSphere);
        Assert.DoesNotContain(Host.LiveObjects, go => go.name == "upgradeEffect(Clone)");
    }

    [Fact]
    public void OnLevelTwoOneFingerSelectsATapAttacksAndTwoShowTheDebugSquares()
    {
        var device = Play.Load("level2");
        device.Wait(10);
        var player = Play.Find<Sphere>("player sphere");
        Play.SelectAround(device, player.transform.position);
        var selected = Selector.Instance.selectedPoints.ToArray();
        Assert.NotEmpty(selected);
        // A tap on the neutral sphere while points are selected sends every selected point to
        // attack.
        Play.Tap(device, Play.Find<Sphere>("neutral sphere").transform.position);
        Assert.All(selected, p => Assert.Equal(PointMode.Attack, p.Mode));

        // Two fingers beginning together draw a 5 x 5 debug texture at each, with y flipped for
        // the GUI: the touch at y 200 is drawn at 720 - 200 = 520, the one at 600 at 120.
        device.Step(new Touch { position = new Vector2(100, 200), phase = TouchPhase.Began }, new Touch { position = new Vector2(900, 600), phase = TouchPhase.Began });
        Assert.Contains("texture texture (100, 520, 5x5)", GUI.Drawn);
        Assert.Contains("texture texture (900, 120, 5x5)", GUI.Drawn);
    }

    /// <summary>
    /// Builds a TouchHandler on a new object with fixed limits and speeds, then steps one frame so
    /// the component's start-up runs before the test calls its methods directly.
    /// </summary>
    private static TouchHandler Handler(Device device)
    {
        var handler = new GameObject("handler").AddComponent<TouchHandler>();
        handler.background = new GameObject("bg").transform;
        handler.MinZoom = 8;
        handler.ZoomSpeed = 100;
        handler.MaxDeltaZoom = 1;
        handler.MoveSpeed = 20;
        handler.MinDelta = 0.01f;
        handler.MaxMove = 10;
        handler.ChangeModeInterval = 0.2f;
        handler.Z = 1;
        device.Step();
        return handler;
    }

    /// <summary>
    /// Places two touches on the row y = 360, centred on x = 640 + shift and distance apart, each
    /// reporting a delta of (20, 0); Fingers(300, 10) puts them at x 500 and 800.
    /// </summary>
    private static void Fingers(float distance, float shift)
    {
        Input.SetTouches(
            new Touch { position = new Vector2(640 - distance / 2 + shift, 360), deltaPosition = new Vector2(20, 0) },
            new Touch { position = new Vector2(640 + distance / 2 + shift, 360), deltaPosition = new Vector2(20, 0) });
    }

    [Fact]
    public void TouchHandlerZoomsOnlyAfterTheModeSwitchInterval()
    {
        var device = Play.Load("level1");
        var handler = Handler(device);
        var camera = Camera.main;
        device.Wait(0.5f);
        handler.StartTouch();
        Fingers(100, 0);
        handler.UpdateTouch();
        // Spreading from 100 to 200 px in the same frame as StartTouch leaves the size at 20; only
        // after another 0.1 s does the spread to 300 zoom in.
        Fingers(200, 0);
        handler.UpdateTouch();
        Assert.Equal(20, camera.orthographicSize);
        device.Wait(0.1f);
        Fingers(300, 0);
        handler.UpdateTouch();
        Assert.True(camera.orthographicSize < 20);

        // A new touch keeps the fingers 300 px apart and, after 0.3 s, shifts them right by 10 and
        // then 20 px, which is a pan: the camera's x goes down as the fingers move right.
        handler.StartTouch();
        Fingers(300, 0);
        handler.UpdateTouch();
        device.Wait(0.3f);
        Fingers(300, 10);
        handler.UpdateTouch();
        var x = camera.transform.position.x;
        Fingers(300, 20);
        handler.UpdateTouch();
        Assert.True(camera.transform.position.x < x);
    }

    [Fact]
    public void TouchHandlerMoveClampsEachAxis()
    {
        var device = Play.Load("level1");
        var handler = Handler(device);
        // The expected position shows that Move clamps each axis on its own and moves against the
        // vector: 25 in x is capped at MaxMove 10 and gives -10, -3 in y gives +3, and z stays
        // -10.
        handler.Move(new Vector2(25, -3));
        Assert.Equal(new Vector3(-10, 3, -10), Camera.main.transform.position);
    }

    [Fact]
    public void TouchClickerClicksASphereUnderTheFingerElseThePoint()
    {
        var device = Play.Load("level1");
        var clicker = new GameObject("clicker").AddComponent<TouchClicker>();
        var player = Play.Find<Sphere>("player sphere");
        var pixel = Play.Pixel(player.transform.position);
        // A touch on the player sphere's pixel, started and ended, selects that sphere.
        Input.SetTouches(new Touch { position = new Vector2(pixel.x, pixel.y) });
        clicker.StartTouch();
        clicker.EndTouch();
        Assert.Equal(player, Selector.Instance.selectedSphere);

        // The second touch lands at (100, 650), away from the sphere; with the sphere still
        // selected, it is expected to have left x = -15 five seconds later.
        Input.SetTouches(new Touch { position = new Vector2(100, 650) });
        clicker.StartTouch();
        clicker.UpdateTouch();
        clicker.EndTouch();
        device.Wait(5);
        Assert.NotEqual(-15, player.transform.position.x);
    }
}
