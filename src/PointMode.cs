/// <summary>
/// Five modes, KeepOrbit (0) through Dead (4), in declaration order.
/// </summary>
public enum PointMode
{
    KeepOrbit,
    Move,
    Attack,
    Upgrade,
    Dead
}
