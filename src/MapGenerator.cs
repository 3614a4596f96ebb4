using System.IO;

namespace ScourgeBringer {
  internal struct RoomCoord {
    /// <summary>
    /// Distance starts at -1, meaning the room has not been reached yet.
    /// </summary>
    public int X, Y, Distance;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public RoomCoord(int x, int y) { X = x; Y = y; Distance = -1; }
  }
  internal sealed class MapGenerator {

    public static bool DebugLevel;
    public const string FileName = "MapCatalog";
    static MapGenerator _instance;

    public const int MaxLevelSize = 40;
    public const int MinLevelSize = 4;

    float[] _twoDoorsChance;
    float[] _threeDoorsChance;
    float[] _fourDoorsChance;
    float[] _twoDoorsInitChance;
    float[] _threeDoorsInitChance;
    float[] _fourDoorsInitChance;
    float[] _chanceToAvoidNeighbors;
    float[] _chanceToTunnel;
    float[] _chanceToRandomSpecial;
    bool[] _randomizeStack;

    RoomType[,] _roomTypes;
    DoorType[,] _roomConnections;
    bool[,] _roomExplored;
    int[,] _distanceFromSpawn;

    const int _maxIterations = 40;
    RoomCoord[] _iterationStack;
    int _currentIterationPointer;

    int _currentMapSize;

    DoorType[] _possibleDoors;
    int _possibleDoorsCount;

    const int _maxDeadEnds = 30;
    RoomCoord[] _deadEnds;
    int _deadEndsCount;

    /// <summary>
    /// Boss, backup and secret lists are sized to the iteration limit, so each holds at most one
    /// entry per iteration.
    /// </summary>
    const int _maxBossRooms = _maxIterations;
    RoomCoord[] _bossRooms;
    int _bossRoomsCount;

    const int _maxBackupRooms = _maxIterations;
    RoomCoord[] _backupRooms;
    int _backupRoomsCount;

    const int _maxSecretRooms = _maxIterations;
    RoomCoord[] _secretRooms;
    int _secretRoomsCount;

    int _minX, _maxX, _minY, _maxY;

    int _width, _height, _spawnX, _spawnY;
    Random _random;

    /// <summary>
    /// Dead ends left after the mini-boss, shop and upgrade rooms may become one of these.
    /// </summary>
    static readonly RoomType[] _randomSpecials = { RoomType.MiniBoss, RoomType.Shop, RoomType.Upgrade, RoomType.Challenge, RoomType.Sink };

    /// <summary>
    /// Grid size of the last map. Its rooms lie within Width x Height from the top-left corner;
    /// the arrays are MaxLevelSize on each side and Empty beyond.
    /// </summary>
    public int Width {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _width; }
    }
    public int Height {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _height; }
    }
    public int SpawnX {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _spawnX; }
    }
    public int SpawnY {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _spawnY; }
    }
    /// <summary>
    /// Indexed [x, y]; North is y - 1. Empty cells are RoomType.Empty.
    /// </summary>
    public RoomType[,] RoomTypes {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _roomTypes; }
    }
    /// <summary>
    /// Each door is set on both rooms it joins.
    /// </summary>
    public DoorType[,] RoomConnections {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _roomConnections; }
    }

    /// <summary>
    /// All map randomness comes from this one generator, e.g. the run's seeded one.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetRandom(Random random) { _random = random; }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Load(BinaryReader reader) {
      // Layout: f32 level count (->int), then per level (1-based level - 1) 9 x f32 chances:
      // two, three, four doors, two, three, four doors at the spawn, avoid neighbours, tunnel,
      // random special; then u8 bool randomize stack. A door-count chance is the share of rooms
      // with that many doors; the rest get one door.
      int count = (int)reader.ReadSingle();
      _twoDoorsChance = new float[count];
      _threeDoorsChance = new float[count];
      _fourDoorsChance = new float[count];
      _twoDoorsInitChance = new float[count];
      _threeDoorsInitChance = new float[count];
      _fourDoorsInitChance = new float[count];
      _chanceToAvoidNeighbors = new float[count];
      _chanceToTunnel = new float[count];
      _chanceToRandomSpecial = new float[count];
      _randomizeStack = new bool[count];
      for (int i = 0; i < count; i++) {
        _twoDoorsChance[i] = reader.ReadSingle();
        _threeDoorsChance[i] = reader.ReadSingle();
        _fourDoorsChance[i] = reader.ReadSingle();
        _twoDoorsInitChance[i] = reader.ReadSingle();
        _threeDoorsInitChance[i] = reader.ReadSingle();
        _fourDoorsInitChance[i] = reader.ReadSingle();
        _chanceToAvoidNeighbors[i] = reader.ReadSingle();
        _chanceToTunnel[i] = reader.ReadSingle();
        _chanceToRandomSpecial[i] = reader.ReadSingle();
        _randomizeStack[i] = reader.ReadBoolean();
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Load() {
      int chances = 0;
      if (!DebugLevel) {
        int level = Level.Number;
        chances = level - 1;
        // Level 1 uses 40, level 2 uses 20, level 3 uses 10 and later levels use 8. Debug levels
        // always use 10.
        if (level == 1) _currentMapSize = MaxLevelSize;
        else if (level == 2) _currentMapSize = MaxLevelSize / 2;
        else if (level == 3) _currentMapSize = MaxLevelSize / 4;
        else _currentMapSize = MaxLevelSize / 5;
      } else _currentMapSize = MaxLevelSize / 4;
      int width, height;
      Level.GetLevelSizeModifier(_currentMapSize, out width, out height);
      if (chances >= _twoDoorsChance.Length) chances = _twoDoorsChance.Length - 1;
      if (chances < 0) chances = 0;
      _width = width;
      _height = height;
      for (int x = 0; x < MaxLevelSize; x++) {
        for (int y = 0; y < MaxLevelSize; y++) {
          _roomTypes[x, y] = RoomType.Empty;
          _roomConnections[x, y] = DoorType.None;
          _roomExplored[x, y] = false;
          _distanceFromSpawn[x, y] = -1;
        }
      }
      _deadEndsCount = 0;
      _bossRoomsCount = 0;
      _backupRoomsCount = 0;
      _secretRoomsCount = 0;

      // The spawn sits in the middle of the work grid, so the map may grow either way; the rooms
      // are moved to the top-left corner at the end. Growth keeps the bounds within width x height.
      _spawnX = MaxLevelSize / 2;
      _spawnY = MaxLevelSize / 2;
      _minX = _maxX = _spawnX;
      _minY = _maxY = _spawnY;
      _roomTypes[_spawnX, _spawnY] = RoomType.Spawn;
      _distanceFromSpawn[_spawnX, _spawnY] = 0;
      _iterationStack[0] = new RoomCoord(_spawnX, _spawnY);
      _iterationStack[0].Distance = 0;
      _currentIterationPointer = 1;
      int roomCount = 1;

      while (roomCount < _currentMapSize) {
        if (_currentIterationPointer == 0) {
          TryToRewind();
          if (_currentIterationPointer == 0) break;
        }
        int top = _currentIterationPointer - 1;
        if (_randomizeStack[chances] && top > 0) {
          int pick = _random.Next(_currentIterationPointer);
          RoomCoord swap = _iterationStack[pick];
          _iterationStack[pick] = _iterationStack[top];
          _iterationStack[top] = swap;
        }
        RoomCoord room = _iterationStack[top];
        _currentIterationPointer = top;
        // Only a room pushed again by TryToRewind is explored twice; it must open a new door.
        bool rewound = _roomExplored[room.X, room.Y];
        _roomExplored[room.X, room.Y] = true;

        float roll = _random.NextFloat();
        bool atSpawn = room.Distance == 0;
        float four = atSpawn ? _fourDoorsInitChance[chances] : _fourDoorsChance[chances];
        float three = four + (atSpawn ? _threeDoorsInitChance[chances] : _threeDoorsChance[chances]);
        float two = three + (atSpawn ? _twoDoorsInitChance[chances] : _twoDoorsChance[chances]);
        int doors = roll < four ? 4 : roll < three ? 3 : roll < two ? 2 : 1;
        int newDoors = doors - DoorCount(_roomConnections[room.X, room.Y]);
        if (rewound && newDoors < 1) newDoors = 1;

        _possibleDoorsCount = 0;
        for (int i = 0; i < 4; i++) {
          DoorType door = (DoorType)(1 << i);
          int nx, ny;
          Neighbor(room.X, room.Y, door, out nx, out ny);
          if (!CanPlace(nx, ny)) continue;
          if (!rewound && HasOtherNeighbor(nx, ny, Opposite(door)) &&
              _random.NextFloat() < _chanceToAvoidNeighbors[chances]) continue;
          _possibleDoors[_possibleDoorsCount++] = door;
        }
        for (int i = _possibleDoorsCount - 1; i > 0; i--) {
          int j = _random.Next(i + 1);
          DoorType swap = _possibleDoors[i];
          _possibleDoors[i] = _possibleDoors[j];
          _possibleDoors[j] = swap;
        }
        int created = 0;
        for (int i = 0; i < _possibleDoorsCount && created < newDoors && roomCount < _currentMapSize; i++) {
          int nx, ny;
          Neighbor(room.X, room.Y, _possibleDoors[i], out nx, out ny);
          // An earlier door of this room may have moved the bounds.
          if (!CanPlace(nx, ny)) continue;
          AddRoom(room.X, room.Y, _possibleDoors[i], RoomType.Normal);
          _iterationStack[_currentIterationPointer] = new RoomCoord(nx, ny);
          _iterationStack[_currentIterationPointer++].Distance = room.Distance + 1;
          roomCount++;
          created++;
        }

        // Tunnel into neighbours that are already there, making loops.
        for (int i = 0; i < 4; i++) {
          DoorType door = (DoorType)(1 << i);
          int nx, ny;
          Neighbor(room.X, room.Y, door, out nx, out ny);
          if (nx < 0 || ny < 0 || nx >= MaxLevelSize || ny >= MaxLevelSize) continue;
          if (_roomTypes[nx, ny] == RoomType.Empty || (_roomConnections[room.X, room.Y] & door) != 0) continue;
          if (_random.NextFloat() < _chanceToTunnel[chances]) {
            _roomConnections[room.X, room.Y] |= door;
            _roomConnections[nx, ny] |= Opposite(door);
          }
        }

        if (created == 0 && !atSpawn && DoorCount(_roomConnections[room.X, room.Y]) == 1 &&
            _deadEndsCount < _maxDeadEnds) _deadEnds[_deadEndsCount++] = room;
      }

      // Distances again, breadth first from the spawn, since tunnels make shortcuts. The
      // iteration stack serves as the queue: it holds one entry per room.
      for (int x = _minX; x <= _maxX; x++) {
        for (int y = _minY; y <= _maxY; y++) {
          _roomExplored[x, y] = false;
          _distanceFromSpawn[x, y] = -1;
        }
      }
      _iterationStack[0] = new RoomCoord(_spawnX, _spawnY);
      _iterationStack[0].Distance = 0;
      _distanceFromSpawn[_spawnX, _spawnY] = 0;
      _roomExplored[_spawnX, _spawnY] = true;
      int tail = 1;
      for (int head = 0; head < tail; head++) {
        RoomCoord room = _iterationStack[head];
        for (int i = 0; i < 4; i++) {
          DoorType door = (DoorType)(1 << i);
          if ((_roomConnections[room.X, room.Y] & door) == 0) continue;
          int nx, ny;
          Neighbor(room.X, room.Y, door, out nx, out ny);
          if (_roomExplored[nx, ny] || tail >= _maxIterations) continue;
          _roomExplored[nx, ny] = true;
          _distanceFromSpawn[nx, ny] = room.Distance + 1;
          _iterationStack[tail] = new RoomCoord(nx, ny);
          _iterationStack[tail++].Distance = room.Distance + 1;
        }
      }
      _currentIterationPointer = 0;

      // Dead ends, farthest first. Backup rooms (normal rooms with several doors, farthest first)
      // take the special rooms that find no dead end.
      _deadEndsCount = 0;
      for (int x = _minX; x <= _maxX; x++) {
        for (int y = _minY; y <= _maxY; y++) {
          if (_roomTypes[x, y] != RoomType.Normal) continue;
          RoomCoord room = new RoomCoord(x, y);
          room.Distance = _distanceFromSpawn[x, y];
          if (DoorCount(_roomConnections[x, y]) == 1) {
            if (_deadEndsCount < _maxDeadEnds) _deadEndsCount++;
            else if (_deadEnds[_deadEndsCount - 1].Distance >= room.Distance) continue;
            int i = _deadEndsCount - 1;
            for (; i > 0 && _deadEnds[i - 1].Distance < room.Distance; i--) _deadEnds[i] = _deadEnds[i - 1];
            _deadEnds[i] = room;
          } else if (_backupRoomsCount < _maxBackupRooms) {
            int i = _backupRoomsCount++;
            for (; i > 0 && _backupRooms[i - 1].Distance < room.Distance; i--) _backupRooms[i] = _backupRooms[i - 1];
            _backupRooms[i] = room;
          }
        }
      }

      // The boss takes one of the farthest dead ends (or the farthest room on a map of loops),
      // and the room before it becomes the pre-boss room.
      RoomCoord[] bossFrom = _deadEndsCount > 0 ? _deadEnds : _backupRooms;
      int bossFromCount = _deadEndsCount > 0 ? _deadEndsCount : _backupRoomsCount;
      for (int i = 0; i < bossFromCount && bossFrom[i].Distance == bossFrom[0].Distance; i++) {
        _bossRooms[_bossRoomsCount++] = bossFrom[i];
      }
      int deadEnd = 0, backup = 0;
      if (_bossRoomsCount > 0) {
        RoomCoord boss = _bossRooms[_random.Next(_bossRoomsCount)];
        _roomTypes[boss.X, boss.Y] = RoomType.Boss;
        if (DoorCount(_roomConnections[boss.X, boss.Y]) == 1) {
          int nx, ny;
          Neighbor(boss.X, boss.Y, _roomConnections[boss.X, boss.Y], out nx, out ny);
          if (_roomTypes[nx, ny] == RoomType.Normal) _roomTypes[nx, ny] = RoomType.PreBoss;
        }
      }

      // One mini-boss, shop and upgrade room each, on the farthest dead ends left, then the
      // backup rooms; the other dead ends may become a random special room.
      for (int i = 0; i < 3; i++) {
        RoomType type = i == 0 ? RoomType.MiniBoss : i == 1 ? RoomType.Shop : RoomType.Upgrade;
        while (deadEnd < _deadEndsCount && _roomTypes[_deadEnds[deadEnd].X, _deadEnds[deadEnd].Y] != RoomType.Normal) deadEnd++;
        while (backup < _backupRoomsCount && _roomTypes[_backupRooms[backup].X, _backupRooms[backup].Y] != RoomType.Normal) backup++;
        if (deadEnd < _deadEndsCount) { _roomTypes[_deadEnds[deadEnd].X, _deadEnds[deadEnd].Y] = type; deadEnd++; }
        else if (backup < _backupRoomsCount) { _roomTypes[_backupRooms[backup].X, _backupRooms[backup].Y] = type; backup++; }
      }
      for (; deadEnd < _deadEndsCount; deadEnd++) {
        RoomCoord room = _deadEnds[deadEnd];
        if (_roomTypes[room.X, room.Y] != RoomType.Normal) continue;
        if (_random.NextFloat() < _chanceToRandomSpecial[chances]) {
          _roomTypes[room.X, room.Y] = _randomSpecials[_random.Next(_randomSpecials.Length)];
        }
      }

      // One secret room, beyond the room count: an empty cell beside exactly one normal room.
      for (int x = _minX - 1; x <= _maxX + 1; x++) {
        for (int y = _minY - 1; y <= _maxY + 1; y++) {
          if (!CanPlace(x, y) || _secretRoomsCount >= _maxSecretRooms) continue;
          int neighbors = 0;
          for (int i = 0; i < 4; i++) {
            int nx, ny;
            Neighbor(x, y, (DoorType)(1 << i), out nx, out ny);
            if (nx >= 0 && ny >= 0 && nx < MaxLevelSize && ny < MaxLevelSize &&
                _roomTypes[nx, ny] != RoomType.Empty) neighbors += _roomTypes[nx, ny] == RoomType.Normal ? 1 : 2;
          }
          if (neighbors == 1) _secretRooms[_secretRoomsCount++] = new RoomCoord(x, y);
        }
      }
      if (_secretRoomsCount > 0) {
        RoomCoord secret = _secretRooms[_random.Next(_secretRoomsCount)];
        for (int i = 0; i < 4; i++) {
          DoorType door = (DoorType)(1 << i);
          int nx, ny;
          Neighbor(secret.X, secret.Y, door, out nx, out ny);
          if (nx < 0 || ny < 0 || nx >= MaxLevelSize || ny >= MaxLevelSize || _roomTypes[nx, ny] != RoomType.Normal) continue;
          AddRoom(nx, ny, Opposite(door), RoomType.Secret);
          break;
        }
      }

      // Move the rooms to the top-left corner: each cell moves up and left, never onto one not
      // read yet.
      for (int x = _minX; x <= _maxX; x++) {
        for (int y = _minY; y <= _maxY; y++) {
          _roomTypes[x - _minX, y - _minY] = _roomTypes[x, y];
          _roomConnections[x - _minX, y - _minY] = _roomConnections[x, y];
          _distanceFromSpawn[x - _minX, y - _minY] = _distanceFromSpawn[x, y];
          if (_minX == 0 && _minY == 0) continue;
          _roomTypes[x, y] = RoomType.Empty;
          _roomConnections[x, y] = DoorType.None;
          _distanceFromSpawn[x, y] = -1;
        }
      }
      _spawnX -= _minX;
      _spawnY -= _minY;
      _maxX -= _minX;
      _maxY -= _minY;
      _minX = 0;
      _minY = 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    MapGenerator() {
      _iterationStack = new RoomCoord[_maxIterations];
      _deadEnds = new RoomCoord[_maxDeadEnds];
      _bossRooms = new RoomCoord[_maxBossRooms];
      _backupRooms = new RoomCoord[_maxBackupRooms];
      _secretRooms = new RoomCoord[_maxSecretRooms];
      _possibleDoors = new DoorType[4];
      _roomTypes = new RoomType[MaxLevelSize, MaxLevelSize];
      _roomConnections = new DoorType[MaxLevelSize, MaxLevelSize];
      _roomExplored = new bool[MaxLevelSize, MaxLevelSize];
      _distanceFromSpawn = new int[MaxLevelSize, MaxLevelSize];
      _random = new Random();
    }

    public static MapGenerator Instance {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { if (_instance == null) _instance = new MapGenerator(); return _instance; }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void TryToRewind() {
      // The growth ran out of rooms to open: push again the latest dead end that has room beside
      // it, else any room that has.
      for (int i = _deadEndsCount - 1; i >= 0; i--) {
        if (!HasFreeNeighbor(_deadEnds[i].X, _deadEnds[i].Y)) continue;
        _iterationStack[0] = _deadEnds[i];
        _currentIterationPointer = 1;
        for (_deadEndsCount--; i < _deadEndsCount; i++) _deadEnds[i] = _deadEnds[i + 1];
        return;
      }
      for (int x = _minX; x <= _maxX; x++) {
        for (int y = _minY; y <= _maxY; y++) {
          if (_roomTypes[x, y] == RoomType.Empty || !HasFreeNeighbor(x, y)) continue;
          _iterationStack[0] = new RoomCoord(x, y);
          _iterationStack[0].Distance = _distanceFromSpawn[x, y];
          _roomExplored[x, y] = true;
          _currentIterationPointer = 1;
          return;
        }
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static int DoorCount(DoorType doors) {
      int count = 0;
      for (int i = 0; i < 4; i++) if (((int)doors & (1 << i)) != 0) count++;
      return count;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    internal static DoorType Opposite(DoorType door) {
      // West <-> East, North <-> South.
      return (DoorType)((((int)door & 5) << 1) | (((int)door & 10) >> 1));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static void Neighbor(int x, int y, DoorType door, out int nx, out int ny) {
      nx = x + (door == DoorType.East ? 1 : door == DoorType.West ? -1 : 0);
      ny = y + (door == DoorType.South ? 1 : door == DoorType.North ? -1 : 0);
    }

    /// <summary>
    /// An empty cell of the work grid that keeps the map within width x height.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    bool CanPlace(int x, int y) {
      if (x < 0 || y < 0 || x >= MaxLevelSize || y >= MaxLevelSize || _roomTypes[x, y] != RoomType.Empty) return false;
      return System.Math.Max(_maxX, x) - System.Math.Min(_minX, x) < _width &&
        System.Math.Max(_maxY, y) - System.Math.Min(_minY, y) < _height;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    bool HasFreeNeighbor(int x, int y) {
      for (int i = 0; i < 4; i++) {
        int nx, ny;
        Neighbor(x, y, (DoorType)(1 << i), out nx, out ny);
        if (CanPlace(nx, ny)) return true;
      }
      return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    bool HasOtherNeighbor(int x, int y, DoorType except) {
      for (int i = 0; i < 4; i++) {
        DoorType door = (DoorType)(1 << i);
        if (door == except) continue;
        int nx, ny;
        Neighbor(x, y, door, out nx, out ny);
        if (nx >= 0 && ny >= 0 && nx < MaxLevelSize && ny < MaxLevelSize && _roomTypes[nx, ny] != RoomType.Empty) return true;
      }
      return false;
    }

    /// <summary>
    /// Adds a room of the given type beside (x, y) through door, joining both sides.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void AddRoom(int x, int y, DoorType door, RoomType type) {
      int nx, ny;
      Neighbor(x, y, door, out nx, out ny);
      _roomTypes[nx, ny] = type;
      _roomConnections[x, y] |= door;
      _roomConnections[nx, ny] |= Opposite(door);
      _distanceFromSpawn[nx, ny] = _distanceFromSpawn[x, y] + 1;
      if (nx < _minX) _minX = nx;
      if (nx > _maxX) _maxX = nx;
      if (ny < _minY) _minY = ny;
      if (ny > _maxY) _maxY = ny;
    }
  }
}
