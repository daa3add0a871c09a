/// <summary>
/// Four values; None comes first, so it is the zero default.
/// </summary>
public enum AIMode
{
  None,
  KeepUpgrade,
  Defence,
  Attack
}
