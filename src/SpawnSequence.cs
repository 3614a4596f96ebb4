using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace ScourgeBringer;
struct SpawnSequence {
    /// <summary>
    /// No parameter has a default, so every spawn must state size, id, position, wave and
    /// timeBeforeSpawn.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SpawnSequence(EnemySize size, int id, Vector2 position, int wave, float timeBeforeSpawn) { }
}
