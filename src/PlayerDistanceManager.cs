using FMOD.Studio;
using Microsoft.Xna.Framework;

namespace ScourgeBringer {
  /// <summary>
  /// Holds two distance buffers, one active and one in progress. Work is capped at 400 jobs per
  /// frame over a 1260-entry stack.
  /// </summary>
  internal sealed class PlayerDistanceManager {
    const bool _8ways = false;
    static PlayerDistanceManager _instance;

    int _activeBuffer;
    int _inProgressBuffer;
    short[][] _playerDistance;
    DistanceIteration[] _iterationStack;
    int _iterationRemaining;
    const int _stackSize = 1260;
    const int _maxJobPerFrame = 400;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    PlayerDistanceManager() {

    }

    public static PlayerDistanceManager Instance {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { if (_instance == null) _instance = new PlayerDistanceManager(); return _instance; }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void GetDirection(Vector2 position, RectangleCollider collider, out Vector2 direction, out Vector2 bestCornerDirection) {
      // Both outputs are always zero here.
      direction = Vector2.Zero;
      bestCornerDirection = Vector2.Zero;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void GetAntiDirection(Vector2 position, RectangleCollider collider, out Vector2 direction, out Vector2 bestCornerDirection) {
      // Both outputs are always zero here.
      direction = Vector2.Zero;
      bestCornerDirection = Vector2.Zero;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Reset() {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update(ColliderType[] collisions, Vector2 playerPosition) {

    }
  }
}
