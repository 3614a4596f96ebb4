namespace ScourgeBringer
{
    /// <summary>
    /// Number of enemies of each size the bestiary holds, as many as the catalogue has (within its order
    /// arrays of 11, 6, 7 and 7)
    /// </summary>
    enum SmallEnemyType
    {
        MaxEnemy = 4
    }

    enum MediumEnemyType
    {
        MaxEnemy = 2
    }

    enum LargeEnemyType
    {
        MaxEnemy = 2
    }

    enum BossEnemyType
    {
        MaxEnemy = TextureManager.BossesCount
    }
}
