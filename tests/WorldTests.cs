/*
 * Tests the map generator and the level and room runtime with xUnit. Generate loads a room
 * catalogue, sets the level number and a seeded random, then calls the parameterless Load, whose
 * map AssertMap checks by walking doors from the spawn cell. Later tests enter a level, move
 * colliders, run traps and particles, and give upgrades, some of them through GameThread.Invoke.
 * MapGenerator.Instance, the static Level fields and GameStates.Instance are shared by all tests,
 * so tests that change HP or room coordinates put the old values back.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using ScourgeBringer;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Each entry pairs a door flag with the door the neighbour must have back and the cell offset;
    /// North is y - 1, so y grows downward.
    /// </summary>
    static readonly (DoorType Door, DoorType Back, int Dx, int Dy)[] Sides = { (DoorType.West, DoorType.East, -1, 0), (DoorType.East, DoorType.West, 1, 0), (DoorType.North, DoorType.South, 0, -1), (DoorType.South, DoorType.North, 0, 1) };

    /// <summary>
    /// The catalogue is loaded and the number and seed are set before the parameterless Load, whose
    /// results AssertMap reads.
    /// </summary>
    static void Generate(int level, int seed, BinaryReader catalog)
    {
        MapGenerator.Instance.Load(catalog);
        Level.Number = level;
        MapGenerator.Instance.SetRandom(new ScourgeBringer.Random(seed));
        MapGenerator.Instance.Load();
    }

    static void AssertMap(int expectedRooms)
    {
        // The seen grid takes its size from RoomTypes and is indexed [x, y] like it.
        var g = MapGenerator.Instance; var types = g.RoomTypes; var doors = g.RoomConnections; var seen = new bool[types.GetLength(0), types.GetLength(1)];
        // Cells are marked seen when pushed, not when popped, so each cell is pushed once and
        // reached counts each room once.
        var stack = new System.Collections.Generic.Stack<(int X, int Y)>(); stack.Push((g.SpawnX, g.SpawnY)); seen[g.SpawnX, g.SpawnY] = true;
        int reached = 0, all = 0, secrets = 0, bosses = 0;
        while (stack.Count > 0)
        {
            var (x, y) = stack.Pop(); reached++;
            foreach (var s in Sides)
            {
                if ((doors[x, y] & s.Door) == 0) continue;
                int nx = x + s.Dx, ny = y + s.Dy;
                // A door must never lead off the grid; InRange includes both bounds.
                Assert.InRange(nx, 0, g.Width - 1); Assert.InRange(ny, 0, g.Height - 1);
                Assert.NotEqual(RoomType.Empty, types[nx, ny]);
                // Doors must match: an East door at (3, 2) needs a West door at (4, 2).
                Assert.Equal(s.Back, doors[nx, ny] & s.Back);
                if (!seen[nx, ny]) { seen[nx, ny] = true; stack.Push((nx, ny)); }
            }
        }
        foreach (var t in types) { if (t != RoomType.Empty) all++; if (t == RoomType.Secret) secrets++; if (t == RoomType.Boss) bosses++; }
        Assert.Equal(all, reached);   // every room reachable; the one secret room is beyond the count
        // Secret rooms are left out of the level's room count: 41 filled cells with one secret
        // room gives 40.
        Assert.Equal(expectedRooms, all - secrets);
        Assert.Equal(1, bosses);
        Assert.Equal(RoomType.Spawn, types[g.SpawnX, g.SpawnY]);
    }

    [Fact]
    public void ALevelGrowsAConnectedMapWithOneBoss()
    {
        // The reader is opened again for each seed, so each Load reads the catalogue from its
        // start; using closes it at the end of each pass.
        for (int seed = 0; seed < 10; seed++)
        {
            using var catalog = new BinaryReader(File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Content", "MapCatalog.bin")));
            Generate(1, seed, catalog); AssertMap(40);
        }
    }

    [Fact]
    public void OneDoorRoomsRewindUntilTheRoomCount()
    {
        // One level, every chance 0: each room is a dead end, so only TryToRewind grows the map.
        var data = new MemoryStream(); var w = new BinaryWriter(data);
        w.Write(1f); for (int i = 0; i < 9; i++) w.Write(0f); w.Write(false);
        // The position goes back to 0 so the reader starts at the first value written; the map
        // must still reach MaxLevelSize rooms.
        data.Position = 0; Generate(1, 7, new BinaryReader(data)); AssertMap(MapGenerator.MaxLevelSize);
    }

    [Fact]
    public void NewGameEntersTheSpawnRoomOfALevelWhereEachCellHasARoomOfItsOwn()
    {
        GameThread.NewGame();
        GameThread.Invoke(() =>
        {
            // A new run starts before world 1 (tutorial or hub), whatever run another test stored: on
            // to the first level
            GameStates.Instance.SetNewGame(false);
            GameStates.Instance.ToNextLevel(false);
            Level.EnterLevel();
            var generator = MapGenerator.Instance;
            Assert.Equal(RoomType.Spawn, Level.CurrentRoom.Type);
            Assert.Equal(Level.TilesetOf(GameStates.Instance.Tileset), Level.Tileset);
            Assert.Same(Level.Player, Player.Instance);
            var rooms = new System.Collections.Generic.HashSet<Room>();
            for (int x = 0; x < generator.Width; x++)
                for (int y = 0; y < generator.Height; y++)
                {
                    var room = Level.Rooms[x, y];
                    // A cell has a Room exactly when the generator's type for it is not Empty.
                    Assert.Equal(generator.RoomTypes[x, y] == RoomType.Empty, room == null);
                    if (room == null) continue;
                    Assert.Equal(generator.RoomTypes[x, y], room.Type);
                    Assert.Equal(generator.RoomConnections[x, y], room.DoorType);
                    // Add returns false for a room already seen, so no two cells share one
                    // instance.
                    Assert.True(rooms.Add(room));
                    // Level rooms must be copies, never the catalogue's own instances.
                    Assert.DoesNotContain(room, Enumerable(Level.Tileset));
                }
            // The player must start wholly inside the 336 by 240 area at the origin.
            Assert.True(new Rectangle(0, 0, 336, 240).Contains(Level.Player.Collider.Bounds));

            // Out through a door, in at the matching door of the next room, whose doors close (a
            // challenge's when it is accepted)
            var side = Array.Find(Sides, s => (Level.CurrentRoom.DoorType & s.Door) != 0);
            int x0 = Level.RoomX, y0 = Level.RoomY;
            // Putting the player 400 units past the door's entry point, in the door's direction,
            // makes one Update move it into the neighbouring cell.
            Level.Player.Collider.Position = Level.CurrentRoom.GetEntryPosition(side.Door) + new Vector2(side.Dx, side.Dy) * 400f;
            Level.Update(0.016f);
            Assert.Equal((x0 + side.Dx, y0 + side.Dy), (Level.RoomX, Level.RoomY));
            Assert.True(Vector2.Distance(Level.CurrentRoom.GetEntryPosition(side.Back), Level.Player.Position) < Room.TileSize);
            // The room is locked exactly when it is not cleared and is not a challenge room.
            Assert.Equal(!Level.CurrentRoom.IsRoomCleared && Level.CurrentRoom.Type != RoomType.Challenge, Level.CurrentRoom.IsLocked);
            Assert.Equal(RoomState.Visited, Level.Map[Level.RoomX, Level.RoomY].State & RoomState.Visited);
            Level.CurrentRoom.ClearRoom();
            // The test ends by going back to the title screen, and the wait below holds until the
            // game reports that screen and settles.
            GameThread.Game.RequestScreen(ScreenType.Title);
            return 0;
        });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Title && GameThread.Settled));
    }

    static System.Collections.Generic.IEnumerable<Room> Enumerable(int tileset)
    {
        // With one index the catalogue gives the number of rooms in that row, which bounds the
        // ids.
        for (int id = 0; id < RoomCatalog.Instance[tileset]; id++)
            yield return RoomCatalog.Instance[tileset, id];
    }

    /// <summary>
    /// A room of its own from the first world's catalogue row, with doors on every side
    /// </summary>
    static Room NormalRoom()
    {
        GameThread.EnsureLoaded();
        // The copy has doors on all four sides and None as its second door set.
        return RoomCatalog.Instance[0, 0].Copy(DoorType.West | DoorType.East | DoorType.North | DoorType.South, DoorType.None);
    }

    [Fact]
    public void AnOpenDoorLetsTheColliderThroughAndAClosedOneStopsIt()
    {
        var room = NormalRoom();
        // The collider tests against the room's own Collisions, so the room's door state decides
        // what stops it.
        var collider = new RectangleCollider(12, 16, CollisionType.Player) { Collisions = room.Collisions };
        // Cleared: the doors open
        room.Init(DoorType.West, DoorType.None, true);
        room.Update(0f, 0f);
        collider.Position = room.GetEntryPosition(DoorType.West) - new Vector2(0, 8);
        // MoveX returns true only when it is stopped; here it passes through the open West door to
        // a negative x.
        Assert.False(collider.MoveX(-64f));
        Assert.True(collider.Position.X < 0f);
        // Waves to fight: the doors close on the player
        room.Init(DoorType.West, DoorType.None, false);
        Assert.True(room.IsLocked);
        collider.Position = room.GetEntryPosition(DoorType.West) - new Vector2(0, 8);
        Assert.True(collider.MoveX(-64f));
        // The position is the box's centre: half the width of 12 is 6, so the box stops with its
        // left edge on the wall tile's edge at TileSize.
        Assert.Equal(Room.TileSize + 6f, collider.Position.X);
    }

    [Fact]
    public void AColliderStopsAtAWallAndLandsOnAPlatform()
    {
        var room = NormalRoom();
        var collider = new RectangleCollider(12, 16, CollisionType.Player) { Collisions = room.Collisions, Position = new Vector2(160f, 140f) };
        // The platform of row 10 (y 160) holds a fall, and lets a jump through
        Assert.True(collider.MoveY(50f));
        // A fall from 140 by 50 would pass 160; it stops at 152, half the height of 16 above the
        // platform top.
        Assert.Equal(152f, collider.Position.Y);
        // Moving up by 30 is not stopped: the platform lets a jump through from below.
        Assert.False(collider.MoveY(-30f));
        // A box that stopped a hair below the platform's top, as the steps leave it, still stands on it
        collider.Position = new Vector2(160f, 152.0005f);
        Assert.True(collider.IsOnGround());
        collider.Position = new Vector2(160f, 200f);
        Assert.True(collider.MoveX(400f));
        // The right wall is at 320, so the centre stops 6 to its left at 314.
        Assert.Equal(320f - 6f, collider.Position.X);
    }

    [Fact]
    public void ATrapHurtsOnceWhenTouchedAndFires()
    {
        var room = NormalRoom();
        GameThread.Invoke(() =>
        {
            // The first room's turret: a trap of 16 x 16 at (160, 16) that fires while the room fights
            var player = new Player();
            player.Collider.Position = new Vector2(170f, 30f);
            // The HP is saved here and put back at the end, because GameStates is shared with
            // other tests.
            int hp = GameStates.Instance.PlayerHP;
            GameStates.Instance.PlayerHP = 3;
            GameStates.Instance.PlayerShield = 0;
            // The pool is emptied first so the count checked below only holds the trap's shots.
            BulletPool.CleanAll();
            room.Init(DoorType.West, DoorType.None, false);
            for (int frame = 0; frame < 10; frame++)
                room.Update(1 / 60f, 1 / 60f);
            // Ten frames of contact take 3 HP down to 2, not lower: the trap hurts once.
            Assert.Equal(2, GameStates.Instance.PlayerHP);
            // GameThread.Field reads the pool's private count of active bullets.
            Assert.NotEqual(0, GameThread.Field<int>(BulletPool.Get(BulletPoolType.Enemy), "_activeBullets"));
            GameStates.Instance.PlayerHP = hp;
            BulletPool.CleanAll();
            return 0;
        });
    }

    [Fact]
    public void ATrapsMaintainTimeComesFromBitsTwoAndThreeOfItsLayoutByte()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            // Second word: byte 0 with bits 2-3 at 1 (half a second), no idle or charge particle
            var data = new MemoryStream(); var w = new BinaryWriter(data);
            // BinaryWriter writes ints little-endian, so the first byte of the second word is
            // 0x04, the layout byte the trap reads.
            w.Write(0); w.Write(0x00ffff04); w.Write(new byte[64]);
            data.Position = 0;
            var trap = new SpecialTileProperties();
            trap.Load(new BinaryReader(data));
            Assert.Equal(0.5f, GameThread.Field<float>(trap, "_weaponMaintainTime"));
            return 0;
        });
    }

    [Fact]
    public void MinibossTracerClearsTheMarksOfThePlayersRoomOnTheMap()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var map = new MapRoomState[3, 2];
            map[2, 1] = new MapRoomState { State = RoomState.Visited | RoomState.Locked | RoomState.Item, RoomType = RoomType.McGuffin };
            // The player's room is moved to (2, 1) for the call and put back afterwards, so other
            // tests see the old room.
            var (x, y) = (Level.RoomX, Level.RoomY);
            (Level.RoomX, Level.RoomY) = (2, 1);
            GameStates.Instance.GiveUpgrade(UpgradeType.MinibossTracer, null, map, null, true);
            (Level.RoomX, Level.RoomY) = (x, y);
            // Only the Visited bit is kept, and the McGuffin type becomes Normal.
            Assert.Equal(new MapRoomState { State = RoomState.Visited, RoomType = RoomType.Normal }, map[2, 1]);
            return 0;
        });
    }

    [Fact]
    public void ASpawnedParticleMovesAndExpiresAtTheEndOfItsFrames()
    {
        GameThread.EnsureLoaded();
        var pool = new ParticlePool();
        var model = ParticleCatalog.Instance[(int)ParticleType.RobbleSmoke];
        var particle = pool.Spawn(model, new Vector2(100f, 50f), 0f, new Vector2(40f, 0f));
        // A new particle lives for its frame count times its frame time.
        Assert.Equal(model.FrameCount * model.FrameTime, particle.CurrentTTL);
        pool.Update(0.1f, null);
        // Moving at 40 per second for 0.1 seconds moves it by 4, from x 100 to 104.
        Assert.Equal(new Vector2(104f, 50f), particle.Position);
        Assert.Equal(1, GameThread.Field<int>(pool, "_activeParticles"));
        // A step of PlannedTTL ends its life, so the active count drops from 1 to 0.
        pool.Update(model.PlannedTTL, null);
        Assert.Equal(0, GameThread.Field<int>(pool, "_activeParticles"));
    }
}
