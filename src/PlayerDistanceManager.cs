/*
 * Keeps, for each collider cell of the current room, the number of 4-way steps from that cell to
 * the player, so callers can step toward or away from the player around walls. Update builds this
 * grid with a breadth-first flood from the player's cell that skips Wall and SoftWall cells. It
 * processes at most _maxJobPerFrame cells per call, so one pass can span several frames. Two
 * buffers alternate: Distance reads the last finished pass while the other is filled, and they
 * swap when the queue empties. GetDirection and GetAntiDirection read that finished grid through
 * Best, which compares a cell's four neighbours.
 */
using FMOD.Studio;
using Microsoft.Xna.Framework;

namespace ScourgeBringer {
  internal sealed class PlayerDistanceManager {
    const bool _8ways = false;
    static PlayerDistanceManager _instance;

    /// <summary>
    /// Index of the buffer that queries read. After every finished pass _inProgressBuffer is 1 -
    /// _activeBuffer; they start as 0 and 1.
    /// </summary>
    int _activeBuffer;
    int _inProgressBuffer;
    /// <summary>
    /// Both buffers are flat arrays indexed y * RoomColliderWidth + x, so RoomColliderWidth *
    /// RoomColliderHeight must not exceed _stackSize.
    /// </summary>
    short[][] _playerDistance;
    /// <summary>
    /// A cell is queued only when its distance is first set, so one pass queues each reachable cell
    /// at most once and _stackSize entries can hold a whole grid.
    /// </summary>
    DistanceIteration[] _iterationStack;
    /// <summary>
    /// Tail of the queue: how many cells the current pass has queued. 0 means no pass is running,
    /// and the next Update starts one.
    /// </summary>
    int _iterationRemaining;
    const int _stackSize = 1260;
    /// <summary>
    /// A pass that reaches all 1260 cells therefore needs four Update calls, handling 400, 400, 400
    /// and 60 cells.
    /// </summary>
    const int _maxJobPerFrame = 400;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    PlayerDistanceManager() {
      _playerDistance = new short[][] { new short[_stackSize], new short[_stackSize] };
      _iterationStack = new DistanceIteration[_stackSize];
      _inProgressBuffer = 1;
      // Both buffers start at -1, so every query answers unknown until the first pass finishes.
      Reset();
    }

    /// <summary>
    /// Where the pass reads next in the stack, used as a queue: each cell goes in once a pass.
    /// </summary>
    int _iterationHead;

    /// <summary>
    /// Steps to the player from a collider cell, by the last finished pass; -1 unknown or walled.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    short Distance(int x, int y) {
      // Off-grid cells answer -1 like walls, so Best ignores neighbours past the edge.
      if (x < 0 || y < 0 || x >= Room.RoomColliderWidth || y >= Room.RoomColliderHeight) return -1;
      return _playerDistance[_activeBuffer][y * Room.RoomColliderWidth + x];
    }

    /// <summary>
    /// The way, one cell, from a point to the neighbour cell nearest the player (farthest when
    /// away), and the same from the collider's corner that has the best neighbour.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void Direction(Vector2 position, RectangleCollider collider, bool away, out Vector2 direction, out Vector2 bestCornerDirection) {
      short best;
      // The point's own best neighbour fills both outputs. A corner replaces bestCornerDirection
      // only when its neighbour is strictly better than every result so far.
      direction = Best(position, away, out best);
      bestCornerDirection = direction;
      if (collider == null) return;
      var bounds = collider.Bounds;
      for (int i = 0; i < 4; i++) {
        // i from 0 to 3 gives top-left, top-right, bottom-left and bottom-right. Right - 1 and
        // Bottom - 1 keep the corner inside the rectangle rather than on the next cell's edge.
        var corner = new Vector2(i % 2 == 0 ? bounds.Left : bounds.Right - 1, i < 2 ? bounds.Top : bounds.Bottom - 1);
        short distance;
        var cornerDirection = Best(corner, away, out distance);
        if (distance >= 0 && (best < 0 || (away ? distance > best : distance < best))) {
          best = distance;
          bestCornerDirection = cornerDirection;
        }
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    Vector2 Best(Vector2 position, bool away, out short best) {
      // Floor, not a cast, so a point just left of or above the grid maps to cell -1 and is
      // rejected; truncation would give 0 instead.
      int x = (int)System.Math.Floor(position.X / Room.ColliderSize), y = (int)System.Math.Floor(position.Y / Room.ColliderSize);
      var direction = Vector2.Zero;
      best = -1;
      for (int i = 0; i < 4; i++) {
        // Neighbours are tried left, right, up, down, and equal distances are skipped, so ties
        // keep the first one tried. The cell itself is not compared; with no known neighbour the
        // direction stays zero and best stays -1.
        int dx = i == 0 ? -1 : i == 1 ? 1 : 0, dy = i == 2 ? -1 : i == 3 ? 1 : 0;
        short distance = Distance(x + dx, y + dy);
        if (distance < 0 || (best >= 0 && (away ? distance <= best : distance >= best))) continue;
        best = distance;
        direction = new Vector2(dx, dy);
      }
      return direction;
    }

    public static PlayerDistanceManager Instance {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { if (_instance == null) _instance = new PlayerDistanceManager(); return _instance; }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void GetDirection(Vector2 position, RectangleCollider collider, out Vector2 direction, out Vector2 bestCornerDirection) {
      Direction(position, collider, false, out direction, out bestCornerDirection);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void GetAntiDirection(Vector2 position, RectangleCollider collider, out Vector2 direction, out Vector2 bestCornerDirection) {
      Direction(position, collider, true, out direction, out bestCornerDirection);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Reset() {
      // Clears both buffers and drops any pass in progress, so the next Update starts over from
      // the player.
      System.Array.Fill(_playerDistance[0], (short)-1);
      System.Array.Fill(_playerDistance[1], (short)-1);
      _iterationRemaining = 0;
      _iterationHead = 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update(ColliderType[] collisions, Vector2 playerPosition) {
      // A pass spreads from the player's cell, breadth first through the cells walls leave free,
      // at most _maxJobPerFrame cells a frame; a finished pass becomes the one read.
      if (_iterationRemaining == 0) {
        System.Array.Fill(_playerDistance[_inProgressBuffer], (short)-1);
        // The player cell is clamped into the grid so an off-grid player still seeds a valid
        // start. The byte casts need both grid dimensions to be at most 256.
        int x = System.Math.Clamp((int)System.Math.Floor(playerPosition.X / Room.ColliderSize), 0, Room.RoomColliderWidth - 1);
        int y = System.Math.Clamp((int)System.Math.Floor(playerPosition.Y / Room.ColliderSize), 0, Room.RoomColliderHeight - 1);
        _iterationStack[0] = new DistanceIteration { X = (byte)x, Y = (byte)y, Distance = 0 };
        // The start cell gets 0 without a wall check.
        _playerDistance[_inProgressBuffer][y * Room.RoomColliderWidth + x] = 0;
        _iterationHead = 0;
        _iterationRemaining = 1;
      }
      var distances = _playerDistance[_inProgressBuffer];
      // Breadth-first order means each cell receives its shortest step count the first time it is
      // reached.
      for (int job = 0; job < _maxJobPerFrame && _iterationHead < _iterationRemaining; job++) {
        var cell = _iterationStack[_iterationHead++];
        for (int i = 0; i < 4; i++) {
          int x = cell.X + (i == 0 ? -1 : i == 1 ? 1 : 0), y = cell.Y + (i == 2 ? -1 : i == 3 ? 1 : 0);
          if (x < 0 || y < 0 || x >= Room.RoomColliderWidth || y >= Room.RoomColliderHeight) continue;
          int index = y * Room.RoomColliderWidth + x;
          // A cell that already has a distance in this pass is skipped; this is what keeps the
          // queue within _stackSize.
          if (distances[index] >= 0 || collisions[index] == ColliderType.Wall || collisions[index] == ColliderType.SoftWall) continue;
          distances[index] = (short)(cell.Distance + 1);
          _iterationStack[_iterationRemaining++] = new DistanceIteration { X = (byte)x, Y = (byte)y, Distance = distances[index] };
        }
      }
      // While cells remain, the active buffer keeps serving the previous finished pass.
      if (_iterationHead < _iterationRemaining) return;
      // Swap: the finished grid becomes readable, and the old one is refilled with -1 when the
      // next pass begins.
      _activeBuffer = _inProgressBuffer;
      _inProgressBuffer = 1 - _activeBuffer;
      _iterationRemaining = 0;
    }
  }
}
