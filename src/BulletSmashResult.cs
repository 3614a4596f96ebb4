namespace ScourgeBringer;

/// <summary>
/// Outcome of a bullet smash: None is zero, then Cancel and Smash.
/// </summary>
internal enum BulletSmashResult
{
	None,
	Cancel,
	Smash
}
