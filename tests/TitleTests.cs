using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ScourgeBringer;
using Xunit;

public class TitleTests
{
    static TitleScreenManager Title => TitleScreenManager.Instance;

    /// <summary>
    /// Title reset and past its prompt, on the main menu
    /// </summary>
    static void EnterMainMenu()
    {
        GameStates.Instance.SetHasReadDifficultyNotice();
        Title.Reset();
        Title.InputSelect(false);
        Title.Update(0.016f, true);
        Assert.Equal(TitleScreenState.MainMenu, Title.State);
    }

    [Fact]
    public void AKeyLeavesThePromptAndTheMenuWrapsBothWays()
    {
        GameThread.EnsureTitle();
        GameThread.Invoke(() =>
        {
            Title.Reset();
            Title.InputDown();
            Assert.Equal(TitleScreenState.Engagement, Title.State);
            Title.Update(0.016f, true);
            Assert.Equal(TitleScreenState.MainMenu, Title.State);

            // New game, up to Discord, up to Exit
            Title.InputUp();
            Title.InputUp();
            Title.InputSelect(false);
            Assert.True(Title.InExit);
            Title.InputCancel();
            Assert.False(Title.InExit);

            // Exit, down to Discord, down to New game, down to Settings
            Title.InputDown();
            Title.InputDown();
            Title.InputDown();
            Title.InputSelect(false);
            Assert.True(Title.InOptions);
            Title.InputCancel();
            Assert.False(Title.InOptions);
            Title.Reset();
            return 0;
        });
    }

    static Point _mouseWarp;

    /// <summary>
    /// Mouse at a scene point, else moved there through the window, as GameMain scales the scene; on the game thread.
    /// A warp may land off by a constant (the window's old place after a fullscreen switch): the last one measures it.
    /// </summary>
    static bool MouseAt(int x, int y)
    {
        if (InputManager.Instance.PlayerDevice.MousePosition == new Point(x, y))
            return true;
        var window = GameThread.Game.GraphicsDevice.PresentationParameters.Bounds;
        float scale = System.Math.Min(window.Width / (float)GameMain.SceneWidth, window.Height / (float)GameMain.SceneHeight);
        var offset = Mouse.GetState().Position - _mouseWarp;
        _mouseWarp = new Point((int)((window.Width - GameMain.SceneWidth * scale) / 2 + (x + 0.5f) * scale),
            (int)((window.Height - GameMain.SceneHeight * scale) / 2 + (y + 0.5f) * scale)) - offset;
        Mouse.SetPosition(_mouseWarp.X, _mouseWarp.Y);
        return false;
    }

    [Fact]
    public void MouseSelectsTheEntryUnderItAndClicksElsewhereDoNothing()
    {
        GameThread.EnsureTitle();
        GameThread.Invoke(() => { EnterMainMenu(); return 0; });
        // Credits is the third entry: 16 pixels apart from y 150, at x 40; a frame draws the menu under the mouse
        Assert.True(GameThread.WaitUntil(() => MouseAt(45, 150 + 2 * 16 + 2), 10));
        int frame = 0;
        Assert.True(GameThread.WaitUntil(() => ++frame > 2));
        GameThread.Invoke(() =>
        {
            Title.InputSelect(true);
            Assert.True(Title.InCredits);
            Title.InputCancel();
            return 0;
        });
        Assert.True(GameThread.WaitUntil(() => MouseAt(300, 20), 10));
        GameThread.Invoke(() =>
        {
            Title.InputSelect(true);
            Assert.False(Title.InCredits);
            Title.Reset();
            return 0;
        });
    }

    [Fact]
    public void NewGamePlaysTheIntroAsReplayIntroSaysThenRequestsANewGame()
    {
        GameThread.EnsureTitle();
        GameThread.Invoke(() =>
        {
            // Once: the intro plays, and will not the next time
            UserPreferences.Instance.ReplayIntro = ReplayIntroType.Once;
            EnterMainMenu();
            Title.InputSelect(false);
            Title.Update(0.016f, true);
            Assert.Equal(TitleScreenState.Introduction, Title.State);
            Assert.Equal(ReplayIntroType.Never, UserPreferences.Instance.ReplayIntro);
            for (int scene = 0; scene < 6; scene++)
            {
                Assert.False(Title.ResquestNewGame);
                Title.InputSelect(false);
                Title.InputSelect(false);
                Title.Update(0.75f, true);
            }
            Assert.True(Title.ResquestNewGame);

            // Never: the game starts at once
            EnterMainMenu();
            Title.InputSelect(false);
            Assert.True(Title.ResquestNewGame);
            Title.Update(0.016f, true);
            Assert.Equal(TitleScreenState.MainMenu, Title.State);
            // Left before the game's own update sees the request
            Title.Reset();
            UserPreferences.Instance.ReplayIntro = ReplayIntroType.Once;
            UserPreferences.Instance.Save();
            return 0;
        });
    }

    [Fact]
    public void IntroTypesOutItsSixScenesAndFinishes()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var intro = IntroManager.Instance;
            intro.Reset();
            // Appearing 4 s, waiting 0.25 s, then a character each 0.025 s
            intro.Update(4f);
            intro.Update(0.25f);
            intro.Update(0.135f);
            Assert.Equal("Intro", intro.DisplayedText);
            // Each scene: 4 + 0.25 + 7 characters * 0.025 + 6 s prompt + 0.75 = 11.175 s
            var texts = new System.Collections.Generic.HashSet<string>();
            float time = 4.385f;
            while (!intro.HasFinished)
            {
                texts.Add(intro.DisplayedText);
                intro.Update(0.01f);
                time += 0.01f;
            }
            Assert.InRange(time, 6 * 11.175f, 6 * 11.175f + 0.5f);
            Assert.Superset(new System.Collections.Generic.HashSet<string> { "Intro_1", "Intro_2", "Intro_3", "Intro_4", "Intro_5", "Intro_6" }, texts);
            Assert.True(intro.HasFinished);
            return 0;
        });
    }

    [Fact]
    public void OutroShowsItsEndingTextsThenTheCredits()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            var outro = OutroManager.Instance;
            outro.Reset(EndingType.B);
            outro.Update(4f, true);
            outro.Update(0.25f, true);
            outro.Update(1f, true);
            Assert.Equal("EndingB_1", outro.DisplayedText);
            outro.Proceed();
            outro.Update(0.75f, true);
            outro.Proceed();
            Assert.Equal("EndingB_2", outro.DisplayedText);
            outro.Proceed();
            outro.Update(0.75f, true);
            Assert.Equal("Credits", outro.DisplayedText);
            Assert.False(outro.HasFinished);
            outro.Update(4f, true);
            outro.Proceed();
            outro.Update(0.75f, true);
            Assert.True(outro.HasFinished);
            return 0;
        });
    }

    [Fact]
    public void FinishedOutroReturnsToTheTitlePrompt()
    {
        GameThread.EnsureTitle();
        GameThread.Invoke(() =>
        {
            EnterMainMenu();
            OutroManager.Instance.Reset(EndingType.A);
            GameThread.Game.RequestScreen(ScreenType.Outro);
            return 0;
        });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Outro));
        // The two scenes and the credits, each skipped
        for (int step = 0; step < 7; step++)
            GameThread.Invoke(() => { OutroManager.Instance.Proceed(); OutroManager.Instance.Update(4f, true); return 0; });
        Assert.True(GameThread.WaitUntil(() => GameThread.Game.CurrentScreen == ScreenType.Title && Title.State == TitleScreenState.Engagement));
    }
}
