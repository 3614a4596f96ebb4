namespace ScourgeBringer;

/// <summary>
/// Dialog portraits; Count is 7, the number of members before it.
/// </summary>
internal enum DialogPortrait
{
	Merchant,
	HubDudeSleeping,
	Drone,
	HubDude,
	Help,
	Merchant2,
	Merchant3,
	Count
}
