namespace ScourgeBringer;

/// <summary>
/// Two bullet pool kinds, Player at zero and Enemy at one.
/// </summary>
internal enum BulletPoolType
{
	Player,
	Enemy
}
