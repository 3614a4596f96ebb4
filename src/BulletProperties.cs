using System.Runtime.CompilerServices;

namespace ScourgeBringer;
struct BulletProperties {
    /// <summary>
    /// NoInlining keeps each method a separate call with its own stack frame.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Load(System.IO.BinaryReader reader) { }
}
