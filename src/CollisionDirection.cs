namespace ScourgeBringer;

/// <summary>
/// Collision axis: None is zero, then X and Y.
/// </summary>
internal enum CollisionDirection
{
	None,
	X,
	Y
}
