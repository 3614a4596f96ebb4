namespace ScourgeBringer;

/// <summary>
/// Boss portal states in order; Count is 4, the number of members before it.
/// </summary>
internal enum BossPortalState
{
	Hidden,
	PreAppearing,
	Appearing,
	Idle,
	Count
}
