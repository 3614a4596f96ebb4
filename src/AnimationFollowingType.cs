namespace ScourgeBringer;

/// <summary>
/// Enumerates which axes an animation follows: none, X, Y or both.
/// </summary>
internal enum AnimationFollowingType
{
	None,
	X,
	Y,
	XAndY
}
