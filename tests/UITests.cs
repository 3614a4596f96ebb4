/*
 * Tests the HUD, map, pause, gameover and hub computer screens as a player meets them. Some checks
 * render to an off-screen target and read the pixels back; others read private fields by
 * reflection. Render draws into a scene-sized target cleared to transparent and returns its pixels
 * row by row, which At indexes as y times the scene width plus x. InGameplay switches to gameplay,
 * waits until it settles and moves on to the first level. BackToTitle ends each such test so that
 * the next one starts from the title again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ScourgeBringer;
using Xunit;

public class UITests
{
    /// <summary>
    /// The scene as a draw leaves it, read back; on the game thread
    /// </summary>
    static Color[] Render(Action<SpriteBatch> draw)
    {
        var device = GameThread.Game.GraphicsDevice;
        // The target and batch are disposed when Render returns, after the pixels are copied out.
        using var target = new RenderTarget2D(device, GameMain.SceneWidth, GameMain.SceneHeight);
        using var batch = new SpriteBatch(device);
        device.SetRenderTarget(target);
        // A transparent clear means any pixel with colour must come from the draw.
        device.Clear(Color.Transparent);
        batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp);
        draw(batch);
        batch.End();
        // Sets the device back to its default target before the pixels are read.
        device.SetRenderTarget(null);
        var pixels = new Color[GameMain.SceneWidth * GameMain.SceneHeight];
        target.GetData(pixels);
        return pixels;
    }

    static Color At(Color[] pixels, int x, int y) => pixels[y * GameMain.SceneWidth + x];

    /// <summary>
    /// Draws the in-game UI with null and zero arguments, which is enough for the bar and border
    /// these tests read.
    /// </summary>
    static Color[] RenderHUD() => Render(batch => UIManager.Instance.DrawIngameUI(batch, null, null, 0, 0, null));

    static void InGameplay()
    {
        GameThread.EnsureTitle();
        GameThread.Invoke(() => { GameThread.Game.RequestScreen(ScreenType.Gameplay); return 0; });
        // WaitUntil gives false if the game doesn't settle in gameplay, which fails the test here.
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Gameplay && GameThread.Settled));
        // From the run's start (tutorial or hub) on to the first level, the drone's first-run words read
        GameThread.Invoke(() => { GameStates.Instance.SetHasReachedTheHub(); GameStates.Instance.ToNextLevel(false); Level.EnterLevel(); return 0; });
    }

    static void BackToTitle()
    {
        GameThread.Invoke(() => { GameThread.Game.RequestScreen(ScreenType.Title); return 0; });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Title && GameThread.Settled));
    }

    [Fact]
    public void AHitShortensTheHealthBarAndTheWarningStartsAtItsThreshold()
    {
        InGameplay();
        GameThread.Invoke(() =>
        {
            var states = GameStates.Instance;
            var ui = UIManager.Instance;
            states.PlayerMaxHP = 10;
            states.PlayerHP = 5;
            // Updates the HUD once so the first render shows 5 of 10 HP.
            ui.UpdateIngameUI(0.016f);
            // The bar runs 47 pixels from (9, 8): 5 of 10 HP fill it to x 31, 4 to x 27
            var before = RenderHUD();
            // Clears invulnerability so the hit counts; Hit returning true means it landed and
            // took HP.
            Level.Player.ResetInvulnerability();
            Assert.True(Level.Player.Hit(new HitSource(HitSourceType.SmallEnemy, 0, null), Vector2.UnitX));
            ui.UpdateIngameUI(0.016f);

            // 5 of 10 is above 40 %, 4 is at it: the room's border flashes red
            Assert.Equal(Color.Transparent, At(before, 240, 16));
            var warning = At(RenderHUD(), 240, 16);
            Assert.True(warning.R > warning.G + 50, warning.ToString());

            // The lost HP leave the bar once their part has broken up
            ui.UpdateIngameUI(2f);
            for (int frame = 0; frame < 10; frame++)
                ui.UpdateIngameUI(0.1f);
            var after = RenderHUD();
            // Trace: x 29 lies between 27 and 31, in the HP just lost, and x 56 is the bar's end
            // at 9 + 47. The two differ right after the hit and must match once the lost part is
            // gone.
            Assert.NotEqual(At(before, 56, 10), At(before, 29, 10));
            Assert.Equal(At(after, 56, 10), At(after, 29, 10));
            return 0;
        });
        BackToTitle();
    }

    [Fact]
    public void TheMapShowsSeenAndVisitedRoomsAndTeleportsOnlyToAVisitedOne()
    {
        InGameplay();
        var target = GameThread.Invoke(() =>
        {
            // The spawn room is visited, a room beside it seen, most cells hold nothing
            var map = Level.Map;
            // Scans the map column by column and throws if no cell matches, which fails the test.
            Point Find(Func<MapRoomState, bool> match)
            {
                for (int x = 0; x < map.GetLength(0); x++)
                    for (int y = 0; y < map.GetLength(1); y++)
                        if (match(map[x, y]))
                            return new Point(x, y);
                throw new InvalidOperationException();
            }
            Point spawn = new Point(Level.RoomX, Level.RoomY), seen = Find(room => room.State == RoomState.Visible), none = Find(room => room.State == RoomState.None);
            var pause = PauseManager.Instance;
            pause.InputMap();
            Assert.True(pause.InMap);

            // Cells of 21 x 16 in the middle of the scene, each room 17 x 12 inside its doors
            var pixels = Render(batch => pause.Draw(batch));
            // Centres the grid by halving the space the cells leave in the scene. The extra 4
            // pixels on each axis land inside the room, past its doors, so the colour read is the
            // room's own.
            Color Room(Point cell) => At(pixels, (GameMain.SceneWidth - map.GetLength(0) * 21) / 2 + cell.X * 21 + 4, (GameMain.SceneHeight - map.GetLength(1) * 16) / 2 + cell.Y * 16 + 4);
            Assert.NotEqual(Room(none), Room(seen));
            Assert.NotEqual(Room(none), Room(spawn));
            Assert.NotEqual(Room(seen), Room(spawn));

            // A room only seen can't be teleported to, one visited before (an altar's) can
            SelectOnMap(seen);
            Assert.False(UIManager.Instance.CanTeleport);
            // Selecting a room that was only seen must leave the map open.
            pause.InputSelect(false);
            Assert.True(pause.InMap);
            var altar = Find(room => room.RoomType == RoomType.Upgrade);
            // Marks the altar visited by writing its map cell directly.
            map[altar.X, altar.Y].State = RoomState.Visited;
            SelectOnMap(altar);
            Assert.True(UIManager.Instance.CanTeleport);
            // The select closes the map; the teleport itself completes later on the game thread,
            // so the test waits below for the room to change.
            pause.InputSelect(false);
            Assert.False(pause.InMap);
            return altar;
        });
        Assert.True(GameThread.WaitUntil(() => new Point(Level.RoomX, Level.RoomY) == target, 5));
        BackToTitle();
    }

    /// <summary>
    /// Moves the map's selection to a cell, as the direction keys do
    /// </summary>
    static void SelectOnMap(Point cell)
    {
        var pause = PauseManager.Instance;
        // Steps along X first, then Y, with one input per step, and reads the selection again
        // after each input.
        for (var selection = UIManager.Instance.MapSelection; selection != cell; selection = UIManager.Instance.MapSelection)
            if (selection.X < cell.X) pause.InputRight();
            else if (selection.X > cell.X) pause.InputLeft();
            else if (selection.Y < cell.Y) pause.InputDown();
            else pause.InputUp();
    }

    [Fact]
    public void PauseStopsTheGameplayClockAndResumeRestartsIt()
    {
        InGameplay();
        var paused = GameThread.Invoke(() =>
        {
            PauseManager.Instance.InputPause();
            // The clock value at the moment of pausing.
            return GameStates.Instance.CurrentGameTime;
        });
        // Lets half a second of game frames run on the game thread while paused.
        System.Threading.Thread.Sleep(500);
        GameThread.Invoke(() =>
        {
            Assert.True(PauseManager.Instance.IsPaused);
            Assert.Equal(paused, GameStates.Instance.CurrentGameTime);
            PauseManager.Instance.InputPause();
            Assert.False(PauseManager.Instance.IsPaused);
            return 0;
        });
        // After the resume, the clock must move on again within the wait.
        Assert.True(GameThread.WaitUntil(() => !GameStates.Instance.CurrentGameTime.Equals(paused), 5));
        BackToTitle();
    }

    [Fact]
    public void TheGameoverScreenShowsTheTrapThatKilledThePlayerAndContinueStartsARun()
    {
        InGameplay();
        GameThread.Invoke(() =>
        {
            // One HP, so the single hit below is fatal.
            GameStates.Instance.PlayerHP = 1;
            // The two items give the fury bonuses the gameover stats are expected to list.
            DropItemManager.Instance.GiveItem(DropItemType.PlusASuperSlash);
            DropItemManager.Instance.GiveItem(DropItemType.MinusApSuperReload);
            Level.Player.ResetInvulnerability();
            // The special-tile source carries the trap's value, which the gameover screen keeps in
            // its private _trap field.
            return Level.Player.Hit(new HitSource(HitSourceType.SpecialTile, (int)GameoverTrapType.W3ToxicJet, null), Vector2.UnitY);
        });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Gameover && GameThread.Settled));
        Assert.Equal(GameoverTrapType.W3ToxicJet, GameThread.Invoke(() => GameThread.Field<GameoverTrapType>(GameoverManager.Instance, "_trap")));
        // Each fury bonus under its own key: one more super slash, the super reload's step
        var stats = GameThread.Invoke(() => GameoverManager.Stats);
        Assert.Contains((GameplayString.Gameover_FURYSLASHBONUS, "1"), stats);
        Assert.Contains((GameplayString.Gameover_FURYRELOADBONUS, "7%"), stats);
        // Proceed continues from the gameover screen into a new run, so the test expects gameplay
        // with a living player.
        GameThread.Invoke(() => { GameoverManager.Instance.Proceed(); return 0; });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Gameplay && GameThread.Settled));
        Assert.False(GameThread.Invoke(() => Level.Player.IsDead));
        BackToTitle();
    }

    [Fact]
    public void WithThePointerRestingOverAComputerRowAKeyPressMovesTheSelection()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var ui = UIManager.Instance;
            var input = InputManager.Instance;
            var keyboard = GameThread.Field<MouseKeyboardInputHandler>(input.PlayerDevice, "_keyboardHandler");
            // The window point over a scene point, each axis found on its own
            int Window(int scene, Func<int, int> toScene) { int at = 0; while (toScene(at) < scene) at++; return at; }
            var game = GameThread.Game;
            // The pointer rests at scene point (150, 130) with every button released.
            var overStats = new MouseState(Window(150, x => game.ToScenePosition(new Point(x, 0)).X),
                Window(130, y => game.ToScenePosition(new Point(0, y)).Y), 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
            // Each frame feeds one keyboard state with the pointer unmoved, then draws the hub UI
            // once.
            void Frame(Keys key = Keys.None)
            {
                keyboard.Update(new KeyboardState(key), overStats);
                Render(batch => ui.DrawHubUI(batch));
            }
            // Makes the handler use the current key bindings before keys are fed to it.
            keyboard.UpdateMapping();
            // Closes any open dialog first, so the computer screen can open.
            while (DialogManager.Instance.IsOpen)
                DialogManager.Instance.Proceed();
            HubManager.Instance.Open(StaticTextType.Computer);
            // Moved over the fourth row, the pointer selects it; resting there, W moves up a row and
            // Space opens the page selected
            Frame();
            Assert.Equal(3, GameThread.Field<int>(ui, "_logsUISelectedEntry"));
            // Up held for one frame and then released moves the selection from 3 to 2. The
            // pointer, resting and not moving, doesn't select row 3 again.
            Frame(input.UpKey.Key);
            Frame();
            Assert.Equal(2, GameThread.Field<int>(ui, "_logsUISelectedEntry"));
            // JumpKey pressed on entry 2 is expected to open the Achievements page.
            Frame(input.JumpKey.Key);
            Assert.Equal(LogsUIState.Achievements, GameThread.Field<LogsUIState>(ui, "_logsUIState"));
            HubManager.Instance.Close();
            return 0;
        });
    }
}
