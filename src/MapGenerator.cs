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

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Load(BinaryReader reader) {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Load() {
      if (!DebugLevel) {
        int level = ScenarioManager.Instance.Level;
        // Level 1 uses 40, level 2 uses 20, level 3 uses 10 and later levels use 8. Debug levels
        // always use 10.
        if (level == 1) _currentMapSize = MaxLevelSize;
        else if (level == 2) _currentMapSize = MaxLevelSize / 2;
        else if (level == 3) _currentMapSize = MaxLevelSize / 4;
        else _currentMapSize = MaxLevelSize / 5;
      } else _currentMapSize = MaxLevelSize / 4;
      int width, height;
      Level.GetLevelSizeModifier(_currentMapSize, out width, out height);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    MapGenerator() {

    }

    public static MapGenerator Instance {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { if (_instance == null) _instance = new MapGenerator(); return _instance; }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void TryToRewind() {

    }
  }
}
