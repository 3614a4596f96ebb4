namespace ScourgeBringer;

/// <summary>
/// Two boss collider kinds: WeakSpot is zero and Attack is one.
/// </summary>
internal enum BossColliderType
{
	WeakSpot,
	Attack
}
