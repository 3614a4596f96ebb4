namespace ScourgeBringer;

/// <summary>
/// Dialog kinds; Count is 6, the number of members before it.
/// </summary>
internal enum DialogType
{
	Merchant,
	Hub,
	Drone,
	Help,
	Merchant2,
	Merchant3,
	Count
}
