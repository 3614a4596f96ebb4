using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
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
        using var target = new RenderTarget2D(device, GameMain.SceneWidth, GameMain.SceneHeight);
        using var batch = new SpriteBatch(device);
        device.SetRenderTarget(target);
        device.Clear(Color.Transparent);
        batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp);
        draw(batch);
        batch.End();
        device.SetRenderTarget(null);
        var pixels = new Color[GameMain.SceneWidth * GameMain.SceneHeight];
        target.GetData(pixels);
        return pixels;
    }

    static Color At(Color[] pixels, int x, int y) => pixels[y * GameMain.SceneWidth + x];

    static Color[] RenderHUD() => Render(batch => UIManager.Instance.DrawIngameUI(batch, null, null, 0, 0, null));

    static void InGameplay()
    {
        GameThread.EnsureTitle();
        GameThread.Invoke(() => { GameThread.Game.RequestScreen(ScreenType.Gameplay); return 0; });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Gameplay && GameThread.Game.TransitionState == TransitionState.None));
    }

    static void BackToTitle()
    {
        GameThread.Invoke(() => { GameThread.Game.RequestScreen(ScreenType.Title); return 0; });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Title && GameThread.Game.TransitionState == TransitionState.None));
    }

    [Fact]
    public void AHitShortensTheHealthBarAndTheWarningStartsAtItsThreshold()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var states = GameStates.Instance;
            var ui = UIManager.Instance;
            states.PlayerMaxHP = states.PlayerHP = 10;
            ui.UpdateIngameUI(0.016f);
            // The bar runs 47 pixels from (9, 8): its last tenth is the tenth HP
            var full = RenderHUD();
            states.PlayerHP = 5;
            ui.UpdateIngameUI(0.016f);
            ui.UpdateIngameUI(2f);
            for (int frame = 0; frame < 10; frame++)
                ui.UpdateIngameUI(0.1f);
            var hit = RenderHUD();
            Assert.NotEqual(At(full, 56, 10), At(full, 54, 10));
            Assert.Equal(At(hit, 56, 10), At(hit, 54, 10));
            Assert.NotEqual(At(hit, 56, 10), At(hit, 30, 10));

            // 5 of 10 is above 40 %, 4 is at it: the room's border flashes red
            Assert.Equal(Color.Transparent, At(hit, 240, 16));
            states.PlayerHP = 4;
            ui.UpdateIngameUI(0.016f);
            var warning = At(RenderHUD(), 240, 16);
            Assert.True(warning.R > warning.G + 50, warning.ToString());
            return 0;
        });
    }

    [Fact]
    public void TheMapShowsSeenAndVisitedRoomsAndTeleportsOnlyToAVisitedOne()
    {
        InGameplay();
        GameThread.Invoke(() =>
        {
            // A line of four: the player's room, a seen one, a visited one, a hidden one
            Level.Map = new MapRoomState[4, 1];
            Level.Map[0, 0].State = Level.Map[2, 0].State = RoomState.Visited;
            Level.Map[1, 0].State = RoomState.Visible;
            Level.Map[3, 0].State = RoomState.Hidden;
            Level.RoomX = Level.RoomY = 0;
            var pause = PauseManager.Instance;
            pause.InputMap();
            Assert.True(pause.InMap);

            // Cells of 21 x 16 in the middle of the scene, each room 17 x 12 inside its doors
            var pixels = Render(batch => pause.Draw(batch));
            Color Room(int x) => At(pixels, (GameMain.SceneWidth - 4 * 21) / 2 + x * 21 + 10, (GameMain.SceneHeight - 16) / 2 + 8);
            Assert.NotEqual(Room(3), Room(1));
            Assert.NotEqual(Room(3), Room(2));
            Assert.NotEqual(Room(1), Room(2));

            pause.InputRight();
            Assert.False(UIManager.Instance.CanTeleport);
            pause.InputSelect(false);
            Assert.True(pause.InMap);
            pause.InputRight();
            Assert.True(UIManager.Instance.CanTeleport);
            pause.InputSelect(false);
            Assert.False(pause.InMap);
            return 0;
        });
        Assert.True(GameThread.WaitUntil(() => Level.RoomX == 2, 5));
        BackToTitle();
    }

}
