/*
 * Tests the player's movement, jumps, combat and death in a room built from a predicate that marks
 * wall cells. Play, on the game thread, fills the room's collision grid and swaps the input
 * manager's private player device for a proxy that reports a set move vector and a set of actions.
 * It also resets HP to 3 with no shield and gives the test a player placed in the room, together
 * with a run function. run advances whole 1/60 s frames and empties the action set after each one,
 * so an action added before run lasts exactly one frame, while Move lasts until the test changes
 * it. The last test goes through the real screens instead.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ScourgeBringer;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// The player's input device as a test holds it: Pressed lasts one update
    /// </summary>
    public class FakeInput : DispatchProxy
    {
        /// <summary>
        /// The direction returned for MoveDirection; it stays until the test sets another.
        /// </summary>
        public Vector2 Move;
        internal readonly HashSet<OptionEntry> Pressed = new HashSet<OptionEntry>();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            // Held and pressed read the same set, so an added action counts as both newly pressed
            // and down for its one frame.
            switch (method.Name)
            {
                case "get_MoveDirection": return Move;
                case "IsActionDown":
                case "IsActionPressed": return Pressed.Contains((OptionEntry)args[0]);
            }
            // Any other member returns its type's default: zero for value types, null otherwise.
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    const float Dt = 1 / 60f;

    /// <summary>
    /// A player put in a room whose cells are walls where wall says, driven on the game thread by a
    /// fake device; run(seconds) updates it frame by frame
    /// </summary>
    static void Play(Func<int, int, bool> wall, Vector2 start, Action<Player, FakeInput, Action<float>> test, RoomType type = RoomType.Normal)
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var room = new Room { Type = type };
            // Cells are stored row by row at y * RoomColliderWidth + x; cells the predicate leaves
            // false stay as the new room made them.
            for (int y = 0; y < Room.RoomColliderHeight; y++)
                for (int x = 0; x < Room.RoomColliderWidth; x++)
                    if (wall(x, y))
                        room.Collisions[y * Room.RoomColliderWidth + x] = ColliderType.Wall;
            var device = typeof(InputManager).GetField("_playerDevice", BindingFlags.NonPublic | BindingFlags.Instance);
            object real = device.GetValue(InputManager.Instance);
            var input = DispatchProxy.Create<IInputHandler, FakeInput>();
            var fake = (FakeInput)(object)input;
            device.SetValue(InputManager.Instance, input);
            try
            {
                GameStates.Instance.PlayerHP = 3;
                GameStates.Instance.PlayerShield = 0;
                var player = new Player();
                player.LoadAssets();
                player.InitRoom(start, room);
                test(player, fake, seconds =>
                {
                    // Seconds become a rounded count of frames: 0.1 s gives 6 frames, and Dt gives
                    // exactly one.
                    for (int i = 0; i < Math.Round(seconds / Dt); i++)
                    {
                        player.Update(Dt, room);
                        fake.Pressed.Clear();
                    }
                });
            }
            finally
            {
                device.SetValue(InputManager.Instance, real);
            }
            return 0;
        });
    }

    /// <summary>
    /// Solid from row 20 down; the ledge test's figures of 9 rows for 72 px put the floor's top
    /// edge at y 160.
    /// </summary>
    static bool Floor(int x, int y) => y >= 20;

    [Fact]
    public void ArrowsMoveAsTheDirectionKeysDo()
    {
        // The handler is created on the game thread, and its Update is then fed plain states
        // directly.
        var keyboard = GameThread.Invoke(() => new MouseKeyboardInputHandler());
        keyboard.Update(new KeyboardState(Keys.Left), new MouseState());
        // The left arrow gives -X, and a fresh update with D gives +X, so arrows and letters steer
        // alike.
        Assert.Equal(-Vector2.UnitX, keyboard.MoveDirection);
        keyboard.Update(new KeyboardState(Keys.D), new MouseState());
        Assert.Equal(Vector2.UnitX, keyboard.MoveDirection);
    }

    [Fact]
    public void WalkingStopsAtAWallAndTheFallEndsOnTheFloor()
    {
        // A floor from row 20 and a wall from column 30, which is x 240.
        Play((x, y) => y >= 20 || x >= 30, new Vector2(100, 60), (player, input, run) =>
        {
            // One second of falling from y 60 ends on the floor, 8 px above its top at 160, within
            // 0.99.
            run(1f);
            Assert.Equal(160f - 8f, player.Position.Y, 0.99f);
            input.Move = Vector2.UnitX;
            // Walking right for 1.5 s stops 4 px short of the wall at 240, with Y unchanged.
            run(1.5f);
            Assert.Equal(240f - 4f, player.Position.X, 0.99f);
            Assert.Equal(160f - 8f, player.Position.Y, 0.99f);
        });
    }

    [Theory]
    [InlineData(0.1f, true)]
    [InlineData(0.25f, false)]
    public void AJumpJustAfterLeavingALedgeStillJumps(float late, bool jumps)
    {
        // A ledge at x 160, floor 72 px lower beyond it
        Play((x, y) => y >= 29 || y >= 20 && x < 20, new Vector2(150, 152), (player, input, run) =>
        {
            input.Move = Vector2.UnitX;
            // Step one frame at a time until the player is 4 px past the edge, then stop steering.
            while (player.Position.X < 160 + 4)
                run(Dt);
            input.Move = Vector2.Zero;
            // Wait late seconds off the ledge: after 0.1 s a jump must still work, after 0.25 s it
            // must not.
            run(late);
            float y = player.Position.Y;
            input.Pressed.Add(OptionEntry.Jump);
            run(0.1f);
            // A jump shows as the player rising above the Y measured before the press, within 0.1
            // s.
            Assert.Equal(jumps, player.Position.Y < y);
        });
    }

    [Theory]
    [InlineData(6f, true)]
    [InlineData(60f, false)]
    public void AJumpJustBeforeLandingJumpsOnLanding(float height, bool jumps)
    {
        Play(Floor, new Vector2(100, 60), (player, input, run) =>
        {
            // Fall from y 60 until within height px of the resting Y of 152.
            while (player.Position.Y < 152 - height)
                run(Dt);
            // One press in the air: 6 px above the floor it must be kept until landing, 60 px
            // above it must be lost.
            input.Pressed.Add(OptionEntry.Jump);
            // After landing and 0.1 s more, a kept jump puts the player more than 10 px above the
            // floor.
            while (player.Position.Y < 151)
                run(Dt);
            run(0.1f);
            Assert.Equal(jumps, player.Position.Y < 152 - 10);
        });
    }

    [Fact]
    public void TheThirdSlashEndsTheComboWhichStartsOverAfterItsDelay()
    {
        Play(Floor, new Vector2(100, 152), (player, input, run) =>
        {
            // Slashing on every frame: three slashes 0.2 s apart, then the combo's 0.5 s pause
            for (int frame = 0; frame < 60; frame++)
            {
                input.Pressed.Add(OptionEntry.Slash);
                run(Dt);
            }
            // Sixty frames is one second, enough for the three slashes and the 0.5 s pause, so the
            // slash counter must show the combo ended and a new slash followed.
            Assert.Equal(4u, GameThread.Field<uint>(player, "_slashId"));
            // After a second idle, a slash and then 0.6 s, longer than the pause, the next slash
            // must count as a combo's first, read as _baseSlashId 1.
            run(1f);
            input.Pressed.Add(OptionEntry.Slash);
            run(0.6f);
            input.Pressed.Add(OptionEntry.Slash);
            run(Dt);
            Assert.Equal(1, GameThread.Field<int>(player, "_baseSlashId"));
        });
    }

    [Fact]
    public void ADashCoversItsDistanceInItsTimeAndWaitsItsCooldown()
    {
        Play(Floor, new Vector2(40, 152), (player, input, run) =>
        {
            // The plain dash: Lightning Travel would make it long out of a fight
            GameStates.Instance.RemoveSkill(SkillType.LightningTravel);
            // A short settle first, so the dash starts from standing.
            run(0.1f);
            float x = player.Position.X;
            input.Pressed.Add(OptionEntry.Dash);
            run(0.1f);
            // A dash covers 80 px in 0.1 s, within half a pixel.
            Assert.Equal(x + 80f, player.Position.X, 0.5f);
            // 0.3 s after the first dash, a new press moves the player under 10 px, because the
            // dash is still cooling down.
            run(0.3f);
            x = player.Position.X;
            input.Pressed.Add(OptionEntry.Dash);
            run(0.1f);
            Assert.True(player.Position.X - x < 10f);
            // 0.2 s more and the cooldown is over, so the full 80 px dash works again.
            run(0.2f);
            x = player.Position.X;
            input.Pressed.Add(OptionEntry.Dash);
            run(0.1f);
            Assert.Equal(x + 80f, player.Position.X, 0.5f);
        });
    }

    [Fact]
    public void TheGiftedDroneFiresARoundAShotAndEmptyReloadsForFury()
    {
        Play(Floor, new Vector2(140, 152), (player, input, run) =>
        {
            // The player floats to the tower and spins; the drone comes and the default weapon with it
            run(2.5f);
            var states = GameStates.Instance;
            // With a cleared pool, 3 rounds and no fury, firing every frame for half a second must
            // spend all 3 and leave exactly 3 player bullets.
            BulletPool.CleanAll();
            states.PlayerAmmo = 3;
            states.PlayerFury = 0;
            for (int frame = 0; frame < 30; frame++)
            {
                input.Pressed.Add(OptionEntry.Fire);
                run(Dt);
            }
            Assert.Equal(0, states.PlayerAmmo);
            Assert.Equal(3, GameThread.Field<int>(BulletPool.Get(BulletPoolType.Player), "_activeBullets"));
            // Empty without fury it only clicks; let go, then with fury a press reloads
            run(Dt);
            // With fury at 100, the press reloads to at least 16 rounds and uses some fury without
            // firing, so the bullet count stays 3.
            states.PlayerFury = 100;
            input.Pressed.Add(OptionEntry.Fire);
            run(Dt);
            Assert.True(states.PlayerAmmo >= 16);
            Assert.True(states.PlayerFury < 100);
            Assert.Equal(3, GameThread.Field<int>(BulletPool.Get(BulletPoolType.Player), "_activeBullets"));
        }, RoomType.DroneGift);
    }

    [Fact]
    public void AShotgunFiresASpreadWhereTheDefaultRevolverFiresOneBullet()
    {
        Play(Floor, new Vector2(140, 152), (player, input, run) =>
        {
            run(2.5f);
            // Each weapon is set with no mods and a cleared pool; one press and 0.5 s give 5
            // bullets for the shotgun and 1 for the default weapon.
            foreach (var (weapon, bullets) in new[] { (DropWeaponType.BasicShotgun, 5), (GameSettings.DefaultPlayerWeapon, 1) })
            {
                GameStates.Instance.SetPlayerWeapon(weapon, PlayerWeaponMod.None, PlayerWeaponMod.None, PlayerWeaponMod.None);
                BulletPool.CleanAll();
                input.Pressed.Add(OptionEntry.Fire);
                run(0.5f);
                Assert.Equal(bullets, GameThread.Field<int>(BulletPool.Get(BulletPoolType.Player), "_activeBullets"));
            }
        }, RoomType.DroneGift);
    }

    [Fact]
    public void ASmashSendsAnEnemyBulletBack()
    {
        Play(Floor, new Vector2(100, 152), (player, input, run) =>
        {
            BulletPool.CleanAll();
            // A bullet from pattern 1 goes into the enemy pool 24 px right of the player, with
            // angle MathF.PI.
            var bullet = BulletPatternsFactory.Instance.Create(1, default(HitSource)).Bullet;
            BulletPool.Get(BulletPoolType.Enemy).Add(bullet, default(HitSource), player.Position + new Vector2(24, 0), MathF.PI);
            input.Pressed.Add(OptionEntry.Smash);
            // Within 0.3 s of Smash the enemy pool must be empty, and the first player bullet slot
            // must hold a smashed bullet heading right.
            run(0.3f);
            Assert.Equal(0, GameThread.Field<int>(BulletPool.Get(BulletPoolType.Enemy), "_activeBullets"));
            var back = GameThread.Field<Bullet[]>(BulletPool.Get(BulletPoolType.Player), "_bullets")[0];
            Assert.True(back.Smashed && back.Direction.X > 0.99f);
        });
    }

    [Fact]
    public void AHitTakesHPOnceAndThePlayerIsInvulnerableForItsTime()
    {
        Play(Floor, new Vector2(100, 152), (player, input, run) =>
        {
            // A small enemy hit with damage 1; a second hit at the same moment is refused, so HP
            // goes from 3 to 2 only once.
            var source = new HitSource(HitSourceType.SmallEnemy, 1, null);
            Assert.True(player.Hit(source, Vector2.UnitX));
            Assert.False(player.Hit(source, Vector2.UnitX));
            Assert.Equal(2, GameStates.Instance.PlayerHP);
            // Still invulnerable 0.7 s later but hit again by 0.8 s, leaving 1 HP, and LastHit
            // records the source type.
            run(0.7f);
            Assert.False(player.Hit(source, Vector2.UnitX));
            run(0.1f);
            Assert.True(player.Hit(source, Vector2.UnitX));
            Assert.Equal(1, GameStates.Instance.PlayerHP);
            Assert.Equal(HitSourceType.SmallEnemy, GameStates.Instance.LastHit.Type);
        });
    }

    [Fact]
    public void AtZeroHPTheLevelRequestsTheGameoverScreen()
    {
        // This test uses the real game screens instead of Play, waiting from the test thread while
        // the game loop runs.
        GameThread.EnsureTitle();
        GameThread.Invoke(() =>
        {
            GameStates.Instance.SetNewGame(false);
            GameThread.Game.RequestScreen(ScreenType.Gameplay);
            return 0;
        });
        // WaitUntil runs outside Invoke and is asserted true, so gameplay must become current and
        // GameThread must report settled.
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Gameplay && GameThread.Settled));
        GameThread.Invoke(() =>
        {
            GameStates.Instance.PlayerHP = 1;
            GameStates.Instance.PlayerShield = 0;
            // The hit is sent with 0 as its second argument and must still be accepted at 1 HP
            // with no shield; the wait below then expects the gameover screen.
            Assert.True(Level.Player.Hit(new HitSource(HitSourceType.SmallEnemy, 0, null), Vector2.UnitX));
            return 0;
        });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Gameover));
        GameThread.Invoke(() =>
        {
            // The test ends on the title screen for the tests that follow.
            GameThread.Game.RequestScreen(ScreenType.Title);
            return 0;
        });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Title && GameThread.Settled));
    }
}
