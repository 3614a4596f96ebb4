using System.Runtime.CompilerServices;
namespace ScourgeBringer;

struct BestiaryPageEntry {
    /// <summary>
    /// default(BestiaryPageEntry) skips this constructor and leaves every field zeroed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BestiaryPageEntry(int entryId) { }
}
