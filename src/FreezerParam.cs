/*
 * None is 0, the default value, then VeryLong, Long and Short are 1 to 3.
 */
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
	enum FreezerParam : int
	{
		None,
		VeryLong,
		Long,
		Short
	}
}
