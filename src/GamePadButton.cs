/*
 * Buttons take values 0 to 15; Count is set to 16, the same value as Unknown.
 */
namespace ScourgeBringer
{
	enum GamePadButton : int
	{
		A,
		B,
		X,
		Y,
		RB,
		LB,
		RT,
		LT,
		RS,
		LS,
		Up,
		Down,
		Left,
		Right,
		Start,
		Back,
		Unknown,
		Count = 16
	}
}
