using System.Runtime.CompilerServices;

namespace ScourgeBringer;
struct EmitterResult {
    [MethodImpl(MethodImplOptions.NoInlining)]
    private EmitterResult(EmitterResultType type) { }

    /// <summary>
    /// Runs once, before the first static member use or explicit constructor call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static EmitterResult() {
    }
}
