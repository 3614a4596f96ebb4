namespace ScourgeBringer;

/// <summary>
/// Layers characters draw on, from Gameplay at zero through Feedback at three.
/// </summary>
internal enum CharDrawLayer
{
	Gameplay,
	Menus,
	Settings,
	Feedback
}
