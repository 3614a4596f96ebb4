/*
 * Wraps an EmitterResultType with one shared instance per outcome, built once by the static
 * constructor; the private constructor leaves callers only these four values, told apart by Type.
 */
using System.Runtime.CompilerServices;

namespace ScourgeBringer;
struct EmitterResult {
    public static readonly EmitterResult NoEvent;
    public static readonly EmitterResult Fired;
    public static readonly EmitterResult StartedBurst;
    public static readonly EmitterResult FinishedBurst;

    public readonly EmitterResultType Type;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private EmitterResult(EmitterResultType type) { Type = type; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static EmitterResult() {
        NoEvent = new EmitterResult(EmitterResultType.NoEvent);
        Fired = new EmitterResult(EmitterResultType.Fired);
        StartedBurst = new EmitterResult(EmitterResultType.StartedBurst);
        FinishedBurst = new EmitterResult(EmitterResultType.FinishedBurst);
    }
}
