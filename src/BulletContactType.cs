namespace ScourgeBringer;

/// <summary>
/// What a bullet touched: Wall is zero, then Enemy, Air and Special.
/// </summary>
internal enum BulletContactType
{
	Wall,
	Enemy,
	Air,
	Special
}
