/*
 * Bit flags with one bit per side, so West | North is 5.
 */
using System;

namespace ScourgeBringer
{
	[Flags]
	enum DoorType : int
	{
		None = 0,
		West = 1,
		East = 2,
		North = 4,
		South = 8
	}
}
