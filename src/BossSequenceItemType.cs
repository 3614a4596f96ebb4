namespace ScourgeBringer;

/// <summary>
/// Kinds of boss sequence item, from SingleFrame to the three collider kinds.
/// </summary>
internal enum BossSequenceItemType
{
	SingleFrame,
	Start,
	Stop,
	Fire,
	Particle,
	Sound,
	WeakspotCollider,
	AttackCollider,
	WallCollider
}
