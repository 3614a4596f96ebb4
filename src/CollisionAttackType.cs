namespace ScourgeBringer;

/// <summary>
/// Collision attack kinds; None is 5 and NoneEnemy 6, with Charge last at 7.
/// </summary>
internal enum CollisionAttackType
{
	CloseRangeSlash,
	CloseRangeSmash,
	CloseRangeOther,
	Bullet,
	Laser,
	None,
	NoneEnemy,
	Charge
}
