using System.IO;
using System.Runtime.CompilerServices;

namespace ScourgeBringer;
/// <summary>
/// What a stored run keeps beside the progress: the run's random sequences and its level's drops
/// </summary>
struct RunState {
    /// <summary>
    /// The run's random sequence starts from the run's seed
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Reset() { Randomizer.Instance.Main = new Random(GameStates.Instance.Seed); }

    /// <summary>
    /// BinaryReader reads values back in the order they were written, so Load must mirror Save's
    /// field order for each saveVersion.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Load(BinaryReader reader, int saveVersion) {
        Randomizer.Instance.Main.LoadStates(reader);
        // The level's drops, when the stored run has them
        if (reader.BaseStream.Position < reader.BaseStream.Length)
            DropRunState.LoadLevel(reader);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Save(BinaryWriter writer) {
        Randomizer.Instance.Main.SaveStates(writer);
        DropRunState.SaveLevel(writer, Level.Rooms);
    }
}
