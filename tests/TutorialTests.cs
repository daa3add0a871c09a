/*
 * Plays the tutorial scene and checks that Tutor goes through its modes in order, from moving the
 * screen to the win and the return to the menu. Tests wait on conditions through WaitFor rather
 * than fixed times, so each seconds argument is an upper bound for that step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    private static void WaitFor(Device device, System.Func<bool> done, float seconds)
    {
        // Steps the device at most seconds * 30 times, stopping as soon as done holds, so 4
        // seconds allows 120 steps; the final assert fails the test if the condition never held.
        for (int i = 0; i < seconds * 30 && !done(); i++) device.Step();
        Assert.True(done());
    }

    [Fact]
    public void TheTutorialWalksFromMoveScreenToTheWin()
    {
        var device = Play.Load("tutorial");
        var tutor = Play.Find<Tutor>("Tutor");
        var camera = Camera.main;
        var start = camera.transform.position;

        WaitFor(device, () => tutor.Mode == TutorMode.MoveScreen, 4);
        WaitFor(device, () => tutor.Mode == TutorMode.Zoom, 10);
        // By the Zoom step the camera has panned more than 10 along x from where it started.
        Assert.True(camera.transform.position.x - start.x > 10);
        Assert.Equal(30, tutor.PlayerSphere.GetPoints().Length);
        WaitFor(device, () => tutor.Mode == TutorMode.Select, 10);
        Assert.True(camera.orthographicSize < 25);
        WaitFor(device, () => tutor.Mode == TutorMode.Move, 15);
        Assert.Equal(30, Selector.Instance.selectedPoints.Count);
        WaitFor(device, () => tutor.Mode == TutorMode.Conquer, 15);
        WaitFor(device, () => tutor.EmptySphere.spawner.Owner == 1, 15);
        WaitFor(device, () => tutor.Mode == TutorMode.Upgrade, 10);
        WaitFor(device, () => tutor.Mode == TutorMode.SphereMove, 15);
        Assert.Equal(2, tutor.EmptySphere.Level);
        // TutorShown is still false during SphereMove; once it turns true the upgraded sphere must
        // be within 5 of the tutor and the win sound must have played.
        Assert.False(UserSettings.TutorShown);
        WaitFor(device, () => UserSettings.TutorShown, 15);
        Assert.True(Vector3.Distance(tutor.EmptySphere.transform.position, tutor.transform.position) < 5);
        Assert.Contains("sound win", Host.Events);
        WaitFor(device, () => Application.loadedLevelName == "menu", 5);
        // One step after the menu loads, the TutorialHint object, found among live objects, must
        // be inactive.
        device.Step();
        Assert.False(Host.LiveObjects.First(go => go.name == "TutorialHint").activeSelf);
    }

    [Fact]
    public void SpacePassesAStepThatWaitsForThePlayer()
    {
        var device = Play.Load("tutorial");
        var tutor = Play.Find<Tutor>("Tutor");
        WaitFor(device, () => tutor.Mode == TutorMode.Select, 25);
        Assert.Empty(Selector.Instance.selectedPoints);
        // Nothing is selected, so the player has not met the Select step; Space alone must mark it
        // passed.
        device.Key(KeyCode.Space);
        Assert.True(tutor.Passed);
    }

    [Fact]
    public void TheUpgradeHintReplaysUntilTheSphereLevelsUp()
    {
        var device = Play.Load("tutorial");
        var tutor = Play.Find<Tutor>("Tutor");
        var empty = tutor.EmptySphere;
        var away = empty.transform.position + new Vector3(0, 12, 0);
        // Waits until the empty sphere has been taken and holds 30 points, bounded at 60 seconds.
        WaitFor(device, () => tutor.Mode == TutorMode.Conquer && empty.GetPoints().Length == 30, 60);
        Play.SelectAround(device, empty.transform.position);
        Play.Tap(device, away);
        WaitFor(device, () => tutor.Mode == TutorMode.Upgrade && tutor.Shown, 10);
        Play.SelectAround(device, empty.transform.position + new Vector3(0, 6, 0));
        Play.Tap(device, away);
        // The test's own taps only send points away, so the level must still be 1 here and reach 2
        // within 10 seconds while the upgrade hint is shown.
        Assert.Equal(1, empty.Level);
        WaitFor(device, () => empty.Level == 2, 10);
    }
}
