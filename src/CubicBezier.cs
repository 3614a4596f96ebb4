/*
 * Declares a static class named CubicBezier with no members.
 */
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
	static class CubicBezier
	{

	}
}
