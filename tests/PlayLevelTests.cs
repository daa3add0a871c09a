/*
 * Drives the level1 scene through the Play helpers to check the core rules of play: spawning up to
 * a sphere's cap, selecting points and sending them at spheres or open ground, point collisions,
 * upgrades by double-tap, sphere moves and pushes. Each test starts by loading the scene, advances
 * simulated time with device.Wait, and reads state from the spheres and the Selector and
 * GameMaster singletons. Input goes through Play.Tap and Play.SelectAround, so the order of waits
 * and taps in a test decides what exists when its assertions run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayLevelTests
{
    /// <summary>
    /// Two taps on the sphere's position with no wait between them; the upgrade tests rely on this
    /// pair counting as a double-tap.
    /// </summary>
    private static void DoubleTap(Device device, Sphere sphere)
    {
        Play.Tap(device, sphere.transform.position);
        Play.Tap(device, sphere.transform.position);
    }

    [Fact]
    public void SpawnedPointsOrbitTheirSphereUpToItsMaximumAtItsOrbitDistance()
    {
        var device = Play.Load("level1");
        var player = Play.Find<Sphere>("player sphere");
        // Each pass expects 10 more points than the last (30 at level 1, 40 at level 2, 50 at
        // level 3), because the selection and double-tap ending a pass upgrade the sphere before
        // the next wait.
        for (int level = 1; level <= 3; level++)
        {
            device.Wait(35);
            var points = player.GetPoints();
            Assert.Equal(20 + 10 * level, points.Length);
            Assert.All(points, p => Assert.Equal(PointMode.KeepOrbit, p.Mode));
            // Every point must sit on a ring of radius OrbitDistance around the sphere, within 0.1
            // either way.
            Assert.All(points, p => Assert.InRange(Vector3.Distance(p.transform.position, player.transform.position), player.OrbitDistance - 0.1f, player.OrbitDistance + 0.1f));
            Play.SelectAround(device, player.transform.position);
            DoubleTap(device, player);
        }
    }

    [Fact]
    public void TheOwnersCapStopsSpawning()
    {
        var device = Play.Load("level1");
        // The cap is set right after loading; owner 1 must then hold exactly 5 points after the
        // wait.
        GameMaster.Instance.MaxPointsAtScene = 5;
        device.Wait(10);
        Assert.Equal(5, Play.Points(1).Length);
        // Assert.Equal compares the two sequences element by element, so SpheresExceptID(1) must
        // give the same spheres in the same order as filtering by spawner owner.
        Assert.Equal(GameMaster.Instance.Spheres.Where(s => s.spawner.Owner != 1), GameMaster.Instance.SpheresExceptID(1));
    }

    [Fact]
    public void DraggedPointsSentAtNeutralSphereCostItHp()
    {
        var device = Play.Load("level1");
        device.Wait(15);
        var player = Play.Find<Sphere>("player sphere");
        var neutral = Play.Find<Sphere>("neutral sphere");
        Play.SelectAround(device, player.transform.position);
        int selected = Selector.Instance.selectedPoints.Count;
        Assert.True(selected >= 10, "selected " + selected);
        // Each selected point is marked by its renderer's local x scale being 5.
        Assert.All(Selector.Instance.selectedPoints, p => Assert.Equal(5, p.PointRendererTransform.localScale.x));

        Play.Tap(device, neutral.transform.position);
        device.Wait(5);

        // The neutral sphere is expected to start at 30 Hp and lose one per point sent, so 12
        // selected points would leave 18.
        Assert.Equal(30 - selected, neutral.Hp);
    }

    [Fact]
    public void ATapOnEmptyGroundSendsTheSelectedPointsThere()
    {
        var device = Play.Load("level1");
        device.Wait(10);
        var player = Play.Find<Sphere>("player sphere");
        Play.SelectAround(device, player.transform.position);
        var moved = Selector.Instance.selectedPoints.ToArray();

        var spot = new Vector3(-15, 12, 0);
        Play.Tap(device, spot);
        device.Wait(6);

        // Sending clears the selection, and the sent points stay in Move mode within 1.2 of the
        // tapped spot.
        Assert.Empty(Selector.Instance.selectedPoints);
        Assert.All(moved, p => Assert.InRange(Vector3.Distance(p.transform.position, spot), 0f, 1.2f));
        Assert.All(moved, p => Assert.Equal(PointMode.Move, p.Mode));
    }

    [Fact]
    public void PointsOfDifferentOwnersDestroyEachOther()
    {
        var device = Play.Load("level1");
        device.Wait(3);
        var mine = Play.Points(1)[0];
        var theirs = Play.Spawn(Play.Find<Sphere>("enemy sphere"));
        // Both points are sent at the same spot so that they meet there.
        mine.Start_Move(new Vector3(0, 20, 0));
        theirs.Start_Move(new Vector3(0, 20, 0));
        device.Wait(8);

        // Unity's overloaded == reports destroyed objects as null, so this checks both points were
        // destroyed; the next line checks GameMaster also dropped the reference.
        Assert.True(mine == null && theirs == null);
        Assert.DoesNotContain(mine, GameMaster.Instance.Points);
    }

    [Fact]
    public void ADoubleTapOnOwnSphereUpgradesItWithTheSelectedPoints()
    {
        var device = Play.Load("level1");
        var player = Play.Find<Sphere>("player sphere");
        device.Wait(31);
        Play.SelectAround(device, player.transform.position);
        // After the wait the sphere holds its full 30 points, all of which are selected.
        Assert.Equal(30, Selector.Instance.selectedPoints.Count);

        DoubleTap(device, player);
        device.Wait(8);

        // One upgrade takes level 1 to 2, sets max HP and the point cap to 40, spawn time to 0.5
        // and the sprite to the one named "1 2".
        Assert.Equal(2, player.Level);
        Assert.Equal(40, player.MaxHP);
        Assert.Equal(40, player.spawner.MaxPoints);
        Assert.Equal(0.5f, player.spawner.SpawnTime);
        Assert.Equal("1 2", player.SphereRenderer.sprite.name);
    }

    [Fact]
    public void PointsParkedInsideTheirSphereMergeOnADoubleTap()
    {
        var device = Play.Load("level1");
        var player = Play.Find<Sphere>("player sphere");
        device.Wait(31);
        Play.SelectAround(device, player.transform.position);
        // A tap 1.2 above the centre parks the selected points inside the sphere in Move mode
        // rather than orbit; they must still merge on a double-tap.
        Play.Tap(device, player.transform.position + new Vector3(0, 1.2f, 0));
        device.Wait(3);
        Assert.All(player.GetPoints(), p => Assert.Equal(PointMode.Move, p.Mode));

        Play.SelectAround(device, player.transform.position);
        DoubleTap(device, player);
        device.Wait(8);
        Assert.Equal(2, player.Level);
    }

    [Fact]
    public void ASelectedSphereMovesToATapFarFromEverySphereButNotNearOneOrPastAnEnemy()
    {
        var device = Play.Load("level1");
        var player = Play.Find<Sphere>("player sphere");
        var start = player.transform.position;
        // The first tap selects the sphere; the tap at (0, 11, 0) must not move it.
        Play.Tap(device, player.transform.position);
        Play.Tap(device, new Vector3(0, 11, 0));
        device.Wait(1);
        Assert.Equal(start, player.transform.position);

        device.Wait(1);
        Play.Tap(device, player.transform.position);
        // The tap at (25, 0, 0) is refused too, yet the sphere stays selected, so the next tap
        // alone moves it.
        Play.Tap(device, new Vector3(25, 0, 0));
        device.Wait(1);
        Assert.Equal(start, player.transform.position);
        Assert.Equal(player, Selector.Instance.selectedSphere);

        var spot = new Vector3(-25, 10, 0);
        Play.Tap(device, spot);
        device.Wait(4);
        // Within 4 waits the sphere reaches the open spot to within 0.1.
        Assert.InRange(Vector3.Distance(player.transform.position, spot), 0f, 0.1f);
    }

    [Fact]
    public void SpheresBounceOffObstaclesAndPushEachOther()
    {
        var device = Play.Load("level1");
        var player = Play.Find<Sphere>("player sphere");
        var obstacle = GameObject.FindGameObjectsWithTag("Obstacle")[0].transform.position;
        player.SendMove(obstacle);
        device.Wait(20);
        // Sent straight at an obstacle, the sphere must end more than 2.5 from the obstacle's
        // centre.
        Assert.True(Vector3.Distance(player.transform.position, obstacle) > 2.5f);

        var neutral = Play.Find<Sphere>("neutral sphere");
        player.SendMove(neutral.transform.position);
        var before = neutral.transform.position;
        device.Wait(25);
        // A positive dot product means the neutral sphere moved along the direction from the
        // player to its old position, that is, away from the player.
        Assert.True(Vector3.Dot(neutral.transform.position - before, before - player.transform.position) > 0);
    }
}
