namespace ScourgeBringer
{
    /// <summary>
    /// What a thing hits as: an ordinary enemy or boss, the player's side, or enemy bullets
    /// </summary>
    enum HitKind
    {
        Normal,
        Player,
        EnemyBullets
    }
}
