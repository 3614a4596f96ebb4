namespace ScourgeBringer;

/// <summary>
/// Enumerates action prompt kinds, with None placed last rather than at zero.
/// </summary>
internal enum ActionPromptType
{
	Select,
	Cancel,
	Option,
	Option2,
	None
}
