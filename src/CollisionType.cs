namespace ScourgeBringer;

/// <summary>
/// Kinds of collision body: Player, PlayerIgnoringFloor, Enemy and Drop, from zero.
/// </summary>
internal enum CollisionType
{
	Player,
	PlayerIgnoringFloor,
	Enemy,
	Drop
}
