/*
 * Drives boss and mini-boss fights on the game thread. Each test runs inside GameThread.Invoke,
 * builds a fresh run with Enter, and steps the level with Run until a condition holds. It then
 * checks life, phases, drops, music or screens. Fight combines Enter and Run to hand back a boss
 * that is out of its spawner. Game state carries over between tests, so Dispose brings the title
 * music back after each one, and tests that change saved values reset them.
 */
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ScourgeBringer;
using Xunit;

public class BossTests : System.IDisposable
{
    /// <summary>
    /// One frame at 60 fps, so Run's 600-frame cap is 10 s.
    /// </summary>
    const float Frame = 1 / 60f;

    /// <summary>
    /// The fights run on the title screen: its music comes back after each
    /// </summary>
    public void Dispose() => GameThread.Invoke(() =>
    {
        // xUnit disposes a new instance after every test, so this runs after each fight. It only
        // restarts music while the game is still on the title screen.
        if (GameThread.Game.CurrentScreen == ScreenType.Title)
            SoundManager.PlayMusic(SoundEvent.MusicMainMenu);
        return 0;
    });

    /// <summary>
    /// A new run's level, entered at its first room of a type
    /// </summary>
    static Room Enter(RoomType type)
    {
        GameStates.Instance.SetNewGame(false);
        // On from the run's start (tutorial or hub) to the first level
        GameStates.Instance.ToNextLevel(false);
        Level.NewRun();
        // The grid is searched column by column, and the first room of the type wins. Rooms holds
        // null where there is no room, hence the ?. check; with no room of the type, Enter returns
        // null.
        for (int x = 0; x < Level.Rooms.GetLength(0); x++)
            for (int y = 0; y < Level.Rooms.GetLength(1); y++)
                if (Level.Rooms[x, y]?.Type == type)
                {
                    // DoorType.None means the player comes in by no door.
                    Level.Enter(x, y, DoorType.None);
                    return Level.CurrentRoom;
                }
        return null;
    }

    /// <summary>
    /// Frames of the level and its message window until the condition holds, ten seconds at most
    /// </summary>
    static bool Run(System.Func<bool> condition)
    {
        // The condition is checked before every frame, so one that already holds costs no frame.
        // The final call reports whether it held when the loop ended, either way.
        for (int i = 0; i < 600 && !condition(); i++)
        {
            // Both the level and the message window are stepped each frame, so waits on the end
            // message can finish.
            Level.Update(Frame);
            UIManager.Instance.UpdateMessageUI(Frame);
        }
        return condition();
    }

    /// <summary>
    /// The boss of a new run's boss room, out of its spawner and shown
    /// </summary>
    static Boss Fight()
    {
        var room = Enter(RoomType.Boss);
        // The boss only counts once it exists and has stopped hiding. The assert fails the test at
        // once if that takes more than 10 s.
        Assert.True(Run(() => room.Boss != null && !room.Boss.IsHiding));
        return room.Boss;
    }

    [Fact]
    public void TheBossDoorOpensOnceTheMiniBossesAreBeaten()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            // The pre-boss room starts locked while any mini-boss room is still uncleared.
            var room = Enter(RoomType.PreBoss);
            Assert.True(room.IsLocked);
            // Each mini-boss room is cleared in turn, with a frame before each clear so the lock
            // is checked while one is still left. The door only opens after the last clear and one
            // further frame.
            foreach (var miniBoss in Level.Rooms)
                if (miniBoss?.Type == RoomType.MiniBoss)
                {
                    Level.Update(Frame);
                    Assert.True(room.IsLocked);
                    miniBoss.ClearRoom();
                }
            Level.Update(Frame);
            Assert.False(room.IsLocked);
            return 0;
        });
    }

    [Fact]
    public void SlashesTakeTheBossLifeAndItTurnsToItsAltPhaseAtItsThreshold()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            // The second fight the same as the first, though a special ended the first's alt phase
            for (int fight = 0; fight < 2; fight++)
            {
                var boss = Fight();
                // A dash hits once, whatever the frames it goes through the boss
                float life = boss.Life;
                // The second dash reuses hit id 10, so it returns NoHit and the life drops by the
                // single 1 damage.
                boss.HitByPlayer(PlayerAttackType.Dash, 1, Vector2.UnitX, 10);
                Assert.Equal(SmashResult.NoHit, boss.HitByPlayer(PlayerAttackType.Dash, 1, Vector2.UnitX, 10));
                Assert.Equal(life - 1, boss.Life);
                // The alt attack table's threshold: half its life
                float above = boss.Life - boss.InitialLife / 2 - 1;
                Assert.Equal(SmashResult.NormalHit, boss.HitByPlayer(PlayerAttackType.Slash, above, Vector2.UnitX, 1));
                Assert.Equal(boss.InitialLife / 2 + 1, boss.Life);
                Level.Update(Frame);
                Assert.False(boss.IsAltPhase);
                // A slash of 2 with the fresh id 2 takes it to half minus one, 49 in the example,
                // and the next Level.Update switches it to the alt phase.
                boss.HitByPlayer(PlayerAttackType.Slash, 2, Vector2.UnitX, 2);
                Level.Update(Frame);
                Assert.True(boss.IsAltPhase);
                boss.PrepareSpecial();
                boss.FinishSpecial(0);
            }
            return 0;
        });
    }

    [Fact]
    public void AnExplosionTakesItsDamageOnceAndLeavesTheBossOneHP()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var boss = Fight();
            // The counter is read before the hit, so only this hit's share of the damage is
            // compared.
            float dealt = GameThread.Field<float>(GameStates.Instance, "_currentDamageDealt");
            // Its explosion resistance takes a quarter: 10000 damage
            boss.HitByBullet(4 * 10000f, 0f, 0f, Vector2.UnitX, true, false, 0f, 6);
            // Both values sit in one tuple: the life left at exactly 1, and exactly 10000 added to
            // the damage counter.
            Assert.Equal((1f, 10000f), (boss.Life, GameThread.Field<float>(GameStates.Instance, "_currentDamageDealt") - dealt));
            Assert.True(boss.IsAlive);
            return 0;
        });
    }

    [Fact]
    public void ABeatenBossOpensThePortalToTheNextLevelWhoseWorldMusicPlaysAndIsRecorded()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var boss = Fight();
            var room = Level.CurrentRoom;
            // The tileset index before the kill, compared again after the portal.
            int stage = GameStates.Instance.Tileset;
            // No log found yet
            GameStates.Instance.Reset(false);
            // Index 1 is set to -1 as a marker, so the later assert shows that the portal's level
            // change wrote that entry.
            var history = GameThread.Field<float[]>(GameStates.Instance, "_statsDealtDamageHistory");
            history[1] = -1f;
            // Slashing for its whole life kills it. The log, finishing flag and silence are
            // checked at once, before any frame runs.
            boss.HitByPlayer(PlayerAttackType.Slash, boss.Life, Vector2.UnitX, 3);
            // Its world's final log is given, and counted
            Assert.Equal(LogEntry.World1Final, GameStates.Instance.Logs);
            Assert.StartsWith("1/", GameStates.Instance.LogProgressStr);
            Assert.False(boss.IsAlive);
            Assert.True(Level.IsFinishing);
            Assert.Equal(SoundEvent.None, SoundManager.CurrentMusic);
            // The portal has to reach Idle before the player is put in it. Its X and size are the
            // same for every room, while its Y comes from this room.
            Assert.True(Run(() => room.PortalState == BossPortalState.Idle));
            Level.Player.Collider.Position = new Vector2(Room.BossPortalX + Room.BossPortalWidth / 2, room.BossPortalY + Room.BossPortalHeight / 2);
            Level.Update(Frame);
            // One frame with the player inside moves on one level and replaces the current room.
            Assert.Equal(stage + 1, GameStates.Instance.Tileset);
            Assert.NotSame(room, Level.CurrentRoom);
            Assert.NotEqual(-1f, history[1]);
            // Each level plays its world's music: world 1's again after its boss, then world 2's
            Assert.Equal(SoundEvent.MusicWorld1, SoundManager.CurrentMusic);
            // From the portal's level, StagesPerWorld - 1 more steps cross into the second world;
            // EnterLevel then picks that world's music.
            for (int i = 0; i < Level.StagesPerWorld - 1; i++)
                GameStates.Instance.ToNextLevel(false);
            Level.EnterLevel();
            Assert.Equal(SoundEvent.MusicWorld2, SoundManager.CurrentMusic);
            return 0;
        });
    }

    [Fact]
    public void ADroneBulletHurtsTheBossWhoseReinforcementsGoWithIt()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var boss = Fight();
            var room = Level.CurrentRoom;
            float life = boss.Life;
            // A weapon pattern with a default hit source is fired from 30 px left of the boss at
            // angle 0, along +x toward it. Run then waits until its bullet has taken life.
            BulletPatternsFactory.Instance.Create(BulletPatternsFactory.FirstWeaponId, default(HitSource)).Fire(boss.Position - new Vector2(30, 0), 0);
            Assert.True(Run(() => boss.Life < life));
            // Hits less than its 0.1 s cooldown apart: the cooldown runs from the hit that dealt damage
            void Hit(uint id) => boss.HitByBullet(10f, 0f, 0f, Vector2.UnitX, false, false, 0f, id);
            // Only the boss's own frames are stepped, so nothing else acts between the hits below.
            void Frames(int count) { for (int i = 0; i < count; i++) boss.Update(Frame, Level.Player, room); }
            // Seven frames is about 0.117 s, past the 0.1 s cooldown, so hit 100 deals damage.
            Frames(7);
            life = boss.Life;
            Hit(100);
            Assert.True(boss.Life < life);
            Frames(3);
            // Hit 101 comes three frames (0.05 s) after hit 100, inside the cooldown. Life is read
            // after it, so its result does not matter.
            Hit(101);
            life = boss.Life;
            Frames(4);
            // Hit 102 comes about 0.117 s after hit 100 but only 0.067 s after hit 101. It deals
            // damage only if the cooldown counts from hit 100.
            Hit(102);
            Assert.True(boss.Life < life);
            // A reinforcements wave starts at the player's position; more than one enemy means it
            // came in alongside the boss.
            room.InitReinforcementsWave(0, Level.Player.Position);
            Assert.True(Run(() => room.Enemies.Count > 1));
            // The killing slash must empty the room's enemy list in the same call.
            boss.HitByPlayer(PlayerAttackType.Slash, boss.Life, Vector2.UnitX, 5);
            Assert.Empty(room.Enemies);
            return 0;
        });
    }

    [Fact]
    public void AfterTheLastBossTheChosenEndingsOutroPlays()
    {
        // Starts from the title screen, since this test ends on the outro and must leave the game
        // back on the title.
        GameThread.EnsureTitle();
        Assert.True(GameThread.Invoke(() =>
        {
            var boss = Fight();
            // The private tileset field is written through reflection before the killing slash.
            // With this value the kill leads to the end message rather than a portal.
            typeof(GameStates).GetField("_currentTileset", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameStates.Instance, 23);
            boss.HitByPlayer(PlayerAttackType.Slash, boss.Life, Vector2.UnitX, 4);
            var ui = UIManager.Instance;
            Assert.True(Run(() => ui.IsMessageVisible && ui.MessageUIType == MessageUIType.EndMessage));
            // The second choice, then on from its message
            var keyboard = GameThread.Field<MouseKeyboardInputHandler>(InputManager.Instance.PlayerDevice, "_keyboardHandler");
            // An empty state first makes D read as a fresh press. Level.Update applies it before
            // the keys are released again.
            keyboard.Update(new KeyboardState(), new MouseState());
            keyboard.Update(new KeyboardState(Keys.D), new MouseState());
            Level.Update(Frame);
            keyboard.Update(new KeyboardState(), new MouseState());
            Assert.True(Run(() => ui.MessageUIType == MessageUIType.EndMessageChoiceB));
            // MouseState's fourth argument is the left button, so a left click moves on from
            // choice B's message.
            keyboard.Update(new KeyboardState(), new MouseState(0, 0, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            Level.Update(Frame);
            keyboard.Update(new KeyboardState(), new MouseState());
            // The outro track sits (int)EndingType.B events past OutroContinuum, so B's track is
            // found by that offset. The bool goes back out of Invoke to the assert.
            return SoundManager.CurrentMusic == SoundEvent.OutroContinuum + (int)EndingType.B;
        }));
        // The screen changes during later game frames, so it is awaited outside Invoke. The title
        // is then requested and awaited until the game settles.
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Outro));
        GameThread.Invoke(() => { GameThread.Game.RequestScreen(ScreenType.Title); return 0; });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Title && GameThread.Settled));
    }

    [Fact]
    public void AMiniBossTakesItsAltWeaponAfterItsAttacksAndBackAfterItsAltAttack()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var room = Enter(RoomType.MiniBoss);
            Assert.True(Run(() => room.Enemies.Count > 0));
            // Its own frames only: its bullets stay out of play
            var miniBoss = room.Enemies[0];
            // Steps only the mini-boss, for at most 1200 frames (20 s), until its alt-phase flag
            // matches the one asked for.
            bool Attack(bool alt)
            {
                for (int i = 0; i < 1200 && miniBoss.IsAltPhase != alt; i++)
                    miniBoss.Update(Frame, Level.Player, room);
                return miniBoss.IsAltPhase == alt;
            }
            Assert.False(miniBoss.IsAltPhase);
            Assert.True(Attack(true));
            // Called in order: first into its alt phase, then back out after its alt attack.
            Assert.True(Attack(false));
            return 0;
        });
    }

    [Fact]
    public void ABossOneShotWhoseInstanceEndedPlaysAgainOnItsNextUpdate()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var boss = Fight();
            // Its attack sound, a one-shot
            var sound = GameThread.Field<BossSound[]>(boss, "_sounds")[1];
            // The handle is read afresh on each call, so a replaced instance is seen. It counts as
            // playing only if it is valid and FMOD reports it PLAYING.
            bool Playing()
            {
                var played = GameThread.Field<FMOD.Studio.EventInstance>(sound, "_instance");
                played.getPlaybackState(out FMOD.Studio.PLAYBACK_STATE state);
                return played.isValid() && state == FMOD.Studio.PLAYBACK_STATE.PLAYING;
            }
            Assert.True(Run(Playing));
            // The instance is stopped at once and released, so the next Level.Update has to start
            // a new one.
            var ended = GameThread.Field<FMOD.Studio.EventInstance>(sound, "_instance");
            ended.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            ended.release();
            Level.Update(Frame);
            Assert.True(Playing());
            return 0;
        });
    }
}
