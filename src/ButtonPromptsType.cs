namespace ScourgeBringer;

/// <summary>
/// Button prompt styles for three controller families; PlayStation is the zero default.
/// </summary>
internal enum ButtonPromptsType
{
	PlayStation,
	Xbox,
	Nintendo
}
