/*
 * Enumerates AI movement states; Waiting is value zero, so it is the default.
 */
namespace ScourgeBringer;

internal enum AIMoveState
{
	Waiting,
	Moving,
	MovingToCenter,
	Following,
	Avoiding,
	Turning,
	Disappearing,
	Appearing,
	Hiding,
	None
}
