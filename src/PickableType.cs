namespace ScourgeBringer
{
    /// <summary>
    /// Things the level places in a room to be picked up
    /// </summary>
    enum PickableType
    {
        GreedBossStele1,
        GreedBossStele2,
        GreedBossStele3,
        GreedBossStele4
    }
}
