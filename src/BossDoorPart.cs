namespace ScourgeBringer;

/// <summary>
/// Parts of the boss door; Count is 6, the number of members before it.
/// </summary>
internal enum BossDoorPart
{
	Background,
	Top,
	Left,
	Right,
	Door,
	Runes,
	Count
}
