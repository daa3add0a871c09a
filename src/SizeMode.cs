/// <summary>
/// A sphere's resize state: None is its resting size, SizeDown and SizeUp the two halves of a level
/// change.
/// </summary>
public enum SizeMode
{
    None,
    SizeDown,
    SizeUp
}
