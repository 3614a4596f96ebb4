using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
    /// <summary>
    /// The level of a run: its map of rooms from MapGenerator, the room the player is in, and what
    /// lives in it
    /// </summary>
    static class Level
    {
        /// <summary>
        /// The level's rooms, one for each map cell, null where there is none
        /// </summary>
        public static Room[,] Rooms;
        public static MapRoomState[,] Map;
        public static int RoomX;
        public static int RoomY;

        /// <summary>
        /// 1-based number of the level in the run
        /// </summary>
        public static int Number = 1;

        /// <summary>
        /// Stages (GameStates.Tileset, 0 to 23) a world lasts
        /// </summary>
        public const int StagesPerWorld = 4;

        /// <summary>
        /// The catalogue row, and texture tileset, of each of the six worlds in run order; the hub
        /// and the tutorial have rows of their own
        /// </summary>
        static readonly int[] _worldTilesets = { GameSettings.FirstTileset, GameSettings.SnowTileset, 3, 5, GameSettings.WarpTileset, GameSettings.WarpTilesetBis };

        /// <summary>
        /// The catalogue row of the level: the one place a run's stage turns into a tileset
        /// </summary>
        public static int TilesetOf(int stage) => stage < 0 ? (GameStates.Instance.HasStartedGame ? GameSettings.HubTileset : GameSettings.TutorialTileset) : _worldTilesets[stage / StagesPerWorld];

        /// <summary>
        /// The catalogue row the level's rooms come from
        /// </summary>
        public static int Tileset { get; private set; }

        /// <summary>
        /// The run's player
        /// </summary>
        public static Player Player;

        /// <summary>
        /// World to screen: screen = world - ScenePosition, which puts the room's top-left at
        /// (72, 15) in the scene
        /// </summary>
        public static Vector2 ScenePosition = new Vector2(-72f, -15f);

        static int _miniBossCount;
        static float _time;

        public static Room CurrentRoom => Rooms?[RoomX, RoomY];

        /// <summary>
        /// True while the level ends, once its boss is beaten
        /// </summary>
        public static bool IsFinishing { get; private set; }

        public static SoundEvent CurrentMusic => SoundManager.CurrentMusic;

        /// <summary>
        /// Grid size for a room count: a square about twice the room count in area, plus a one-room
        /// border each side
        /// </summary>
        public static void GetLevelSizeModifier(int mapSize, out int width, out int height)
        {
            int side = (int)Math.Sqrt(mapSize * 2) + 2;
            side = Math.Clamp(side, MapGenerator.MinLevelSize, MapGenerator.MaxLevelSize);
            width = side;
            height = side;
        }

        public static void PlayMusic(SoundEvent music) => SoundManager.PlayMusic(music);

        public static void StopMusicDespiteOverride() => SoundManager.PlayMusic(SoundEvent.None);

        /// <summary>
        /// The catalogues a level is built from, once at start
        /// </summary>
        public static void Load()
        {
            RoomCatalog.Instance.Load();
            ParticleCatalog.Instance.Load();
            using (var reader = new System.IO.BinaryReader(TitleContainer.OpenStream("Content/" + MapGenerator.FileName + ".bin")))
                MapGenerator.Instance.Load(reader);
        }

        /// <summary>
        /// A new run: its player, and the level of the current stage
        /// </summary>
        public static void NewRun()
        {
            Player = new Player();
            Player.LoadAssets();
            _time = GameStates.Instance.RunTime;
            EnterLevel();
        }

        /// <summary>
        /// Builds the level of the current stage and enters its spawn room
        /// </summary>
        public static void EnterLevel()
        {
            int stage = GameStates.Instance.Tileset;
            Number = stage + 1;
            Build(TilesetOf(stage));
            if (Tileset == GameSettings.TutorialTileset)
                TutorialManager.Instance.Reset();
            // A world's level plays its world's music and title; the tutorial and the hub start their own
            if (stage >= 0)
            {
                PlayMusic(GameSettings.Instance.TilesetMusic[stage / StagesPerWorld]);
                SoundManager.PlayLevelSound(GameSettings.Instance.TilesetWorldTitle[stage / StagesPerWorld]);
            }
            GameStates.Instance.EntersLevel();
            Enter(RoomX, RoomY, DoorType.None);
        }

        /// <summary>
        /// One room of its own for each map cell, from the tileset's catalogue row: the generated
        /// map, or for the hub and the tutorial their rooms in catalogue order from west to east
        /// </summary>
        public static void Build(int tileset)
        {
            Tileset = tileset;
            IsFinishing = false;
            var random = new Random(GameStates.Instance.Seed + Number);
            var catalog = RoomCatalog.Instance;
            RoomType[,] types;
            DoorType[,] doors;
            int width, height;
            bool inLine = tileset == GameSettings.HubTileset || tileset == GameSettings.TutorialTileset;
            if (inLine)
            {
                width = catalog[tileset];
                height = 1;
                types = new RoomType[width, height];
                doors = new DoorType[width, height];
                for (int x = 0; x < width; x++)
                {
                    types[x, 0] = catalog[tileset, x].Type;
                    doors[x, 0] = (x > 0 ? DoorType.West : DoorType.None) | (x < width - 1 ? DoorType.East : DoorType.None);
                }
                RoomX = RoomY = 0;
            }
            else
            {
                var generator = MapGenerator.Instance;
                generator.SetRandom(random);
                generator.Load();
                types = generator.RoomTypes;
                doors = generator.RoomConnections;
                width = generator.Width;
                height = generator.Height;
                RoomX = generator.SpawnX;
                RoomY = generator.SpawnY;
            }
            Rooms = new Room[width, height];
            Map = new MapRoomState[width, height];
            _miniBossCount = 0;
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                {
                    if (types[x, y] == RoomType.Empty)
                        continue;
                    // A door into the secret room is sealed on the other side.
                    var sealedDoors = DoorType.None;
                    for (int i = 0; i < 4; i++)
                    {
                        var next = Neighbour(x, y, (DoorType)(1 << i));
                        if ((doors[x, y] & (DoorType)(1 << i)) != 0 && types[next.X, next.Y] == RoomType.Secret && types[x, y] != RoomType.Secret)
                            sealedDoors |= (DoorType)(1 << i);
                    }
                    var template = inLine ? catalog[tileset, x] : PickRoom(tileset, types[x, y], doors[x, y], random);
                    Rooms[x, y] = template.Copy(doors[x, y], sealedDoors);
                    // A world room's computer and stela stand only by their chances
                    if (!inLine && Rooms[x, y].HasComputer && random.NextFloat() >= GameSettings.Instance.ComputerLogChance)
                        Rooms[x, y].RemoveComputer();
                    if (!inLine && Rooms[x, y].HasStela && random.NextFloat() >= GameSettings.Instance.StelaChance)
                        Rooms[x, y].RemoveStela();
                    Map[x, y] = new MapRoomState { State = RoomState.Hidden | (types[x, y] == RoomType.Secret ? RoomState.Secret : RoomState.None), RoomType = types[x, y] };
                    if (types[x, y] == RoomType.MiniBoss)
                        _miniBossCount++;
                    // The shop's offers and the secret room's finds; a stored run's drops as they were
                    if (types[x, y] == RoomType.Shop)
                        Rooms[x, y].GenerateShop();
                    else if (types[x, y] == RoomType.Secret)
                        Rooms[x, y].GenerateSecret(GameStates.Instance.RunTime * 1000f < Player.SPEED_RUN_TIME);
                    if (DropRunState.Stored?.GetLength(0) == width && DropRunState.Stored.GetLength(1) == height)
                        Rooms[x, y].RestoreDrops(DropRunState.Stored[x, y]);
                }
            DropRunState.Stored = null;
            // The door from the room before the boss opens once the mini-bosses are beaten.
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    for (int i = 0; i < 4 && types[x, y] == RoomType.PreBoss; i++)
                    {
                        var next = Neighbour(x, y, (DoorType)(1 << i));
                        if ((doors[x, y] & (DoorType)(1 << i)) == 0 || types[next.X, next.Y] != RoomType.Boss)
                            continue;
                        Rooms[x, y].BossDoorType = (DoorType)(1 << i);
                        Rooms[x, y].InitBossDoor(_miniBossCount);
                    }
        }

        /// <summary>
        /// A random room of the row of that type holding those doors
        /// </summary>
        static Room PickRoom(int tileset, RoomType type, DoorType doors, Random random)
        {
            var rooms = new System.Collections.Generic.List<Room>();
            for (int id = 0; id < RoomCatalog.Instance[tileset]; id++)
            {
                var room = RoomCatalog.Instance[tileset, id];
                if (room.Type == type && (room.DoorType & doors) == doors)
                    rooms.Add(room);
            }
            return rooms[random.Next(rooms.Count)];
        }

        static Point Neighbour(int x, int y, DoorType side) =>
            new Point(x + (side == DoorType.East ? 1 : side == DoorType.West ? -1 : 0), y + (side == DoorType.South ? 1 : side == DoorType.North ? -1 : 0));

        /// <summary>
        /// Into the room of a map cell, through the door on the entrance side (None at the spawn)
        /// </summary>
        public static void Enter(int x, int y, DoorType entrance)
        {
            CurrentRoom?.StopSounds();
            RoomX = x;
            RoomY = y;
            var room = CurrentRoom;
            room.LoadAssets();
            if (Tileset == GameSettings.TutorialTileset)
                TutorialManager.Instance.EnterRoom(x, y);
            room.Init(entrance, entrance, IsFinishing);
            Player.InitRoom(entrance == DoorType.None ? room.TileToPosition(Room.RoomTileWidth / 2, Room.RoomTileHeight - 3) : room.GetEntryPosition(entrance), room, entrance);
            Map[x, y].State = Map[x, y].State & ~RoomState.Visited | RoomState.Visited;
            for (int i = 0; i < 4; i++)
            {
                var next = Neighbour(x, y, (DoorType)(1 << i));
                if ((room.DoorType & (DoorType)(1 << i)) != 0 && (Map[next.X, next.Y].State & (RoomState.Visited | RoomState.Secret)) == RoomState.Hidden)
                    Map[next.X, next.Y].State = Map[next.X, next.Y].State & ~RoomState.Visited | RoomState.Visible;
            }
            ParticleManager.Instance.Clean();
            BulletPool.CleanAll();
            MoneyManager.Instance.Clean();
            PlayerDistanceManager.Instance.Reset();
            GameStates.Instance.EntersRoom();
            HubManager.Instance.EnterRoom(room);
        }

        /// <summary>
        /// The side of the room the player left by, None while inside
        /// </summary>
        static DoorType ExitSide(Vector2 position)
        {
            if (position.X < 0f) return DoorType.West;
            if (position.X > Room.RoomTileWidth * Room.TileSize) return DoorType.East;
            if (position.Y < 0f) return DoorType.North;
            return position.Y > Room.RoomTileHeight * Room.TileSize ? DoorType.South : DoorType.None;
        }

        public static void SpawnParticle(int id, Vector2 position, float rotation = 0f)
        {
            ParticleManager.Instance.CommonPool.Spawn(ParticleCatalog.Instance[id], position, rotation, Vector2.Zero);
        }

        public static void SpawnBullet(BulletPatternType pattern, int id, Vector2 position, float rotation, SpecialTileProperties owner)
        {
            BulletPatternsFactory.Instance.Spawn(pattern, id, position, rotation);
        }

        /// <summary>
        /// Empties the collider cells of a tile of the current room
        /// </summary>
        public static void RemoveColliderAt(int x, int y)
        {
            int cells = Room.TileSize / Room.ColliderSize;
            for (int i = 0; i < cells * cells; i++)
                CurrentRoom.Collisions[(y * cells + i / cells) * Room.RoomColliderWidth + x * cells + i % cells] = ColliderType.Empty;
        }

        /// <summary>
        /// The room nearest the wished map cell; the pickable created next goes in it (its callers
        /// ask it for the pickable's position)
        /// </summary>
        public static Room GetBestRoomFrom(int x, int y)
        {
            Room best = null;
            int bestDistance = int.MaxValue;
            for (int i = 0; i < Rooms.GetLength(0); i++)
                for (int j = 0; j < Rooms.GetLength(1); j++)
                    if (Rooms[i, j] != null && Math.Abs(i - x) + Math.Abs(j - y) < bestDistance)
                    {
                        best = Rooms[i, j];
                        bestDistance = Math.Abs(i - x) + Math.Abs(j - y);
                    }
            return _bestRoom = best;
        }

        static Room _bestRoom;

        public static void CreatePickable(PickableType type, Vector2 position)
        {
            _bestRoom.AddPickable(type, position);
        }

        public static void NotifyBossDefeated()
        {
            IsFinishing = true;
            CurrentRoom.OpenPortal();
            // On the first run the drone tells the first level is done
            if (GameStates.Instance.Tileset == 0 && !GameStates.Instance.HasReachedHub)
                DialogManager.Instance.Open(DialogConversation.TutorialLevelComplete);
        }

        /// <summary>
        /// The boss beaten, the enemies left in its room go
        /// </summary>
        public static void ResetEnemyCount()
        {
            CurrentRoom.ClearRoom();
        }

        /// <summary>
        /// Mini-bosses of the level whose room is cleared
        /// </summary>
        static int BeatenMiniBosses()
        {
            int beaten = 0;
            foreach (var room in Rooms)
                if (room != null && room.Type == RoomType.MiniBoss && room.IsRoomCleared)
                    beaten++;
            return beaten;
        }

        /// <summary>
        /// The player and the room; leaving the room through a door enters the next one at the
        /// matching door
        /// </summary>
        public static void Update(float gameTime)
        {
            _time += gameTime;
            GameStates.Instance.UpdateTime(_time * 1000f, false);
            var room = CurrentRoom;
            float frozenTime = Freezer.Instance.Update(gameTime);
            // The player waits while the tower's upgrade UI is up
            if (room.UpgradeState != UpgradeTowerState.Activated)
                Player.Update(frozenTime, room);
            room.Update(frozenTime, gameTime, _miniBossCount, BeatenMiniBosses());
            ParticleManager.Instance.Update(frozenTime, room);
            BulletPool.UpdateAll(frozenTime, room, Player);
            MoneyManager.Instance.Pool.Update(frozenTime, Player.Position);
            PlayerDistanceManager.Instance.Update(room.Collisions, Player.Position);
            TutorialManager.Instance.Update(gameTime);
            var exit = ExitSide(Player.Position);
            if (exit != DoorType.None)
            {
                var next = Neighbour(RoomX, RoomY, exit);
                Enter(next.X, next.Y, MapGenerator.Opposite(exit));
            }
            if (Player.IsDead)
                GameMain.Instance.RequestScreen(ScreenType.Gameover);
        }

        public static void Draw(SpriteBatch spriteBatch)
        {
            var scenePosition = ScenePosition - ScreenShaker.Instance.Offset(ScreenShakeType.GameplayScene);
            var room = CurrentRoom;
            room.Draw(spriteBatch, scenePosition, true);
            TutorialManager.Instance.DrawUnderlay(spriteBatch, scenePosition);
            if (room.ShouldDrawUpgradeBloodIdle)
                room.DrawUpgradeBlood(spriteBatch, scenePosition);
            Player.Draw(spriteBatch, scenePosition);
            if (room.ShouldDrawUpgradeBloodActivating)
                room.DrawUpgradeBlood(spriteBatch, scenePosition);
            BulletPool.DrawAll(spriteBatch, scenePosition);
            MoneyManager.Instance.Pool.Draw(spriteBatch, scenePosition);
            ParticleManager.Instance.Draw(spriteBatch, scenePosition);
            room.DrawOverlay(spriteBatch, scenePosition);
            room.DrawLevelOverlay(spriteBatch, scenePosition);
            TutorialManager.Instance.Draw(spriteBatch, scenePosition);
        }
    }
}
