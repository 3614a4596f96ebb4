namespace ScourgeBringer {
  /// <summary>
  /// Values shared by every special tile
  /// </summary>
  internal static class SpecialTile {
    /// <summary>
    /// No particle, and no weapon
    /// </summary>
    public const int NoParticleId = -1;
    /// <summary>
    /// Seconds a flippable trap stays on each side; the sign gives the first side
    /// </summary>
    public const float FlippableTrapTime = 1f;
  }
}
