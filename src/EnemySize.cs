/*
 * Small, Medium and Large are 0 to 2; Count is 3, and Boss follows it at 4.
 */
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
	enum EnemySize : int
	{
		Small,
		Medium,
		Large,
		Count,
		Boss
	}
}
