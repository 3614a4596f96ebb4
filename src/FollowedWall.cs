/*
 * None is 0, the default value; the four sides follow from North to West.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace ScourgeBringer
{
	enum FollowedWall : int
	{
		None,
		North,
		East,
		South,
		West
	}
}
