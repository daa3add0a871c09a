/// <summary>
/// Three values; Defensive is first, so it is the zero default.
/// </summary>
public enum AIStrategy
{
	Defensive,
	Offensive,
	Rush,
}
