/// <summary>
/// Eight steps, Start (0) through SphereMove (7), in declaration order.
/// </summary>
public enum TutorMode
{
    Start,
    MoveScreen,
    Zoom,
    Select,
    Move,
    Conquer,
    Upgrade,
    SphereMove
}
