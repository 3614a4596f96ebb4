/*
 * Runs the game: applies video preferences, drives a screen state machine from Update and Draw,
 * and renders every screen into a fixed 480x270 target that is then scaled into the window. The
 * three boot steps switch screens directly. All other changes go through RequestScreen, which
 * UpdateTransition turns into a fade out, EnterScreen and a fade in. Heavy loading runs on a
 * background thread whose completion flag and captured exception Update polls. Gameplay advances
 * by time scaled with the game speed preference, while fades, UI and menus use real frame time.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
    /// <summary>
    /// Main class: owns the window, the screen flow and the scene render target
    /// </summary>
    sealed class GameMain : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Size of the scene, scaled to the window
        /// </summary>
        public const int SceneWidth = 480;
        public const int SceneHeight = 270;

        /// <summary>
        /// Duration of each half of the fade between screens
        /// </summary>
        const float _transitionDuration = 0.25f;

        /// <summary>
        /// Duration of the last frame in milliseconds, of gameplay time: scaled by the game speed
        /// preference
        /// </summary>
        public static float ElapsedTimeInMilliseconds { get; private set; }

        /// <summary>
        /// Set in the constructor so other managers, such as the gameover screen, can reach the
        /// running game and request screens.
        /// </summary>
        public static GameMain Instance { get; private set; }

        /// <summary>
        /// HP a second that destructible tiles regain
        /// </summary>
        public float AssistStrength => 1f;

        readonly GraphicsDeviceManager _graphics;
        SpriteBatch _spriteBatch;
        RenderTarget2D _scene;
        Texture2D _pixel;

        /// <summary>
        /// FirstFrame becomes StartLoading on the first Update. PreNone in _requestedScreen means
        /// no change is pending.
        /// </summary>
        ScreenType _currentScreen = ScreenType.FirstFrame;
        ScreenType _requestedScreen = ScreenType.PreNone;
        /// <summary>
        /// _currentTransitionTime counts seconds inside the current half of the fade and restarts
        /// at each half's end.
        /// </summary>
        TransitionState _transitionState;
        float _currentTransitionTime;

        /// <summary>
        /// Written by the loading thread and polled by Update each frame; volatile so the game
        /// thread reads the latest value.
        /// </summary>
        volatile bool _isLoaded;
        Exception _loadingException;

        public GameMain()
        {
            Instance = this;
            // The window opens at twice the scene size, 960x540, unless ApplyGraphics finds a
            // saved resolution.
            _graphics = new GraphicsDeviceManager(this)
            {
                PreferredBackBufferWidth = SceneWidth * 2,
                PreferredBackBufferHeight = SceneHeight * 2
            };
            Content.RootDirectory = "Content";
            // The game draws its own cursor
            IsMouseVisible = false;
            // Resizing works because SceneBounds recomputes the scaled scene from the current back
            // buffer every time it is read.
            Window.AllowUserResizing = true;
        }

        public ScreenType CurrentScreen => _currentScreen;

        /// <summary>
        /// Asks for another screen: the current one fades out, then the new one fades in
        /// </summary>
        public void RequestScreen(ScreenType screen)
        {
            // Only records the target. A later request overwrites an earlier one until the fade
            // out ends. Repeated requests for the same screen, which the loading and outro screens
            // make every frame, change nothing.
            _requestedScreen = screen;
        }

        protected override void Initialize()
        {
            // Preferences load first because the language and ApplyGraphics both read them.
            UserPreferences.Instance.Load();
            LanguageManager.Instance.Load(UserPreferences.Instance.Language);
            ApplyGraphics();
            SettingsManager.Instance.BuildResolutionCatalogue(GraphicsAdapter.DefaultAdapter);
            base.Initialize();
        }

        /// <summary>
        /// Applies the video preferences: resolution, fullscreen and framerate
        /// </summary>
        void ApplyGraphics()
        {
            var preferences = UserPreferences.Instance;
            // A zero or negative saved size keeps the current back buffer size.
            if (preferences.ResolutionWidth > 0 && preferences.ResolutionHeight > 0)
            {
                _graphics.PreferredBackBufferWidth = preferences.ResolutionWidth;
                _graphics.PreferredBackBufferHeight = preferences.ResolutionHeight;
            }
            // Any mode other than No goes fullscreen. Only Yes switches the display mode; other
            // values use MonoGame's borderless fullscreen window.
            _graphics.IsFullScreen = preferences.Fullscreen != FullscreenType.No;
            _graphics.HardwareModeSwitch = preferences.Fullscreen == FullscreenType.Yes;
            _graphics.SynchronizeWithVerticalRetrace = preferences.Framerate == FramerateType.Vsync;
            // Vsync and Uncapped use a variable time step. Every other FramerateType fixes the
            // step at one over its entry in _framerates, so those enum values must index within
            // that table.
            IsFixedTimeStep = preferences.Framerate != FramerateType.Vsync && preferences.Framerate != FramerateType.Uncapped;
            if (IsFixedTimeStep)
                TargetElapsedTime = TimeSpan.FromSeconds(1.0 / _framerates[(int)preferences.Framerate]);
            _graphics.ApplyChanges();
        }

        /// <summary>
        /// Frames per second of each FramerateType
        /// </summary>
        static readonly int[] _framerates = { 60, 60, 75, 144, 165, 240, 60 };

        /// <summary>
        /// Where the scene is drawn in the window: scaled to fit, by whole steps when pixel perfect
        /// </summary>
        Rectangle SceneBounds
        {
            get
            {
                var viewport = GraphicsDevice.PresentationParameters.Bounds;
                // The largest factor that fits both dimensions: a 1000x600 window gives min(2.083,
                // 2.222) = 2.083.
                float scale = Math.Min(viewport.Width / (float)SceneWidth, viewport.Height / (float)SceneHeight);
                // Pixel-perfect mode floors this to 2, drawing the scene at 960x540. Factors below
                // 1 are left unfloored so the scene never collapses to zero size.
                if (UserPreferences.Instance.PixelPerfect && scale >= 1f)
                    scale = (float)Math.Floor(scale);
                int width = (int)(SceneWidth * scale), height = (int)(SceneHeight * scale);
                // The scene is centered and the rest stays black; 960x540 inside 1000x600 sits at
                // (20, 30).
                return new Rectangle((viewport.Width - width) / 2, (viewport.Height - height) / 2, width, height);
            }
        }

        /// <summary>
        /// A window position in scene coordinates
        /// </summary>
        public Point ToScenePosition(Point position)
        {
            var bounds = SceneBounds;
            // Inverts SceneBounds with integer division, so results are truncated, and points in
            // the black bars fall outside 0..479 or 0..269. With bounds (20, 30, 960, 540), window
            // point (500, 300) becomes (240, 135). Math.Max prevents division by zero when the
            // bounds have no size.
            return new Point((position.X - bounds.X) * SceneWidth / Math.Max(1, bounds.Width), (position.Y - bounds.Y) * SceneHeight / Math.Max(1, bounds.Height));
        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            // Every screen is drawn into this target, which Draw then scales once into the window.
            _scene = new RenderTarget2D(GraphicsDevice, SceneWidth, SceneHeight);
            // A 1x1 white texture that Draw stretches and tints black for the fade overlay.
            _pixel = new Texture2D(GraphicsDevice, 1, 1);
            _pixel.SetData(new[] { Color.White });
            TextureManager.Instance.Initialize(Services, Content.RootDirectory, GraphicsDevice);
            SoundManager.Initialize(Content.RootDirectory);
            InputManager.Instance.LoadMapping();
        }

        protected override void UnloadContent()
        {
            SoundManager.Release();
            base.UnloadContent();
        }

        /// <summary>
        /// Loading done off the draw thread while the loading screen turns
        /// </summary>
        void Load()
        {
            // Runs on the background thread started by EnterScreen(StartLoading), alongside the
            // loading screen's Update and Draw.
            try
            {
                TextureManager.Instance.LoadPersistantTextures();
                GameStates.Instance.LoadStates(false);
                TitleScreenManager.Instance.Load();
                IntroManager.Instance.Load();
                OutroManager.Instance.Load();
                BulletPatternsFactory.Instance.Load();
                EnemyCatalog.Instance.Load();
                Level.Load();
                BossCatalog.Instance.Load();
            }
            catch (Exception exception)
            {
                // Kept for Update to rethrow on the game thread. _isLoaded is raised even after a
                // failure, so the flag always ends up set.
                _loadingException = exception;
            }
            _isLoaded = true;
        }

        void EnterScreen(ScreenType screen)
        {
            // Read before _currentScreen changes so the title can tell a return from the outro,
            // which calls SuperReset instead of Reset.
            var previous = _currentScreen;
            _currentScreen = screen;
            switch (screen)
            {
                case ScreenType.StartLoading:
                    // The font and the loading texture load synchronously on the game thread
                    // before the loader thread starts.
                    TextureManager.Instance.LoadFont();
                    TextureManager.Instance.LoadTexture(LoadingManager.TextureId, TextureType.Common);
                    // A background thread, so it does not keep the process alive if the game exits
                    // mid-load.
                    new Thread(Load) { IsBackground = true }.Start();
                    break;
                case ScreenType.Title:
                    if (previous == ScreenType.Outro)
                        TitleScreenManager.Instance.SuperReset();
                    else
                        TitleScreenManager.Instance.Reset();
                    SoundManager.PlayMusic(SoundEvent.MusicMainMenu);
                    break;
                // Entered from the title's new game and from the gameover screen's continue; each
                // entry resets pause and hub state before starting a new run.
                case ScreenType.Gameplay:
                    PauseManager.Instance.Reset();
                    HubManager.Instance.Reset();
                    Level.NewRun();
                    break;
                case ScreenType.Gameover:
                    GameoverManager.Instance.Reset();
                    break;
            }
        }

        void UpdateTransition(float gameTime)
        {
            // A pending request starts the fade out only when no fade is running, so a request
            // made during a fade in waits for it to finish.
            if (_transitionState == TransitionState.None && _requestedScreen != ScreenType.PreNone)
            {
                _transitionState = TransitionState.Disappearing;
                _currentTransitionTime = 0f;
            }
            if (_transitionState == TransitionState.None)
                return;
            _currentTransitionTime += gameTime;
            // Each half lasts 0.25 s of real time; any excess time is dropped when the counter
            // resets.
            if (_currentTransitionTime < _transitionDuration)
                return;
            _currentTransitionTime = 0f;
            // The screen switches at the fully black midpoint. The request is then cleared and the
            // fade in begins.
            if (_transitionState == TransitionState.Disappearing)
            {
                _transitionState = TransitionState.Appearing;
                EnterScreen(_requestedScreen);
                _requestedScreen = ScreenType.PreNone;
            }
            else
                _transitionState = TransitionState.None;
        }

        protected override void Update(GameTime gameTime)
        {
            // A game speed of 10 is the normal speed.
            ElapsedTimeInMilliseconds = (float)gameTime.ElapsedGameTime.TotalMilliseconds * UserPreferences.Instance.GameSpeed / 10f;
            // dt stays in real seconds. A 16.67 ms frame at game speed 15 gives
            // ElapsedTimeInMilliseconds 25, while dt is 0.01667.
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // A loading failure is rethrown here with its original stack trace. Because this check
            // runs before UpdateTransition, the failure surfaces no later than the frame after
            // _isLoaded is seen, before the fade to the disclaimer begins.
            if (_loadingException != null)
                ExceptionDispatchInfo.Capture(_loadingException).Throw();

            // Changed settings are applied and saved once, at the start of the next frame, and the
            // flag is cleared.
            if (UserPreferences.Instance.HasGraphicsChanged)
            {
                ApplyGraphics();
                UserPreferences.Instance.HasGraphicsChanged = false;
                UserPreferences.Instance.Save();
            }
            ScreenShaker.Instance.Update(dt);
            UpdateTransition(dt);
            SoundManager.Update();
            InputManager.Instance.CheckGamepad();
            if (InputManager.Instance.IsTouch)
                VirtualGamePadManager.Instance.UpdateOverlay(dt);
            InputManager.Instance.PlayerDevice.Update(dt);
            switch (_currentScreen)
            {
                // Each boot step advances one frame at a time with no fade: FirstFrame starts
                // loading, and the next frame enters InitialLoading.
                case ScreenType.FirstFrame:
                    EnterScreen(ScreenType.StartLoading);
                    break;
                case ScreenType.StartLoading:
                    EnterScreen(ScreenType.InitialLoading);
                    break;
                case ScreenType.InitialLoading:
                    LoadingManager.Instance.Update(dt);
                    if (_isLoaded)
                        RequestScreen(ScreenType.Disclaimer);
                    break;
                case ScreenType.Disclaimer:
                    var device = InputManager.Instance.PlayerDevice;
                    // Presses count only when no fade is running and the window is active.
                    if (_transitionState == TransitionState.None && IsActive && (device.DetectKeyboardPress(out _, out _, out _) || device.DetectGamepadPress(out _)))
                        DisclaimerManager.Instance.Proceed();
                    if (DisclaimerManager.Instance.HasFinished)
                        RequestScreen(ScreenType.Title);
                    break;
                case ScreenType.Title:
                    if (_transitionState == TransitionState.None)
                        InputManager.Instance.PlayerDevice.HandleTitleInputs(IsActive);
                    TitleScreenManager.Instance.Update(dt, IsActive);
                    if (TitleScreenManager.Instance.ResquestNewGame)
                        RequestScreen(ScreenType.Gameplay);
                    break;
                case ScreenType.Gameplay:
                    // The gameplay and its clock wait while the pause or the map is open, and while a dialog,
                    // a hub screen or a message asks
                    if (_transitionState == TransitionState.None)
                        InputManager.Instance.PlayerDevice.HandlePauseInputs(IsActive);
                    // The pause is checked before the hub. Level time advances only when neither
                    // update returns true, and under the hub only the message UI keeps updating.
                    if (PauseManager.Instance.Update(dt))
                        break;
                    if (HubManager.Instance.Update(dt))
                    {
                        UIManager.Instance.UpdateMessageUI(dt);
                        break;
                    }
                    // The level receives scaled seconds, so game speed changes gameplay only.
                    Level.Update(ElapsedTimeInMilliseconds / 1000f);
                    UIManager.Instance.UpdateIngameUI(dt);
                    UIManager.Instance.UpdateMessageUI(dt);
                    break;
                case ScreenType.Gameover:
                    if (_transitionState == TransitionState.None && InputManager.Instance.PlayerDevice.HandleGameoverInputs(IsActive))
                        GameoverManager.Instance.Proceed();
                    GameoverManager.Instance.Update(dt);
                    break;
                case ScreenType.Outro:
                    if (_transitionState == TransitionState.None && InputManager.Instance.PlayerDevice.HandleOutroInputs(IsActive))
                        OutroManager.Instance.Proceed();
                    OutroManager.Instance.Update(dt, IsActive);
                    if (OutroManager.Instance.HasFinished)
                        RequestScreen(ScreenType.Title);
                    break;
            }
            AchievementHelper.Instance.Update(dt);
            base.Update(gameTime);
        }

        /// <summary>
        /// A run left by closing the game is stored, to continue from the title
        /// </summary>
        protected override void OnExiting(object sender, ExitingEventArgs args)
        {
            // Only a run in progress is stored; closing from any other screen saves nothing here.
            if (_currentScreen == ScreenType.Gameplay)
            {
                GameStates.Instance.StoreRunState();
                GameStates.Instance.SaveStates(true, DataManager.Instance.CanBackupGameState);
            }
            base.OnExiting(sender, args);
        }

        protected override void Draw(GameTime gameTime)
        {
            // First pass: everything is drawn at scene resolution, with point sampling to keep
            // pixel edges hard.
            GraphicsDevice.SetRenderTarget(_scene);
            GraphicsDevice.Clear(Color.Black);
            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp);
            switch (_currentScreen)
            {
                case ScreenType.InitialLoading:
                    LoadingManager.Instance.Draw(_spriteBatch);
                    break;
                case ScreenType.Disclaimer:
                    DisclaimerManager.Instance.Draw(_spriteBatch);
                    break;
                case ScreenType.Title:
                    TitleScreenManager.Instance.Draw(_spriteBatch);
                    if (TitleScreenManager.Instance.InOptions)
                        SettingsManager.Instance.Draw(_spriteBatch);
                    if (TitleScreenManager.Instance.State == TitleScreenState.Introduction)
                        IntroManager.Instance.Draw(_spriteBatch);
                    break;
                case ScreenType.Gameplay:
                    Level.Draw(_spriteBatch);
                    UIManager.Instance.DrawIngameUI(_spriteBatch, Level.Map, Level.Rooms, Level.RoomX, Level.RoomY, Level.Player);
                    UIManager.Instance.DrawMessageUI(_spriteBatch);
                    HubManager.Instance.Draw(_spriteBatch);
                    UIManager.Instance.DrawTimer(_spriteBatch, PauseManager.Instance.IsPaused);
                    PauseManager.Instance.Draw(_spriteBatch);
                    break;
                case ScreenType.Gameover:
                    GameoverManager.Instance.Draw(_spriteBatch);
                    break;
                case ScreenType.Outro:
                    OutroManager.Instance.Draw(_spriteBatch);
                    break;
            }
            // Drawn after the screen so achievements, cursor and touch overlay sit on top, and
            // before the fade so it covers them too.
            AchievementHelper.Instance.Draw(_spriteBatch);
            UIManager.Instance.DrawMouseCursor(_spriteBatch, _currentScreen);
            if (InputManager.Instance.IsTouch && _currentScreen == ScreenType.Gameplay)
                VirtualGamePadManager.Instance.DrawOverlay(_spriteBatch);
            if (_transitionState != TransitionState.None)
            {
                // Opacity rises from 0 to 1 while disappearing and falls while appearing. At 0.1 s
                // it is 0.4 in the fade out and 0.6 in the fade in.
                float fade = _currentTransitionTime / _transitionDuration;
                _spriteBatch.Draw(_pixel, new Rectangle(0, 0, SceneWidth, SceneHeight),
                    Color.Black * (_transitionState == TransitionState.Disappearing ? fade : 1f - fade));
            }
            _spriteBatch.End();

            // Scene scaled to the window, keeping its aspect ratio
            GraphicsDevice.SetRenderTarget(null);
            GraphicsDevice.Clear(Color.Black);
            var bounds = SceneBounds;
            // The shake offset, in scene pixels, is scaled to window pixels; a 2-pixel shake at
            // width 960 moves the scene 4 pixels.
            bounds.Offset(ScreenShaker.Instance.Offset(ScreenShakeType.EntireScreen) * bounds.Width / SceneWidth);
            // Second pass copies the scene into the black-cleared window, with point sampling
            // keeping scaled pixels sharp.
            _spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.PointClamp);
            _spriteBatch.Draw(_scene, bounds, Color.White);
            _spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
