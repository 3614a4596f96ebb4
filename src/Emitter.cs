/*
 * Three int enums for emitter results, rotation symmetry and fire direction, each starting at 0,
 * which is also its default value.
 */
using Microsoft.Xna.Framework;


namespace ScourgeBringer
{
	enum EmitterResultType : int
	{
		NoEvent,
		Fired,
		StartedBurst,
		FinishedBurst
	}

	enum EmitterRotationType : int
	{
		None,
		XSymmetry,
		YSymmetry,
		XYSymetry,
		FollowPlayer
	}

	enum EmitterFireDirection : int
	{
		Unidirectional,
		Omnidirectional,
		PlayerDirection,
		StaticOmnidirectional,
		ForcedPlayerDirection,
		StaticUnidirectional,
	}
}
