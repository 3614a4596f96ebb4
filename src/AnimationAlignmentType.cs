namespace ScourgeBringer;

/// <summary>
/// Enumerates how an animation is aligned; AnimationBased is the zero default.
/// </summary>
internal enum AnimationAlignmentType
{
	AnimationBased,
	DontMove,
	HorizontallyToPlayer,
	VerticallyToPlayer,
	ZoningAvoidPlayer,
	ZoningTowardPlayer,
	ZoningRandom
}
