namespace ScourgeBringer
{
    /// <summary>
    /// Number of enemies of each size the bestiary holds, within its order arrays (11, 6, 7 and 7)
    /// </summary>
    enum SmallEnemyType
    {
        MaxEnemy = 11
    }

    enum MediumEnemyType
    {
        MaxEnemy = 6
    }

    enum LargeEnemyType
    {
        MaxEnemy = 7
    }

    enum BossEnemyType
    {
        MaxEnemy = TextureManager.BossesCount
    }
}
