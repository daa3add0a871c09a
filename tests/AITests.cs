/*
 * Drives the AI players of level1 and level2 through Play and the frame-stepping device, checking
 * which mode each AI picks for its strategy and what its spheres and points then do. Each test
 * loads its scene afresh with Play.Load, changes one input (a sphere's level, the strategy or a
 * point's position), waits simulated seconds and then reads the AI's Mode and the state of spheres
 * and points.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AITests
{
    /// <summary>
    /// Looks the AI up by an object name built from the user number, so Ai(2) finds "AI 2";
    /// Play.Find throws if no object of that name carries an AI.
    /// </summary>
    private static AI Ai(int user)
    {
        return Play.Find<AI>("AI " + user);
    }

    [Fact]
    public void DefensiveKeepsUpgradingWhileASphereIsBelowLevelThree()
    {
        var device = Play.Load("level1");
        var enemy = Play.Find<Sphere>("enemy sphere");
        // After forty seconds with the default strategy the AI is still upgrading and has raised
        // the sphere only to level 2; on level1 it adds no RandomMover.
        device.Wait(40);
        Assert.Equal(AIMode.KeepUpgrade, Ai(2).Mode);
        Assert.Equal(2, enemy.Level);
        Assert.Null(enemy.GetComponent<RandomMover>());
    }

    [Fact]
    public void DefensiveAtTopLevelDefendsASphereUnderThreat()
    {
        var device = Play.Load("level1");
        var enemy = Play.Find<Sphere>("enemy sphere");
        // With the sphere forced to level 3 and no enemy near, five seconds pass without the AI
        // choosing Defence.
        enemy.Level = 3;
        device.Wait(5);
        Assert.NotEqual(AIMode.Defence, Ai(2).Mode);

        var scout = Play.Points(1)[0];
        // Sending player 1's first point to four units left of the enemy sphere is the threat;
        // within eight seconds the AI must switch to Defence.
        scout.Start_Move(enemy.transform.position + new Vector3(-4, 0, 0));
        device.Wait(8);
        Assert.Equal(AIMode.Defence, Ai(2).Mode);
    }

    [Fact]
    public void OffensiveUpgradesUntilASphereReachesLevelTwoThenAttacks()
    {
        var device = Play.Load("level1");
        var enemy = Play.Find<Sphere>("enemy sphere");
        Ai(2).Strategy = AIStrategy.Offensive;
        device.Wait(3);
        Assert.Equal(AIMode.KeepUpgrade, Ai(2).Mode);
        // A pointsToUpgrade below 30 after three seconds shows that points have already gone into
        // the upgrade.
        Assert.True(enemy.pointsToUpgrade < 30);

        // Raising the level to 2 by hand meets the offensive goal, so the AI must turn to Attack
        // and send at least one of its points.
        enemy.Level = 2;
        device.Wait(3);
        Assert.Equal(AIMode.Attack, Ai(2).Mode);
        Assert.Contains(Play.Points(2), p => p.Mode == PointMode.Attack);
    }

    [Fact]
    public void RushAttacksFromTheStart()
    {
        var device = Play.Load("level1");
        Ai(2).Strategy = AIStrategy.Rush;
        // Rush must be attacking within four seconds, with no point of owner 2 sent to upgrade.
        device.Wait(4);
        Assert.Equal(AIMode.Attack, Ai(2).Mode);
        Assert.Contains(Play.Points(2), p => p.Mode == PointMode.Attack);
        Assert.DoesNotContain(Play.Points(2), p => p.Mode == PointMode.Upgrade);
    }

    [Fact]
    public void AnAIWithNoSpheresLeftSwitchesItselfOff()
    {
        var device = Play.Load("level2");
        device.Wait(1.5f);
        // The loop below puts the same player-1 point into the rush sphere thirty times; the
        // assertions expect that to leave AI 3 with no sphere, so it deactivates its own object,
        // drops to mode None and removes the lost sphere's RandomMover.
        GameMaster.Instance.CustomEnd = true;
        var rush = Play.Find<Sphere>("rush sphere");
        for (int i = 0; i < 30; i++) rush.PutPoint(Play.Points(1)[0]);
        device.Wait(1);
        Assert.False(Ai(3).gameObject.activeSelf);
        Assert.Equal(AIMode.None, Ai(3).Mode);
        Assert.Null(rush.GetComponent<RandomMover>());
    }

    [Fact]
    public void AISpheresWanderOnLevelTwo()
    {
        var device = Play.Load("level2");
        var enemy = Play.Find<Sphere>("enemy sphere");
        var start = enemy.transform.position;
        device.Wait(1);
        // On level2 an AI sphere gets a RandomMover at once and has left its start position after
        // six seconds.
        Assert.NotNull(enemy.GetComponent<RandomMover>());
        Assert.True(enemy.OnMove);
        device.Wait(5);
        Assert.NotEqual(start, enemy.transform.position);
    }

    [Fact]
    public void TheInfidelGroupLeavesInTurnSpreadAndHitsAnOwnedSphere()
    {
        var device = Play.Load("level2");
        var player = Play.Find<Sphere>("player sphere");
        // With the player spawner's MaxPoints at 0, the Hp check at the end reads what the infidel
        // group did to the sphere.
        player.spawner.MaxPoints = 0;
        var infidels = Host.LiveObjects.Select(go => go.GetComponent<InfidelPoint>()).Where(p => p != null).ToArray();
        Assert.Equal(20, infidels.Length);
        // At load only the first of the 20 infidel points moves and the last still waits; one
        // second later all have left, which is the departure in turn.
        Assert.True(infidels[0].OnMove);
        Assert.False(infidels[19].OnMove);
        device.Wait(1);
        Assert.All(infidels, p => Assert.True(p.OnMove));
        // Each destination lies within 7.1 units of (-15, -20, 0), and more than five are
        // distinct, so the group spreads around one target rather than stacking on one point.
        Assert.All(infidels, p => Assert.InRange(Vector3.Distance(p.DestinationPoint, new Vector3(-15, -20, 0)), 0f, 7.1f));
        Assert.True(infidels.Select(p => p.DestinationPoint).Distinct().Count() > 5);

        device.Wait(8);
        // Eight seconds later the group has hit the player sphere, leaving its Hp under 30.
        Assert.True(player.Hp < 30, "player Hp " + player.Hp);
    }
}
