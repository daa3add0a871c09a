/*
 * Checks how hits change a sphere's Hp, level and owner in the level1 scene, and how a level is
 * won or lost. Hit calls PutPoint directly without moving any point, so each hit's effect can be
 * asserted at once; timed waits then cover the capture, win and loss sequences, with sounds read
 * from Host.Events.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WinLoseTests
{
    /// <summary>
    /// Calls PutPoint the given number of times with the same point, so one point stands for many
    /// hits.
    /// </summary>
    private static void Hit(Sphere sphere, Point by, int times)
    {
        for (int i = 0; i < times; i++) sphere.PutPoint(by);
    }

    [Fact]
    public void ASphereLosesHpThenALevelAndKeepsItsOwner()
    {
        var device = Play.Load("level1");
        var player = Play.Find<Sphere>("player sphere");
        device.Wait(1.5f);
        var enemy = Play.Find<Sphere>("enemy sphere");
        player.Level = 2;
        device.Wait(1);
        // At level 2, 29 hits leave Hp 1; the 30th drops the sphere to level 1 while owner 1 keeps
        // it.
        Hit(player, Play.Spawn(enemy), 29);
        Assert.Equal(2, player.Level);
        Assert.Equal(1, player.Hp);

        Hit(player, Play.Spawn(enemy), 1);
        Assert.Equal(1, player.Level);
        Assert.Equal(1, player.spawner.Owner);
        Assert.Contains("sound downgrade", Host.Events);
    }

    [Fact]
    public void AnEnemySphereTakenGoesNeutralThenToTheAttacker()
    {
        var device = Play.Load("level1");
        device.Wait(1.5f);
        var enemy = Play.Find<Sphere>("enemy sphere");
        var mine = Play.Points(1)[0];
        // Set before the hits; the next test, without it, sees the same 30 hits win the level and
        // leave it.
        GameMaster.Instance.CustomEnd = true;

        Hit(enemy, mine, 30);
        Assert.Equal(0, enemy.spawner.Owner);
        Assert.False(enemy.spawner.enabled);
        // A second 30 hits straight away leave the sphere neutral; only after the 5-unit wait do
        // another 30 give it to owner 1, re-enabled at level 1.
        Hit(enemy, mine, 30);
        Assert.Equal(0, enemy.spawner.Owner);

        device.Wait(5);
        Hit(enemy, mine, 30);
        Assert.Equal(1, enemy.spawner.Owner);
        Assert.True(enemy.spawner.enabled);
        Assert.Equal(1, enemy.Level);
        device.Wait(3);
        Assert.Equal("1 1", enemy.SphereRenderer.sprite.name);
        Assert.NotEmpty(enemy.GetPoints());
    }

    [Fact]
    public void TakingTheLastEnemySphereWinsAndReturnsToTheMenu()
    {
        var device = Play.Load("level1");
        device.Wait(1.5f);
        var enemy = Play.Find<Sphere>("enemy sphere");
        Hit(enemy, Play.Points(1)[0], 30);

        Assert.Contains("sound win", Host.Events);
        // A win stores 1 in PlayerPrefs under the level's name.
        Assert.Equal(1, PlayerPrefs.GetInt("level1"));
        device.Wait(1.5f);
        Assert.True(Play.Find<Sphere>("player sphere").transform.localScale.x > 1.1f);
        device.Wait(2);
        // The scene is still level1 3.5 after the win (1.5 + 2) and the menu by 4.5.
        Assert.Equal("level1", Application.loadedLevelName);
        device.Wait(1);
        Assert.Equal("menu", Application.loadedLevelName);
    }

    [Fact]
    public void LosingTheLastOwnSphereZoomsOutFadesAndReloadsTheLevel()
    {
        var device = Play.Load("level1");
        // Three pinches before the loss; the check after it needs the orthographic size above 9.
        for (int i = 0; i < 3; i++) device.Pinch(640, 360, 100, 400);
        device.Wait(1.5f);
        var player = Play.Find<Sphere>("player sphere");
        var enemy = Play.Find<Sphere>("enemy sphere");
        Hit(player, Play.Spawn(enemy), 30);

        Assert.Contains("sound loose", Host.Events);
        device.Wait(1);
        Assert.True(Camera.main.orthographicSize > 9);
        device.Wait(2);
        Assert.True(player.GlowRenderer.color.a < 0.5f);
        device.Wait(1.5f);
        // A different player sphere instance shows the level was reloaded, 4.5 after the last hit.
        Assert.NotSame(player, Play.Find<Sphere>("player sphere"));
        Assert.Equal("level1", Application.loadedLevelName);
    }
}
