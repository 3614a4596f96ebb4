namespace ScourgeBringer;

/// <summary>
/// Three bestiary states in rising order: None, Partial and Full.
/// </summary>
internal enum BestiaryState
{
	None,
	Partial,
	Full
}
