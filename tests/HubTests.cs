/*
 * Plays through the tutorial and the hub from a new game. Each test goes from the title into a new
 * game, drives the player with scripted keyboard and mouse states on the game thread, and returns
 * to the title at the end. Run steps the tutorial and the current room while reading every dialog
 * through, and records the tutorial's state and its six permission gates at each step. NewGame,
 * Press and BackToTitle are the shared steps, and Press reads the current key mapping on every
 * call. The last two tests only need the game loaded and check the hub computer's rows from the
 * saved state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ScourgeBringer;
using Xunit;

public class HubTests
{
    /// <summary>
    /// Runs the tutorial on for a while, each dialog read to its end
    /// </summary>
    static void Run(TutorialManager tutorial, List<(TutorialState, bool[])> seen)
    {
        // Forty steps of 0.25 s, 10 s in all.
        for (int i = 0; i < 40; i++)
        {
            // Any open dialog is proceeded through until it closes, so each step starts with no
            // dialog open.
            while (DialogManager.Instance.IsOpen)
                DialogManager.Instance.Proceed();
            tutorial.Update(0.25f);
            Level.CurrentRoom.Update(0.25f, 0.25f);
            // The gates are recorded in this order: move, slash, dash, smash, weapon, exit. The
            // first test's opening table uses the same order.
            seen.Add((tutorial.State, new[] { tutorial.CanMove, tutorial.CanSlash, tutorial.CanDash, tutorial.CanSmash, tutorial.CanDisplayWeapon, tutorial.CanExit }));
        }
    }

    /// <summary>
    /// New game on the title, on a new save, its first game or not
    /// </summary>
    static void NewGame(bool started)
    {
        GameThread.EnsureTitle();
        GameThread.Invoke(() =>
        {
            // Reset(true) gives a new save before the new game starts.
            GameStates.Instance.Reset(true);
            // Marking the game as started makes the new game open on the hub, as the hub tests
            // expect, rather than the tutorial.
            if (started)
                GameStates.Instance.SetHasStartedGame();
            return 0;
        });
        GameThread.NewGame();
    }

    /// <summary>
    /// A key pressed on the keyboard the game reads, as bound now
    /// </summary>
    static void Press(Keys key, MouseState mouse = default)
    {
        var keyboard = GameThread.Field<MouseKeyboardInputHandler>(InputManager.Instance.PlayerDevice, "_keyboardHandler");
        // The mapping is re-read first, so the key is matched against the bindings now in force.
        keyboard.UpdateMapping();
        // An empty state, then the key, so the key reads as a new press rather than one held down.
        keyboard.Update(new KeyboardState(), new MouseState());
        keyboard.Update(new KeyboardState(key), mouse);
    }

    static void BackToTitle()
    {
        // The request runs on the game thread. The wait runs outside it, since the screen change
        // takes frames, and lasts until the game is on the title and settled.
        GameThread.Invoke(() => { GameThread.Game.RequestScreen(ScreenType.Title); return 0; });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Title && GameThread.Settled));
    }

    [Fact]
    public void AFirstNewGameStartsTheTutorialWhoseGatesOpenInTheOrderOfItsStatesAndWhosePortalLeadsOn()
    {
        NewGame(false);
        GameThread.Invoke(() =>
        {
            var tutorial = TutorialManager.Instance;
            var seen = new List<(TutorialState State, bool[] Gates)>();
            // Without a started game, the new game opens on the tutorial tileset.
            Assert.Equal(GameSettings.TutorialTileset, Level.Tileset);
            // Reset so the tutorial begins at its first state.
            tutorial.Reset();
            Run(tutorial, seen);
            // The drone's first words read, the first panel shows the jump key
            Assert.Equal(TutorialPanel.Jump, GameThread.Field<TutorialPanel>(tutorial, "_panel"));
            // Level.RoomX is set before the tutorial hears of the room, so it sees the new room as
            // the current one.
            Action Enter(int x) => () => { Level.RoomX = x; tutorial.EnterRoom(x, 0); };
            Action wave = () => tutorial.FinishWave(0);
            // The tutorial's path as hooks: the rooms in order, the upper and lower-right side
            // rooms, and a finished wave in each fighting room. Run follows each hook so the
            // tutorial can react.
            foreach (var hook in new[] { Enter(1), tutorial.EnterUpperRoom, tutorial.EnterLowerRightRoom, Enter(2), tutorial.EnterRightRoom, Enter(3), wave,
                Enter(4), wave, Enter(5), wave, Enter(6), wave, Enter(7), Enter(8), wave })
            {
                hook();
                Run(tutorial, seen);
            }
            Assert.Equal(TutorialState.PortalFinished, tutorial.State);
            // Each gate opens once, at its step, in order: move, slash, dash, smash, weapon, exit
            var opening = new[] { TutorialState.EntranceWaiting, TutorialState.SlashingDialog, TutorialState.DashingDialog, TutorialState.SmashingDialog,
                TutorialState.BlastingDialog, TutorialState.PortalFinished };
            // Every gate is checked at every recorded step: open from its opening state on and
            // shut before it. This relies on TutorialState's values rising along the tutorial.
            foreach (var (state, gates) in seen)
                for (int gate = 0; gate < gates.Length; gate++)
                    Assert.Equal(state >= opening[gate], gates[gate]);
            // The slashing wait state must have been recorded rather than skipped over.
            Assert.Contains(seen, step => step.State == TutorialState.SlashingWaiting);
            // Into the open portal
            Level.Player.Collider.Position = new Vector2(Room.BossPortalX + Room.BossPortalWidth / 2, Level.CurrentRoom.BossPortalY + Room.BossPortalHeight / 2);
            return 0;
        });
        // After the portal, the game is marked started, the run sits at tileset 0 in the first
        // world's tileset, and world 1's music plays. This is awaited outside Invoke, since it
        // takes game frames.
        Assert.True(GameThread.WaitUntil(() => GameStates.Instance.HasStartedGame && GameStates.Instance.Tileset == 0 && Level.Tileset == GameSettings.FirstTileset
            && SoundManager.CurrentMusic == SoundEvent.MusicWorld1));
        BackToTitle();
    }

    [Fact]
    public void TheTutorialsJumpingRoomKeepsItsWayOnShutUntilItsLessonIsDone()
    {
        NewGame(false);
        GameThread.Invoke(() =>
        {
            // Holds D each frame for up to 300 frames (5 s) until the room changes, then returns
            // the room reached.
            int WalkEast()
            {
                int room = Level.RoomX;
                for (int i = 0; i < 300 && Level.RoomX == room; i++)
                {
                    Press(Keys.D);
                    Level.Update(1 / 60f);
                }
                return Level.RoomX;
            }
            // Entered through its West door.
            Level.Enter((int)TutorialRoom.Jumping, 0, DoorType.West);
            // Still in the jumping room after 5 s: its way east stays shut while the lesson is not
            // done.
            Assert.Equal((int)TutorialRoom.Jumping, WalkEast());
            Assert.False(TutorialManager.Instance.RoomFinished);
            // Up, then down to the lower right: the lesson is done on the way east
            TutorialManager.Instance.EnterUpperRoom();
            Assert.Equal((int)TutorialRoom.WallJumping, WalkEast());
            // A room behind the lesson keeps its way on open
            Level.Enter((int)TutorialRoom.Jumping, 0, DoorType.West);
            Assert.Equal((int)TutorialRoom.WallJumping, WalkEast());
            return 0;
        });
        BackToTitle();
    }

    [Fact]
    public void TheTutorialsBlastingRoomGivesTheDroneWhoseGunFires()
    {
        NewGame(false);
        GameThread.Invoke(() =>
        {
            var states = GameStates.Instance;
            // In from the smashing room, the player floats and spins while the drone's words wait
            Level.Enter((int)TutorialRoom.Blasting, 0, DoorType.West);
            // Seventy updates of 0.1 s, 7 s in all, run before the weapon gate and the ammo are
            // checked.
            for (int i = 0; i < 70; i++)
                Level.Update(0.1f);
            Assert.True(TutorialManager.Instance.CanDisplayWeapon);
            int ammo = states.PlayerAmmo;
            Assert.True(ammo > 0);
            // The drone's words are read through before the click is sent.
            while (DialogManager.Instance.IsOpen)
                DialogManager.Instance.Proceed();
            // MouseState's sixth argument is the right button, so a right click fires the drone's
            // gun and uses one ammo.
            Press(Keys.None, new MouseState(0, 0, 0, ButtonState.Released, ButtonState.Released, ButtonState.Pressed, ButtonState.Released, ButtonState.Released));
            Level.Update(0.1f);
            Assert.Equal(ammo - 1, states.PlayerAmmo);
            return 0;
        });
        BackToTitle();
    }

    [Fact]
    public void InTheHubUpAtTheNPCOpensItsDialogWhoseEndSetsItsFlag()
    {
        NewGame(true);
        GameThread.Invoke(() =>
        {
            var states = GameStates.Instance;
            var dialog = DialogManager.Instance;
            Assert.Equal(RoomType.Hub, Level.CurrentRoom.Type);
            // The player stands 16 px into the NPC's spot on each axis.
            Level.Player.Collider.Position = new Vector2(Room.HubNPCX + 16, Room.HubNPCY + 16);
            // Up is pressed at the NPC, and one player update then opens the dialog.
            Press(InputManager.Instance.UpKey.Key);
            Level.Player.Update(0.016f, Level.CurrentRoom);
            Assert.True(dialog.IsOpen);
            Assert.Equal(DialogConversation.HubFirstMeeting, GameThread.Field<DialogConversation>(dialog, "_conversation"));
            var lines = new List<int>();
            // Each line index is recorded once as the dialog moves on, and the flag must stay
            // unset until the dialog is over.
            while (dialog.IsOpen)
            {
                Assert.False(states.HasFirstTalkedToHub);
                if (lines.Count == 0 || lines[^1] != GameThread.Field<int>(dialog, "_line"))
                    lines.Add(GameThread.Field<int>(dialog, "_line"));
                dialog.Proceed();
            }
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, lines);
            Assert.True(states.HasFirstTalkedToHub);
            // Once the flag is set, the hub NPC moves on to another conversation.
            Assert.NotEqual(DialogConversation.HubFirstMeeting, HubManager.Conversation(NPCType.Hub));
            return 0;
        });
        BackToTitle();
    }

    [Fact]
    public void FromTheHubsFloorAJumpReachesTheGroundBeforeTheNPCAndTheSkillStoneWhereUpUsesThem()
    {
        NewGame(true);
        GameThread.Invoke(() =>
        {
            var keyboard = GameThread.Field<MouseKeyboardInputHandler>(InputManager.Instance.PlayerDevice, "_keyboardHandler");
            var jump = InputManager.Instance.JumpKey.Key;
            // The mapping is refreshed once, since the function below feeds the handler directly
            // instead of going through Press.
            keyboard.UpdateMapping();
            // From the floor at x, a jump with the direction held while the player is short of x
            // toX, then the landing and up
            void JumpOnto(int x, int toX, int groundY)
            {
                // The Y comes from the room's pixel height, putting the player on its floor at the
                // given X.
                Level.Player.Collider.Position = new Vector2(x, Room.RoomTileHeight * Room.TileSize - 24);
                keyboard.Update(new KeyboardState(), new MouseState());
                // 120 frames (2 s): jump is held for the first 20, and D is held while the player
                // is left of toX, so the jump carries onto the target and no further.
                for (int i = 0; i < 120; i++)
                {
                    bool shortOf = Level.Player.Position.X < toX;
                    keyboard.Update(i < 20 ? new KeyboardState(jump, shortOf ? Keys.D : Keys.None) : new KeyboardState(shortOf ? Keys.D : Keys.None), new MouseState());
                    Level.Update(1 / 60f);
                }
                // The collider's bottom must rest at the ledge's height, and up is pressed only
                // after the landing.
                Assert.Equal(groundY, Level.Player.Collider.Bounds.Bottom);
                Press(InputManager.Instance.UpKey.Key);
                Level.Update(1 / 60f);
            }
            // Jumps from 8 px left of the NPC to 8 px right of it, landing at 208.
            JumpOnto(Room.HubNPCX - 8, Room.HubNPCX + 8, 208);
            Assert.True(DialogManager.Instance.IsOpen);
            while (DialogManager.Instance.IsOpen)
                DialogManager.Instance.Proceed();
            // With toX 0, D stays released while the player is right of x 0, so this is a straight
            // jump at the skill stone, landing at 192.
            JumpOnto(Room.HubSkillStoneX + 16, 0, 192);
            // Up there opens the skill tree screen, which is closed again for the steps after.
            Assert.Equal(StaticTextType.Skilltree, HubManager.Instance.Screen);
            HubManager.Instance.Close();
            return 0;
        });
        BackToTitle();
    }

    [Fact]
    public void AStelaReadThroughIsFoundAndThenShownAsFound()
    {
        NewGame(true);
        GameThread.Invoke(() =>
        {
            var ui = UIManager.Instance;
            var room = Level.CurrentRoom;
            // The stela this hub room holds.
            var stela = room.StelaType;
            // Stands at the middle of the stela's area, presses up, and runs one player update.
            void Read()
            {
                Level.Player.Collider.Position = room.StelaArea.Center.ToVector2();
                Press(InputManager.Instance.UpKey.Key);
                Level.Player.Update(0.016f, room);
            }
            // Each answer is a press, then one hub update and one UI update of 1 s.
            void Answer(Keys key)
            {
                Press(key);
                HubManager.Instance.Update(0.016f);
                ui.UpdateMessageUI(1f);
            }
            // Coded until read through with jump; then its own message, and the stela found
            Read();
            Assert.Equal(MessageUIType.StellaCoded, ui.MessageUIType);
            Assert.False(GameStates.Instance.IsStelaFound(stela));
            // Jump answers the coded message. The stela's own message type equals the stela value.
            Answer(InputManager.Instance.JumpKey.Key);
            Assert.Equal(stela, ui.MessageUIType);
            Assert.True(GameStates.Instance.IsStelaFound(stela));
            // Dash closes the message.
            Answer(InputManager.Instance.DashKey.Key);
            Assert.False(ui.IsMessageVisible);
            // Found, it shows its message at once
            Read();
            Assert.Equal(stela, ui.MessageUIType);
            Answer(InputManager.Instance.DashKey.Key);
            return 0;
        });
        BackToTitle();
    }

    [Fact]
    public void TheLastOfTheFirstStelaeFoundPlacesAGreedSteleWhoseTakingRevealsTheMerchant()
    {
        NewGame(true);
        GameThread.Invoke(() =>
        {
            var states = GameStates.Instance;
            // Found in the order 2, 3, 1, so Stella1 is the one that completes the set.
            states.SetStelaFound(MessageUIType.Stella2);
            states.SetStelaFound(MessageUIType.Stella3);
            states.SetStelaFound(MessageUIType.Stella1);
            // In the hub's one room, at its tile; touched, it is taken
            Level.Player.Collider.Position = Level.CurrentRoom.TileToPosition(9, 7);
            Level.Update(0.016f);
            // Taking the stele opens the merchant's revelation, and the flag is set once that
            // dialog is read through.
            Assert.Equal(DialogConversation.MerchantRevelation, GameThread.Field<DialogConversation>(DialogManager.Instance, "_conversation"));
            while (DialogManager.Instance.IsOpen)
                DialogManager.Instance.Proceed();
            Assert.True(states.HasMetGreedBoss);
            return 0;
        });
        BackToTitle();
    }

    [Fact]
    public void TheComputersPagesListTheLogsAndTheEnemiesGameStatesHolds()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var states = GameStates.Instance;
            var language = LanguageManager.Instance;
            // A small enemy killed, the first boss met and the second log found on a new save
            states.Reset(false);
            states.RegisterToBestiary(EnemySize.Small, 1, BestiaryState.Full);
            states.RegisterToBestiary(EnemySize.Boss, 0, BestiaryState.Partial);
            states.GiveLog(LogEntry.Expedition2);
            // Bestiary rows list all small enemies, then medium, then large, then bosses, so
            // firstBoss is the index of the first boss row.
            var bestiary = HubManager.ComputerRows(LogsUIState.Bestiary);
            int firstBoss = states.BestiarySmallEnemies.Length + states.BestiaryMediumEnemies.Length + states.BestiaryLargeEnemies.Length;
            Assert.Equal(firstBoss + states.BestiaryBosses.Length, bestiary.Length);
            // Small enemy 0 is unknown and shows the not-found title, while small enemy 1 shows
            // its name, SmallEnemy2_NAME.
            Assert.Equal(language.Get(GameplayString.Computer_NOTFOUND_TITLE), bestiary[0]);
            Assert.Equal(language.Get(GameplayString.SmallEnemy2_NAME), bestiary[1]);
            // The partly known boss shows its name followed by a space and more text.
            Assert.StartsWith(language.Get(GameplayString.Boss_NAME1) + " ", bestiary[firstBoss]);
            var logs = HubManager.ComputerRows(LogsUIState.ExpeditionLogs);
            // Log 1 is still locked, and log 2 shows its title.
            Assert.Equal(language.Get(DialogsString.Expedition_Locked_Title), logs[0]);
            Assert.Equal(language.Get(DialogsString.Expedition_2_Title), logs[1]);
            return 0;
        });
    }

    [Fact]
    public void TheComputersMenuCountsTheLogsFromTheStartAndItsAchievementsPageListsOneUnlockedByPlay()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var language = LanguageManager.Instance;
            // Wiped and saved, so no log counts toward the total.
            GameStates.Instance.WipeSave();
            var states = GameStates.Instance;
            states.SaveStates(false, false);
            // The menu's first row counts the logs found against a total that grows with
            // World6Difficulty.
            Assert.Equal(language.Get(GameplayString.Computer_EXPEDITIONLOGS) + " 0/" + (19 + states.World6Difficulty), HubManager.ComputerRows(LogsUIState.None)[0]);
            // A death unlocks an achievement, which the page lists
            states.SetGameover();
            states.SaveStates(false, false);
            // Achievement strings come two per achievement from ACHIEVEMENTS_NAME_1, so this is
            // the name of the Bit achievement, unlocked by the game over.
            Assert.Contains(language.Get(PlatformsString.ACHIEVEMENTS_NAME_1 + 2 * (int)Achievement.Bit), HubManager.ComputerRows(LogsUIState.Achievements));
            // Wiped again so that later tests start from an empty save.
            states.WipeSave();
            return 0;
        });
    }
}
