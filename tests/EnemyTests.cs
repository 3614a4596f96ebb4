/*
 * Builds rooms, players and enemies by hand, without a run, and checks enemy behaviour one system
 * at a time: waves and doors, pathing, attack timing, kills and money, bullets, stun and bleeding.
 * MakeRoom writes a room in the byte layout Room.Load reads and returns a copy to play in.
 * PlacePlayer and Spawn then put a player and catalogue enemies into it. Each test steps only the
 * systems it checks, frame by frame, and restores any shared setting it changed.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using ScourgeBringer;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// One frame at 60 fps; the frame counts below are in these units.
    /// </summary>
    const float Frame = 1 / 60f;

    /// <summary>
    /// A room as Room.Load reads it: open floor, a West door, and its spawns (size, id, x, y, wave)
    /// in the wave group; walls where the grid test says
    /// </summary>
    static Room MakeRoom((EnemySize Size, int Id, int X, int Y, int Wave)[] waves, System.Func<int, int, bool> wall = null)
    {
        // Fields are written in the exact order and width Room.Load reads them, so a field out of
        // place shifts every later read.
        var data = new MemoryStream();
        var w = new BinaryWriter(data);
        // The room type comes first, followed by header fields all left at zero.
        w.Write((byte)RoomType.Normal); w.Write((byte)0); w.Write(0); w.Write(0);
        w.Write((short)0); w.Write((short)6);
        for (int i = 0; i < 3; i++) { w.Write((short)-1); w.Write((short)-1); }
        // Every tile of the tile grid is -1.
        for (int i = 0; i < Room.RoomTileWidth * Room.RoomTileHeight; i++) w.Write((short)-1);
        // Collider cells go row by row with x fastest; only the cells the wall test picks become
        // Wall.
        for (int y = 0; y < Room.RoomColliderHeight; y++)
            for (int x = 0; x < Room.RoomColliderWidth; x++)
                w.Write((sbyte)(wall != null && wall(x, y) ? ColliderType.Wall : ColliderType.Empty));
        w.Write((byte)0); w.Write((byte)0);
        w.Write((byte)0);
        // The spawn count is one byte, so there can be at most 255 spawns. Each spawn then writes
        // its size, id, x, y, wave and a float 0.
        w.Write((byte)waves.Length);
        foreach (var s in waves) { w.Write((byte)s.Size); w.Write((byte)s.Id); w.Write((short)s.X); w.Write((short)s.Y); w.Write((byte)s.Wave); w.Write(0f); }
        w.Write((byte)0); w.Write((byte)0);
        for (int i = 0; i < 12; i++) w.Write((short)-1);
        w.Write((byte)0);
        // Rewound so Load starts reading from the first byte.
        data.Position = 0;
        var room = new Room();
        room.Load(new BinaryReader(data), 0);
        // Play happens on the copy, made with a West door and no second door, rather than on the
        // loaded room.
        return room.Copy(DoorType.West, DoorType.None);
    }

    /// <summary>
    /// The run's player, placed by its collider
    /// </summary>
    static Player PlacePlayer(Vector2 position)
    {
        // A new Player, placed through its collider's position.
        var player = new Player();
        player.Collider.Position = position;
        return player;
    }

    /// <summary>
    /// A spawned copy of a catalogue enemy, alive, brought in by a spawner
    /// </summary>
    static Enemy Spawn(EnemySize size, int id, Vector2 position, Room room)
    {
        // Works on the Copy() of the catalogue entry, so the catalogue's own enemy is never placed
        // or hit.
        Enemy enemy = EnemyCatalog.Instance[size, id].Copy();
        enemy.Position = position;
        enemy.InitGameplay(true, room, true);
        return enemy;
    }

    [Fact]
    public void EnteringARoomClosesItsDoorsItsWavesSpawnInOrderAndKillingTheLastOpensThem()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            // Two small chasers in wave 0 and a medium enemy in wave 1.
            Room room = MakeRoom(new[] { (EnemySize.Small, 0, 100, 100, 0), (EnemySize.Small, 0, 200, 100, 0), (EnemySize.Medium, 1, 160, 160, 1) });
            PlacePlayer(new Vector2(40, 200));
            // Coming in through the West door closes the doors at once.
            room.Init(DoorType.West, DoorType.None, false);
            Assert.True(room.IsLocked);
            uint slash = 0;
            foreach (var wave in new[] { new[] { EnemySize.Small, EnemySize.Small }, new[] { EnemySize.Medium } })
            {
                // the spawners bring the wave in
                for (int frame = 0; frame < 90; frame++)
                    room.Update(Frame, Frame);
                // Sizes are compared in list order, so the waves must come in separately and in
                // order.
                Assert.Equal(wave, room.Enemies.Select(enemy => enemy.Size));
                // A snapshot of the list, since kills may remove enemies from room.Enemies while
                // it is walked. Each slash gets a new id, because a repeated id is a NoHit.
                foreach (IEnemy enemy in room.Enemies.ToArray())
                    enemy.HitByPlayer(PlayerAttackType.Slash, enemy.Life, Vector2.UnitX, ++slash);
                // The room is still locked after each wave's last kill; what comes next waits on
                // room updates.
                Assert.True(room.IsLocked);
            }
            // One update after the last kill marks the room cleared. The doors then get 60 more
            // frames (1 s) to open.
            room.Update(Frame, Frame);
            Assert.True(room.IsRoomCleared);
            for (int frame = 0; frame < 60; frame++)
                room.Update(Frame, Frame);
            Assert.False(room.IsLocked);
            return 0;
        });
    }

    [Fact]
    public void AnEnemyPathsAroundAWallToThePlayer()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            // a wall from the floor up to 48 px under the ceiling between the chaser and the player
            Room room = MakeRoom(new (EnemySize, int, int, int, int)[0], (x, y) => x >= 20 && x <= 21 && y >= 6);
            Player player = PlacePlayer(new Vector2(260, 200));
            Enemy enemy = Spawn(EnemySize.Small, 0, new Vector2(60, 200), room);
            enemy.ForceAppear();
            // Runs for at most 600 frames (10 s), until the chaser is within 16 px of the player.
            for (int frame = 0; frame < 600 && Vector2.Distance(enemy.Position, player.Position) > 16; frame++)
            {
                // The distance map toward the player is refreshed from the room's collisions
                // before every enemy step.
                PlayerDistanceManager.Instance.Update(room.Collisions, player.Position);
                enemy.Update(Frame, player, room);
                // its centre keeps half its 16 px box off the wall
                Assert.False(new Rectangle(153, 41, 30, 199).Contains(enemy.Position.ToPoint()));
            }
            Assert.InRange(Vector2.Distance(enemy.Position, player.Position), 0, 16);
            return 0;
        });
    }

    [Fact]
    public void AnAttackGoesWarningFireCooldownInItsTimes()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            // the shooter: cooldown 1 s, warning 0.5 s, fire 0.3 s with a volley every 0.1 s; its
            // bullets slowed to 10 % so none leaves the pool meanwhile
            int bulletsSpeed = UserPreferences.Instance.BulletsSpeed;
            // The earlier value is put back after the loop and before any assert, so a failing
            // check still leaves it restored.
            UserPreferences.Instance.BulletsSpeed = UserPreferences.MinBulletsSpeed;
            // Pools are emptied, so the active count starts from this enemy's bullets only.
            BulletPool.CleanAll();
            BulletPool pool = BulletPool.Get(BulletPoolType.Enemy);
            Room room = MakeRoom(new (EnemySize, int, int, int, int)[0]);
            Player player = PlacePlayer(new Vector2(300, 200));
            Enemy enemy = Spawn(EnemySize.Small, 1, new Vector2(60, 120), room);
            enemy.ForceAppear();
            var volleys = new System.Collections.Generic.List<float>();
            // 240 frames is 4 s, enough for the first volley and the next one.
            for (int frame = 0; frame < 240; frame++)
            {
                // A rise in the enemy pool's active count over a frame marks a volley at that
                // frame's time.
                int count = GameThread.Field<int>(pool, "_activeBullets");
                enemy.Update(Frame, player, room);
                BulletPool.UpdateAll(Frame, room, player);
                if (GameThread.Field<int>(pool, "_activeBullets") > count)
                    volleys.Add(frame * Frame);
            }
            UserPreferences.Instance.BulletsSpeed = bulletsSpeed;
            // cooldown then warning before the first volley, fire for 0.3 s, then again
            Assert.InRange(volleys[0], 1.5f - 2 * Frame, 1.5f + 2 * Frame);
            // Every volley within a second of the first lies inside the 0.3 s fire window, with
            // one frame of slack.
            Assert.All(volleys.Where(time => time < volleys[0] + 1), time => Assert.InRange(time, volleys[0], volleys[0] + 0.3f + Frame));
            // The next volley follows the fire, a cooldown and a warning again: 0.3 + 1 + 0.5 =
            // 1.8 s after the first.
            Assert.InRange(volleys.First(time => time > volleys[0] + 1), volleys[0] + 1.8f - 2 * Frame, volleys[0] + 1.8f + 2 * Frame);
            return 0;
        });
    }

    [Fact]
    public void SlashingAnEnemyToZeroHPKillsItDropsItsMoneyAndRegistersItsKill()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            // Emptied, so the coin count below covers this kill only.
            MoneyManager.Instance.Clean();
            // No room is given, so the kill is checked without one.
            Enemy enemy = Spawn(EnemySize.Small, 0, new Vector2(100, 100), null);
            // 1 damage with hit id 1 is a normal hit.
            Assert.Equal(SmashResult.NormalHit, enemy.HitByPlayer(PlayerAttackType.Slash, 1, Vector2.UnitX, 1));
            // a slash hits once
            Assert.Equal(SmashResult.NoHit, enemy.HitByPlayer(PlayerAttackType.Slash, 100, Vector2.UnitX, 1));
            Assert.True(enemy.IsAlive);
            // A slash for its whole life with a new id kills the enemy and disposes of it.
            enemy.HitByPlayer(PlayerAttackType.Slash, enemy.Life, Vector2.UnitX, 2);
            Assert.False(enemy.IsAlive);
            Assert.True(enemy.IsDisposed);
            // its 12 drop as coins of 10, 1 and 1
            Assert.Equal(12, enemy.Money);
            Assert.Equal(3, MoneyManager.Instance.Pool.Count);
            // The kill is registered in full for small enemy 0.
            Assert.Equal(BestiaryState.Full, GameStates.Instance.BestiarySmallEnemies[0]);
            return 0;
        });
    }

    [Fact]
    public void ABulletThatReachesThePlayerTakesHPOnce()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            Room room = MakeRoom(new (EnemySize, int, int, int, int)[0]);
            Player player = PlacePlayer(new Vector2(200, 120));
            int hp = GameStates.Instance.PlayerHP;
            // HP is set to 3, and the saved value is put back at the end.
            GameStates.Instance.PlayerHP = 3;
            BulletPool.CleanAll();
            // a trap's bullet flying right at the player
            Level.SpawnBullet(BulletPatternType.DummyHostile, -1, new Vector2(100, 120), 0, null);
            // 120 frames (2 s) give the bullet time to reach the player. One HP lost over all its
            // frames and no bullet left active show that it hit once and was used up.
            for (int frame = 0; frame < 120; frame++)
                BulletPool.UpdateAll(Frame, room, player);
            Assert.Equal(2, GameStates.Instance.PlayerHP);
            Assert.Equal(0, GameThread.Field<int>(BulletPool.Get(BulletPoolType.Enemy), "_activeBullets"));
            GameStates.Instance.PlayerHP = hp;
            return 0;
        });
    }

    [Fact]
    public void AStunnedEnemyNeitherMovesNorAttacksForItsStunTime()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            Room room = MakeRoom(new (EnemySize, int, int, int, int)[0]);
            Player player = PlacePlayer(new Vector2(180, 120));
            int hp = GameStates.Instance.PlayerHP;
            GameStates.Instance.PlayerHP = 3;
            // the chaser, 20 px from the player, stunned by a smash as it starts following
            Enemy enemy = Spawn(EnemySize.Small, 0, new Vector2(160, 120), room);
            enemy.ForceAppear();
            // One update first, so the chaser has begun following before the smash.
            enemy.Update(Frame, player, room);
            // A smash with 0 damage still counts as a perfect hit.
            Assert.Equal(SmashResult.PerfectHit, enemy.HitByPlayer(PlayerAttackType.Smash, 0, Vector2.Zero, 1));
            Vector2 stunned = enemy.Position;
            void Step()
            {
                PlayerDistanceManager.Instance.Update(room.Collisions, player.Position);
                enemy.Update(Frame, player, room);
            }
            // its stun delay is 1.5 s
            for (float time = 0; time < 1.5f - Frame; time += Frame)
                Step();
            Assert.Equal(stunned, enemy.Position);
            Assert.Equal(3, GameStates.Instance.PlayerHP);
            // One more second: the stun has ended, the chaser moves, and it takes one HP from the
            // player 20 px away.
            for (int frame = 0; frame < 60; frame++)
                Step();
            Assert.NotEqual(stunned, enemy.Position);
            Assert.Equal(2, GameStates.Instance.PlayerHP);
            GameStates.Instance.PlayerHP = hp;
            return 0;
        });
    }

    [Fact]
    public void ABleedingDroneBulletKeepsHurtingACreatureForItsTime()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            // One chaser in wave 0 at (60, 60), brought in by 90 frames of room updates.
            Room room = MakeRoom(new[] { (EnemySize.Small, 0, 60, 60, 0) });
            Player player = PlacePlayer(new Vector2(300, 200));
            room.Init(DoorType.West, DoorType.None, false);
            for (int frame = 0; frame < 90; frame++)
                room.Update(Frame, Frame);
            IEnemy chaser = room.Enemies.Single();
            GameStates states = GameStates.Instance;
            // The mod is set on the run's state, so it is set back to None at the end.
            states.SetPlayerWeapon(states.PlayerWeapon, PlayerWeaponMod.Bleeding, PlayerWeaponMod.None, PlayerWeaponMod.None);
            BulletPool.CleanAll();
            // Fired 20 px left of the chaser at angle 0, straight into it.
            BulletPatternsFactory.Instance.Create(BulletPatternsFactory.FirstWeaponId, default(HitSource)).Fire(chaser.Position - new Vector2(20, 0), 0);
            // The bullet's own hit takes 1, so the life after 30 frames of bullets must be exactly
            // this.
            float life = chaser.Life - 1;
            for (int frame = 0; frame < 30; frame++)
                BulletPool.UpdateAll(Frame, room, player);
            Assert.Equal(life, chaser.Life);
            // 2 a second for 2.5 s, then no more
            for (float time = 0; time < GameSettings.WeaponModBleedingTime + 1; time += Frame)
                room.Update(Frame, Frame);
            Assert.InRange(life - chaser.Life, 5, 5.5f);
            states.SetPlayerWeapon(states.PlayerWeapon, PlayerWeaponMod.None, PlayerWeaponMod.None, PlayerWeaponMod.None);
            return 0;
        });
    }

    [Fact]
    public void MoneyReachingThePlayerIsAddedToTheRunsMoney()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            MoneyPool pool = MoneyManager.Instance.Pool;
            pool.Clean();
            // A coin of kind 2, worth MoneyValue[2], placed at (100, 100) and pushed along +x.
            pool.Add(2, new Vector2(100, 100), Vector2.UnitX);
            int before = GameStates.Instance.TotalMoney;
            // The pool is updated toward a player at (200, 150) until it is empty, for at most 120
            // frames.
            for (int frame = 0; frame < 120 && pool.Count > 0; frame++)
                pool.Update(Frame, new Vector2(200, 150));
            Assert.Equal(0, pool.Count);
            // TotalMoney must grow by exactly that coin's worth.
            Assert.Equal(before + MoneyManager.Instance.MoneyValue[2], GameStates.Instance.TotalMoney);
            return 0;
        });
    }
}
