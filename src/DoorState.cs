/*
 * States take values 0 to 6; Count is 7, and None, which comes after Count, is 8.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ScourgeBringer
{
	enum DoorState : int
	{
		Opening,
		ClosingBlinkingRed,
		ClosingBlinkingGreen,
		Opened,
		ClosedRed,
		ClosedGreen,
		ClosedBlinkingGreen,
		Count,
		None
	}
}
