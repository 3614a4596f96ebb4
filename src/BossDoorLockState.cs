namespace ScourgeBringer;

/// <summary>
/// Boss door lock states and overlays; Count is 11, the number of members before it.
/// </summary>
internal enum BossDoorLockState
{
	NoLock,
	NoLockHit,
	Locked,
	LockedHit,
	Unlocking,
	Unlocked,
	UnlockedHit,
	Opening,
	Open,
	SingleLockOverlay,
	TwoLocksOverlay,
	Count
}
