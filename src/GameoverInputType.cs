/*
 * None is 0, the default value, and Continue is 5.
 */
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
	enum GameoverInputType : int
	{
		None,
		Left,
		Right,
		Up,
		Down,
		Continue
	}
}
