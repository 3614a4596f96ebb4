/*
 * Three families numbered 0 to 2, with None at 3.
 */
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
	enum EnemyFamily : int
	{
		Construct,
		Creature,
		Devil,
		None
	}
}
