using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;

namespace ScourgeBringer;

struct SpawnSequence {
    public EnemySize Size;
    public int Id;
    /// <summary>
    /// Where the enemy appears, in pixels in the room
    /// </summary>
    public Vector2 Position;
    public int Wave;
    /// <summary>
    /// Seconds from the start of its wave (or from entering the room, for timed spawns)
    /// </summary>
    public float TimeBeforeSpawn;

    /// <summary>
    /// No parameter has a default, so every spawn must state size, id, position, wave and
    /// timeBeforeSpawn.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SpawnSequence(EnemySize size, int id, Vector2 position, int wave, float timeBeforeSpawn) {
        Size = size;
        Id = id;
        Position = position;
        Wave = wave;
        TimeBeforeSpawn = timeBeforeSpawn;
    }
}
