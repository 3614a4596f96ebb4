namespace ScourgeBringer {
	/// <summary>
	/// The slashes of the GroundPound skill's pound, as SlashPool holds the combo's
	/// </summary>
	internal sealed class PoundSlashPool {
	}
}
