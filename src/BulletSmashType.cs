namespace ScourgeBringer;

/// <summary>
/// How a bullet can be smashed: None, Cancellable or Smashable, from zero.
/// </summary>
internal enum BulletSmashType
{
	None,
	Cancellable,
	Smashable
}
