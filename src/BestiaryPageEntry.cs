using System.Runtime.CompilerServices;
namespace ScourgeBringer;

/// <summary>
/// One enemy of the computer's bestiary, as GameStates holds it: the entries run through the small
/// enemies, then the medium, the large ones and the bosses
/// </summary>
struct BestiaryPageEntry {
    public EnemySize Size;
    public int CatalogId;
    public BestiaryState State;
    public GameplayString Name;
    public GameplayString Description;

    /// <summary>
    /// default(BestiaryPageEntry) skips this constructor and leaves every field zeroed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BestiaryPageEntry(int entryId) {
        var sizes = Sizes;
        int size = 0;
        while (entryId >= sizes[size].Length)
            entryId -= sizes[size++].Length;
        Size = size == 3 ? EnemySize.Boss : (EnemySize)size;
        CatalogId = entryId;
        State = sizes[size][entryId];
        // Enemy keys come in name, description pairs; a boss has four keys, its description last
        Name = size == 3 ? GameplayString.Boss_NAME1 + 4 * entryId
            : (size == 0 ? GameplayString.SmallEnemy1_NAME : size == 1 ? GameplayString.MediumEnemy1_NAME : GameplayString.LargeEnemy1_NAME) + 2 * entryId;
        Description = Name + (size == 3 ? 3 : 1);
    }

    static BestiaryState[][] Sizes {
        get {
            var states = GameStates.Instance;
            return new[] { states.BestiarySmallEnemies, states.BestiaryMediumEnemies, states.BestiaryLargeEnemies, states.BestiaryBosses };
        }
    }

    /// <summary>
    /// Entries in the bestiary
    /// </summary>
    public static int Count {
        get {
            int count = 0;
            foreach (var size in Sizes)
                count += size.Length;
            return count;
        }
    }
}
