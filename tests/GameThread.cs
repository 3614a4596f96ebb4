using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework;
using ScourgeBringer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs one game for all tests on a thread of its own, as its window and graphics device need,
/// and records each screen it goes through
/// </summary>
static class GameThread
{
    sealed class Recorder : GameComponent
    {
        public Recorder(GameMain game) : base(game) { }

        public override void Update(GameTime gameTime)
        {
            var screen = ((GameMain)Game).CurrentScreen;
            lock (Screens)
                if (Screens[^1] != screen)
                    Screens.Add(screen);
            while (_work.TryDequeue(out var action))
                action();
        }
    }

    static readonly ConcurrentQueue<Action> _work = new ConcurrentQueue<Action>();

    public static readonly List<ScreenType> Screens = new List<ScreenType>();

    static GameMain _game;

    /// <summary>
    /// Keeps the tests' settings and bindings out of the user's folder
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void UseTemporaryUserFolder() =>
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", System.IO.Directory.CreateTempSubdirectory().FullName);

    /// <summary>
    /// The game, started on the first call
    /// </summary>
    public static GameMain Game
    {
        get
        {
            lock (_work)
                if (_game == null)
                    Start();
            return _game;
        }
    }

    static void Start()
    {
        using (var started = new ManualResetEventSlim())
        {
            new Thread(() =>
            {
                var game = new GameMain();
                Screens.Add(game.CurrentScreen);
                game.Components.Add(new Recorder(game));
                _game = game;
                started.Set();
                game.Run();
            }) { IsBackground = true }.Start();
            started.Wait();
        }
    }

    /// <summary>
    /// Waits until the condition holds, read on the game thread between two frames
    /// </summary>
    public static bool WaitUntil(Func<bool> condition, int seconds = 30)
    {
        var watch = Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < seconds)
        {
            if (Invoke(condition))
                return true;
            Thread.Sleep(10);
        }
        return false;
    }

    /// <summary>
    /// Runs a function on the game thread between two frames
    /// </summary>
    public static T Invoke<T>(Func<T> function)
    {
        _ = Game;
        T result = default;
        Exception exception = null;
        using (var done = new ManualResetEventSlim())
        {
            _work.Enqueue(() =>
            {
                try { result = function(); }
                catch (Exception e) { exception = e; }
                done.Set();
            });
            if (!done.Wait(30000))
                throw new TimeoutException("the game thread stopped");
        }
        if (exception != null)
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(exception).Throw();
        return result;
    }

    /// <summary>
    /// New game on the title, as the player chooses it, into the gameplay
    /// </summary>
    public static void NewGame()
    {
        EnsureTitle();
        Invoke(() =>
        {
            UserPreferences.Instance.ReplayIntro = ReplayIntroType.Never;
            GameStates.Instance.SetHasReadDifficultyNotice();
            TitleScreenManager.Instance.Reset();
            TitleScreenManager.Instance.InputSelect(false);
            TitleScreenManager.Instance.Update(0.016f, true);
            TitleScreenManager.Instance.InputSelect(false);
            return 0;
        });
        Assert.True(WaitUntil(() => Game.CurrentScreen == ScreenType.Gameplay && Settled));
    }

    /// <summary>
    /// A private field of the game's state, as the game keeps it
    /// </summary>
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);

    /// <summary>
    /// No screen transition runs
    /// </summary>
    public static bool Settled => Field<TransitionState>(Game, "_transitionState") == TransitionState.None;

    public static void EnsureLoaded() => Assert.True(WaitUntil(() => Game.CurrentScreen >= ScreenType.Disclaimer));

    /// <summary>
    /// Brings the game to the title screen, as a key press on the disclaimer does
    /// </summary>
    public static void EnsureTitle()
    {
        Assert.True(WaitUntil(() => Game.CurrentScreen == ScreenType.Disclaimer && Settled
            || Game.CurrentScreen >= ScreenType.Title));
        Invoke(() => { DisclaimerManager.Instance.Proceed(); return 0; });
        Assert.True(WaitUntil(() => Game.CurrentScreen >= ScreenType.Title && Settled));
    }
}
