namespace ScourgeBringer;

/// <summary>
/// Chest states; Count is 5, and None sits after it at 6.
/// </summary>
internal enum ChestState
{
	Idle,
	Activating,
	Activated,
	Opening,
	Opened,
	Count,
	None
}
