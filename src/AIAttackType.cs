/*
 * Enumerates enemy AI attack behaviours; NotAttacking is value zero, the default.
 */
namespace ScourgeBringer;

internal enum AIAttackType
{
	NotAttacking,
	FiringRandomly,
	ExplodingOnContact,
	FiringOnSight,
	AttackOnContact,
	ExplodingOnSight
}
