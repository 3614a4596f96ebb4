using System.IO;
using System.Runtime.CompilerServices;

namespace ScourgeBringer;
struct RunState {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Reset() { }

    /// <summary>
    /// BinaryReader reads values back in the order they were written, so Load must mirror Save's
    /// field order for each saveVersion.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Load(BinaryReader reader, int saveVersion) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Save(BinaryWriter writer) { }
}
