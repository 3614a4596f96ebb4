/*
 * Declares a static class named PointExtensions with no members.
 */
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
	static class PointExtensions 
	{
		
	}
}
