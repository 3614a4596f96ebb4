/*
 * Enumerates AI movement patterns; FollowingPlayer is value zero, the default.
 */
namespace ScourgeBringer;

internal enum AIMoveType
{
	FollowingPlayer,
	FollowingEnemy,
	NotMoving,
	Teleporting,
	RandomlyMoving,
	StayingOnWall,
	Bouncing,
	FollowingAllWalls
}
