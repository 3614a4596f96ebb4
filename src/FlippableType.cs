/*
 * None is 0, the default value, then MoveDirection is 1 and AttackDirection is 2.
 */
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
	enum FlippableType : int
	{
		None,
		MoveDirection,
		AttackDirection
	}
}
