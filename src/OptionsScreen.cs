/*
 * Framerate choices run from 0 to 6 with Uncapped last; fullscreen modes are Yes 0, Borderless 1
 * and No 2.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

using MonoGameLibrary.Font;

namespace ScourgeBringer
{
	enum FramerateType : int
	{
		Vsync,
		Sixty,
		SeventyFive,
		OneHundredFortyFour,
		OneHundredSixtyFive,
		TwoHundredForty,
		Uncapped
	}

	enum FullscreenType : int
	{
		Yes,
		Borderless,
		No
	}
}
