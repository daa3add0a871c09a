/// <summary>
/// Three modes: None (0), Zoom (1) and Move (2).
/// </summary>
public enum TMode
{
    None,
    Zoom,
    Move
}
