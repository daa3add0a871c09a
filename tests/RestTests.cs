/*
 * Checks small shared pieces: MonoSingleton lookup and initialisation, the value Log.Assert
 * returns, and the joystick's angle conversion.
 */
using UnityEngine;
using Xunit;

public class RestTests
{
    /// <summary>
    /// Counts how often Init runs, so the test can tell a made instance from one placed in the
    /// scene.
    /// </summary>
    public class Counter : MonoSingleton<Counter>
    {
        public int Inits;

        public override void Init()
        {
            Inits++;
        }
    }

    [Fact]
    public void ASingletonIsFoundInTheSceneOrMadeAndInitialised()
    {
        Play.Load("menu");
        var made = Counter.Instance;
        Assert.Equal(1, made.Inits);
        Assert.Same(made, Counter.Instance);

        Play.Load("menu");
        var placed = new GameObject("placed").AddComponent<Counter>();
        Assert.Same(placed, Counter.Instance);
        // A component placed in the scene becomes Instance without Init being run on it.
        Assert.Equal(0, placed.Inits);
    }

    [Fact]
    public void LogAssertTellsWhetherTheCheckFailed()
    {
        Assert.True(Log.Assert(false, "{0} points", 3));
        Assert.False(Log.Assert(true, "never shown"));
    }

    [Fact]
    public void AJoysticksAngleRunsFromUpClockwise()
    {
        var joystick = new MovingJoystick { joystickAxis = new Vector2(1, 0) };
        // (1, 0) gives 90 and (0, -1) with false gives PI, so the angle runs clockwise from up, in
        // degrees by default and radians when false is passed.
        Assert.Equal(90, joystick.Axis2Angle(), 3);
        joystick.joystickAxis = new Vector2(0, -1);
        Assert.Equal(Mathf.PI, joystick.Axis2Angle(false), 3);
    }
}
