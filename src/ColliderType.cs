namespace ScourgeBringer;

/// <summary>
/// Collider kinds stored as sbyte, with values stepping by 8 from Empty at 0 to Wall at 32.
/// </summary>
internal enum ColliderType : sbyte
{
	Empty = 0,
	SoftWall = 8,
	Platform = 16,
	SoftPlatform = 24,
	Wall = 32
}
