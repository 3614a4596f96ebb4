/*
 * Drives the options screen: it keeps which tab, entry and scroll row are selected, turns key, pad
 * and mouse input into changes of UserPreferences or of InputManager's bindings, and draws the
 * tabs and visible rows. Entries lists the selected tab's entries from the _firstEntries ranges,
 * and MoveSelection, the mouse hit tests and Draw all work on that list through _indexOffset and
 * the same layout constants, so a row's hit area and its drawn place match. Update must run every
 * frame: it advances the blink, bump and highlight timers, works out what the mouse points at,
 * and, while a rebind is pending, takes the next key or button as the new binding. The input
 * methods act on what Update last found under the mouse, and BuildResolutionCatalogue has to run
 * before the Resolution entry is changed.
 */
using FMOD.Studio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// Manages the settings
    /// </summary>
    sealed class SettingsManager
    {
        #region singleton

        /// <summary>
        /// Max item displayed per screen
        /// </summary>
        const int _maxItemPerScreen = 7;

        /// <summary>
        /// Defines if all the buttons can be displayed in the input tab or if we should
        /// simplify because of Steam limited input icons
        /// </summary>
		const bool _canDisplayAllButtons = true;

        /// <summary>
        /// Defines if the player can enable/disable analytics
        /// </summary>
        public const bool CanAnalytics = false;

        /// <summary>
        /// Defines if the player can enable/disable vibration
        /// </summary>
        const bool _canVibrate = false;

        /// <summary>
        /// Created on first use by Instance; the selection and scroll stay as they are between
        /// visits until Reset.
        /// </summary>
        static SettingsManager _instance;

        /// <summary>
        /// Starts on the Game tab with Language selected.
        /// </summary>
        OptionTab _selectedTab = OptionTab.Game;
        OptionEntry _selectedOption = OptionEntry.Language;
        OptionEntry _previousSelectedOption;
        /// <summary>
        /// Index in Entries of the top visible row; MoveSelection keeps the selected row within the
        /// seven rows from here, and SelectTab puts it back to zero.
        /// </summary>
        int _indexOffset;
        /// <summary>
        /// Index into the three parallel resolution lists of the chosen size; set by
        /// BuildResolutionCatalogue and moved by ChangeValue.
        /// </summary>
        int _selectedResolution;

        /// <summary>
        /// Set once by the constructor: grey for idle text, white for the selected row, pink for
        /// mouse highlights and the selection bar, red for the bar while a rebind is pending.
        /// </summary>
        Color _notSelectedColor;
        Color _selectedColor;
        Color _highlightColor;
        Color _errorColor;

        /// <summary>
        /// A blink lasts two periods of this length: Update wraps _currentTextBlinkTime into [0,
        /// 0.2), and DrawMapping hides the pending binding's value during the second half.
        /// </summary>
        const float _textBlinkTime = 0.1f;
        float _currentTextBlinkTime;

        /// <summary>
        /// Cursor is hightlighting a *touch* button
        /// </summary>
        OptionTab _mouseHighlightedTab = OptionTab.None;

        /// <summary>
        /// Tab that was highlighted last frame
        /// </summary>
        OptionTab _previousMouseHighlightedTab = OptionTab.None;

        /// <summary>
        /// Direction that is highlighted
        /// </summary>
        MouseDirectionHighlight _mouseDirectionHighlight;

        /// <summary>
        /// Direction that was highlighted last frame
        /// </summary>
        MouseDirectionHighlight _previousMouseDirectionHighlight;

        /// <summary>
        /// Mouse position last frame
        /// </summary>
        Point _previousMousePosition;

        /// <summary>
        /// The UI is waiting for a remap input
        /// </summary>
        bool _isWaitingForRemapInput;

        /// <summary>
        /// Offset during a bump animation to the left or right
        /// </summary>
        int _xBump;

        /// <summary>
        /// Time before the frame changes during bump animation
        /// </summary>
        const float _bumpFrameTime = 0.05f;

        /// <summary>
        /// Elapsed time since the last frame change during bump animation
        /// </summary>
        float _currentBumpFrameTime;

        /// <summary>
        /// Time before the frame changes during highlight animation
        /// </summary>
        const float _highlightFrameTime = 0.05f;

        /// <summary>
        /// Elapsed time since the last frame change during highlight animation
        /// </summary>
        float _currentHighlightFrameTime;

        /// <summary>
        /// Current frame during highlight animation
        /// </summary>
        int _currentHighlightFrame;

		/// <summary>
		/// Filled together by BuildResolutionCatalogue, one item per distinct width and height; the
		/// same index gives the width, the height and the "WxH" name of one mode.
		/// </summary>
		List<int> _compatibleXResolution;
		List<int> _compatibleYResolution;
		List<string> _compatibleResolutionName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        SettingsManager()
        {
            _notSelectedColor = new Color(150, 150, 160);
            _selectedColor = Color.White;
            _highlightColor = new Color(255, 110, 170);
            _errorColor = Color.Red;
        }

        /// <summary>
        /// First entry of each tab; a tab ends where the next one starts
        /// </summary>
        static readonly OptionEntry[] _firstEntries = { OptionEntry.None, OptionEntry.Language, OptionEntry.Resolution, OptionEntry.Music, OptionEntry.HoldMap, OptionEntry.GameSpeed, OptionEntry.DashInvulnerability + 1 };

        /// <summary>
        /// Layout of the screen
        /// </summary>
        const int _startX = 60;
        /// <summary>
        /// The 360 px width is split into five 72 px tab columns for the tab row, and into two 180
        /// px halves for the left and right steps of a row.
        /// </summary>
        const int _width = 360;
        const int _tabY = 24;
        /// <summary>
        /// Rows start at y 52, 24 px apart, so the seven visible rows span y 52 to 219; the up and
        /// down arrows sit in the 12 px bands just above and below.
        /// </summary>
        const int _startY = 52;
        const int _optionHeight = 24;

        /// <summary>
        /// Visible entries of the selected tab
        /// </summary>
        List<OptionEntry> Entries
        {
            get
            {
                // Walks the enum range of the selected tab, from its first entry up to but not
                // including the next tab's first entry, which is why the table ends with
                // DashInvulnerability + 1. Vibration and Analytics are left out while their
                // switches are false, and both are false here.
                var entries = new List<OptionEntry>();
                for (var entry = _firstEntries[(int)_selectedTab]; entry < _firstEntries[(int)_selectedTab + 1]; entry++)
                    if ((entry != OptionEntry.Vibration || _canVibrate) && (entry != OptionEntry.Analytics || CanAnalytics))
                        entries.Add(entry);
                // A new list is built on each call. SelectTab reads Entries[0] and MoveSelection
                // cycles over its count, so each tab must keep at least one visible entry, or
                // these throw.
                return entries;
            }
        }

        /// <summary>
        /// TitleScreenManager checks this so that a cancel press during a rebind neither closes the
        /// screen nor plays the back sound.
        /// </summary>
        public bool IsWaitingForRemapInput { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isWaitingForRemapInput; } }

        /// <summary>
        /// The bindable entries are the enum range from Up to Map; ValueText, Draw and the input
        /// methods use this to tell bindings from settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool IsMapping(OptionEntry option) => option >= OptionEntry.Up && option <= OptionEntry.Map;

        /// <summary>
        /// The twelve bindings are InputManager's fields named after their entry
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.Reflection.FieldInfo MappingField(OptionEntry option, string device) => typeof(InputManager).GetField(option + device);

        /// <summary>
        /// Text of the current value of an entry
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string ValueText(OptionEntry option)
        {
            var preferences = UserPreferences.Instance;
            var language = LanguageManager.Instance;
            string OnOff(bool value) => language.Get(value ? SettingsString.ON : SettingsString.OFF);
            // Several cases add the enum's number to a first SettingsString key, e.g. ReplayIntro
            // value 2 gives REPLAY_ALWAYS + 2, which needs those keys to follow the enum's order.
            switch (option)
            {
                case OptionEntry.Language: return language.Get(SettingsString.LANGUAGE_NAME);
                // Vlambeer shows the enum's own name; Enabled shows ON and any other value OFF.
                case OptionEntry.Screenshake: return preferences.Screenshake == ScreenShakeSettingType.Vlambeer ? preferences.Screenshake.ToString() : OnOff(preferences.Screenshake == ScreenShakeSettingType.Enabled);
                case OptionEntry.Vibration: return OnOff(preferences.Vibration);
                case OptionEntry.GameoverStats: return OnOff(preferences.GameoverStats);
                case OptionEntry.ReplayIntro: return language.Get(SettingsString.REPLAY_ALWAYS + (int)preferences.ReplayIntro);
                case OptionEntry.Timer: return OnOff(preferences.IngameTimer);
                case OptionEntry.Analytics: return OnOff(preferences.Analytics);
                case OptionEntry.ChallengeToast: return OnOff(preferences.ChallengeNotification);
                // Shows the stored size, not the catalogue's entry, so it reads right even when
                // that size is not in the catalogue.
                case OptionEntry.Resolution: return preferences.ResolutionWidth + "x" + preferences.ResolutionHeight;
                case OptionEntry.Fullscreen: return language.Get(preferences.Fullscreen == FullscreenType.Yes ? SettingsString.FULLSCREEN_YES : preferences.Fullscreen == FullscreenType.No ? SettingsString.FULLSCREEN_NO : SettingsString.FULLSCREEN_BORDERLESS);
                case OptionEntry.Framerate: return language.Get(SettingsString.FRAMERATE_VSYNC + (int)preferences.Framerate);
                case OptionEntry.PixelPerfect: return OnOff(preferences.PixelPerfect);
                case OptionEntry.Music: return preferences.MusicVolume.ToString();
                case OptionEntry.Sfx: return preferences.SfxVolume.ToString();
                case OptionEntry.MusicStyle: return language.Get(SettingsString.MUSIC_STYLE_DYNAMIC + (int)preferences.MusicStyle);
                case OptionEntry.HoldMap: return language.Get(preferences.HoldMap ? SettingsString.HOLD_MAP_ON : SettingsString.HOLD_MAP_OFF);
                case OptionEntry.RightStick: return language.Get(SettingsString.RIGHT_STICK_AIM_OFF + (int)preferences.RightStick);
                case OptionEntry.ButtonPrompts: return preferences.ButtonPrompts.ToString();
                // Off uses the shared OFF word; the other values count from MOUSE_AIM_FIREONLY, so
                // value 1 gives that key and value 2 the next one.
                case OptionEntry.MouseAiming: return preferences.MouseAiming == MouseAimType.Off ? OnOff(false) : language.Get(SettingsString.MOUSE_AIM_FIREONLY + (int)preferences.MouseAiming - 1);
                case OptionEntry.AutoButton: return OnOff(preferences.AutoRepeat);
                // Speeds are stored in tenths: a stored 10 reads "100%", 7 reads "70%".
                case OptionEntry.GameSpeed: return preferences.GameSpeed * 10 + "%";
                case OptionEntry.BulletsSpeed: return preferences.BulletsSpeed * 10 + "%";
                case OptionEntry.LowHealth: return OnOff(preferences.LowHealth);
                case OptionEntry.HDFont: return language.Get(preferences.HDFont ? SettingsString.FONTTYPE_HD : SettingsString.FONTTYPE_PIXEL);
                case OptionEntry.HPAssist: return language.Get(SettingsString.HP_REGEN_NONE + (int)preferences.HPAssist);
                case OptionEntry.AdaptiveDifficulty: return OnOff(preferences.AdaptiveDifficulty);
                case OptionEntry.ReduceFlashes: return OnOff(preferences.ReduceFlashes);
                case OptionEntry.DashInvulnerability: return OnOff(preferences.DashInvulnerability);
            }
            // Every entry without a case is treated as a binding and shows "key name / pad button"
            // from InputManager's two fields for it. Type.GetField returns null for a name it
            // cannot find, and GetValue on that throws, so each such entry needs both fields.
            return ((KeyboardMapping)MappingField(option, "Key").GetValue(InputManager.Instance)).Name + " / " +
                ((GamepadMapping)MappingField(option, "Button").GetValue(InputManager.Instance)).Button;
        }

        /// <summary>
        /// Label of an entry
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string Label(OptionEntry option)
        {
            var language = LanguageManager.Instance;
            // Only entries whose label key differs from their own name are listed; the rest go
            // through the name lookup below.
            switch (option)
            {
                case OptionEntry.ReplayIntro: return language.Get(SettingsString.REPLAY_INTRO);
                case OptionEntry.ChallengeToast: return language.Get(SettingsString.CHALLENGE_TOAST);
                case OptionEntry.MusicStyle: return language.Get(SettingsString.MUSIC_STYLE);
                case OptionEntry.HoldMap: return language.Get(SettingsString.HOLD_MAP);
                case OptionEntry.RightStick: return language.Get(SettingsString.RIGHT_STICK_XBOX);
                case OptionEntry.ButtonPrompts: return language.Get(SettingsString.PROMPTS);
                case OptionEntry.MouseAiming: return language.Get(SettingsString.MOUSE_AIM);
                case OptionEntry.Fire: return language.Get(SettingsString.SHOOT);
                case OptionEntry.BlockMove: return language.Get(SettingsString.BLOCKMOVE);
                case OptionEntry.Special: return language.Get(SettingsString.SUPER);
                case OptionEntry.AutoButton: return language.Get(SettingsString.AUTOMASH);
                case OptionEntry.GameSpeed: return language.Get(SettingsString.SPEED);
                case OptionEntry.BulletsSpeed: return language.Get(SettingsString.BULLETS_SPEED);
                case OptionEntry.HDFont: return language.Get(SettingsString.FONTTYPE);
                case OptionEntry.HPAssist: return language.Get(SettingsString.HP_REGEN);
                case OptionEntry.ReduceFlashes: return language.Get(SettingsString.FLASH_REDUCTION);
                case OptionEntry.AdaptiveDifficulty: return language.Get(SettingsString.ADAPTIVE_DIFFICULTY);
            }
            // The other entries share their key's name
            return System.Enum.TryParse(option.ToString().ToUpperInvariant(), out SettingsString key) ? language.Get(key) : option.ToString();
        }

        /// <summary>
        /// Wraps a one-step move around count values: 0 with direction -1 and count 3 gives (0 - 1
        /// + 3) % 3 = 2, and 2 with +1 gives 0. Adding count keeps the sum non-negative for any
        /// direction down to -count; a count of zero throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static int Cycle(int value, int direction, int count) => (value + direction + count) % count;

        /// <summary>
        /// Bounds a stepped value without wrapping, so volumes and speeds stop at their ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        /// <summary>
        /// Changes the value of the selected entry by one step
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ChangeValue(int direction)
        {
            var preferences = UserPreferences.Instance;
            switch (_selectedOption)
            {
                case OptionEntry.Language:
                    // Cycles through the languages below Language.Count, then loads that
                    // language's texts and reloads the font.
                    preferences.Language = (Language)Cycle((int)preferences.Language, direction, (int)Language.Count);
                    LanguageManager.Instance.Load(preferences.Language);
                    TextureManager.Instance.LoadFont();
                    break;
                // The cycles over 3 step through exactly three values of those enums; a value past
                // the third would never be reached this way.
                case OptionEntry.Screenshake: preferences.Screenshake = (ScreenShakeSettingType)Cycle((int)preferences.Screenshake, direction, 3); break;
                case OptionEntry.Vibration: preferences.Vibration = !preferences.Vibration; break;
                case OptionEntry.GameoverStats: preferences.GameoverStats = !preferences.GameoverStats; break;
                case OptionEntry.ReplayIntro: preferences.ReplayIntro = (ReplayIntroType)Cycle((int)preferences.ReplayIntro, direction, 3); break;
                case OptionEntry.Timer: preferences.IngameTimer = !preferences.IngameTimer; break;
                case OptionEntry.Analytics: preferences.Analytics = !preferences.Analytics; break;
                case OptionEntry.ChallengeToast: preferences.ChallengeNotification = !preferences.ChallengeNotification; break;
                case OptionEntry.Resolution:
                    // An empty catalogue leaves the resolution as it is; the lists must already
                    // exist from BuildResolutionCatalogue, as a null list would throw here.
                    if (_compatibleXResolution.Count == 0)
                        break;
                    _selectedResolution = Cycle(_selectedResolution, direction, _compatibleXResolution.Count);
                    preferences.ResolutionWidth = _compatibleXResolution[_selectedResolution];
                    preferences.ResolutionHeight = _compatibleYResolution[_selectedResolution];
                    break;
                case OptionEntry.Fullscreen: preferences.Fullscreen = (FullscreenType)Cycle((int)preferences.Fullscreen, direction, 3); break;
                case OptionEntry.Framerate:
                    // Steps through every framerate value up to Uncapped and raises
                    // HasGraphicsChanged, which no other entry here sets.
                    preferences.Framerate = (FramerateType)Cycle((int)preferences.Framerate, direction, (int)FramerateType.Uncapped + 1);
                    preferences.HasGraphicsChanged = true;
                    break;
                case OptionEntry.PixelPerfect: preferences.PixelPerfect = !preferences.PixelPerfect; break;
                // Volumes move one step within 0 to 10 and stop at the ends: 10 plus 1 stays 10.
                case OptionEntry.Music: preferences.MusicVolume = Clamp(preferences.MusicVolume + direction, 0, 10); break;
                case OptionEntry.Sfx: preferences.SfxVolume = Clamp(preferences.SfxVolume + direction, 0, 10); break;
                case OptionEntry.MusicStyle: preferences.MusicStyle = (MusicStyleType)Cycle((int)preferences.MusicStyle, direction, 3); break;
                case OptionEntry.HoldMap: preferences.HoldMap = !preferences.HoldMap; break;
                case OptionEntry.RightStick: preferences.RightStick = (RightStickType)Cycle((int)preferences.RightStick, direction, 3); break;
                case OptionEntry.ButtonPrompts: preferences.ButtonPrompts = (ButtonPromptsType)Cycle((int)preferences.ButtonPrompts, direction, 3); break;
                case OptionEntry.MouseAiming: preferences.MouseAiming = (MouseAimType)Cycle((int)preferences.MouseAiming, direction, 3); break;
                case OptionEntry.AutoButton: preferences.AutoRepeat = !preferences.AutoRepeat; break;
                // Speeds stop at UserPreferences' bounds and are stored in tenths, as ValueText
                // shows.
                case OptionEntry.GameSpeed: preferences.GameSpeed = Clamp(preferences.GameSpeed + direction, UserPreferences.MinGameSpeed, UserPreferences.MaxGameSpeed); break;
                case OptionEntry.BulletsSpeed: preferences.BulletsSpeed = Clamp(preferences.BulletsSpeed + direction, UserPreferences.MinBulletsSpeed, UserPreferences.MaxBulletsSpeed); break;
                case OptionEntry.LowHealth: preferences.LowHealth = !preferences.LowHealth; break;
                case OptionEntry.HDFont: preferences.HDFont = !preferences.HDFont; break;
                case OptionEntry.HPAssist: preferences.HPAssist = (HPAssistType)Cycle((int)preferences.HPAssist, direction, 3); break;
                case OptionEntry.AdaptiveDifficulty: preferences.AdaptiveDifficulty = !preferences.AdaptiveDifficulty; break;
                case OptionEntry.ReduceFlashes: preferences.ReduceFlashes = !preferences.ReduceFlashes; break;
                case OptionEntry.DashInvulnerability: preferences.DashInvulnerability = !preferences.DashInvulnerability; break;
                // Entries without a case, the bindings among them, return before saving, so a left
                // or right step on them changes and writes nothing.
                default: return;
            }
            // Each change is written at once, with no separate confirm step.
            preferences.Save();
        }

        /// <summary>
        /// Moves the selection within the tab, scrolling by whole rows
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MoveSelection(int direction)
        {
            // IndexOf gives -1 when the selection is not in this tab; Cycle then lands on 0 going
            // down and on Count - 2 going up.
            var entries = Entries;
            var index = Cycle(entries.IndexOf(_selectedOption), direction, entries.Count);
            _selectedOption = entries[index];
            // Scrolls by as little as keeps the new row visible. With 10 entries and offset 0,
            // going down to index 7 sets offset 7 - 7 + 1 = 1; wrapping from index 9 to 0 sets it
            // back to 0.
            if (index < _indexOffset)
                _indexOffset = index;
            else if (index >= _indexOffset + _maxItemPerScreen)
                _indexOffset = index - _maxItemPerScreen + 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SelectTab(OptionTab tab)
        {
            // A tab change always selects its first visible entry, scrolls to the top and drops a
            // pending rebind.
            _selectedTab = tab;
            _selectedOption = Entries[0];
            _indexOffset = 0;
            _isWaitingForRemapInput = false;
        }

        /// <summary>
        /// Gets the unique instance of settings manager
        /// </summary>
        public static SettingsManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_instance == null)
                    _instance = new SettingsManager();

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Resets to original state
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Each opening from the title menu comes here: back to the Game tab, with no bump left
            // from last time.
            SelectTab(OptionTab.Game);
            _xBump = 0;
        }

        /// <summary>
        /// Updates the settings screen
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime)
        {
            // Keeps the blink time in [0, 0.2): one on half and one off half.
            _currentTextBlinkTime = (_currentTextBlinkTime + gameTime) % (_textBlinkTime * 2);
            // The bump offset walks back to zero by one pixel each 0.05 s, so a bump of 2 settles
            // after two steps.
            if (_xBump != 0 && (_currentBumpFrameTime += gameTime) >= _bumpFrameTime)
            {
                _currentBumpFrameTime = 0;
                _xBump -= System.Math.Sign(_xBump);
            }
            // The highlight frame only grows; DrawOption uses it modulo 4 for the pulsing bar.
            if ((_currentHighlightFrameTime += gameTime) >= _highlightFrameTime)
            {
                _currentHighlightFrameTime = 0;
                _currentHighlightFrame++;
            }

            // Mouse highlight of a tab, an arrow or an entry
            _previousMouseHighlightedTab = _mouseHighlightedTab;
            _previousMouseDirectionHighlight = _mouseDirectionHighlight;
            _previousSelectedOption = _selectedOption;
            // A missing mouse becomes (-1, -1), which lies outside every area tested below.
            var mouse = InputManager.Instance.PlayerDevice.MousePosition ?? new Point(-1, -1);
            _mouseHighlightedTab = OptionTab.None;
            _mouseDirectionHighlight = MouseDirectionHighlight.None;
            // The tab row is 12 px high; the tab is the fifth of the width the mouse is in, e.g. x
            // 200 gives (200 - 60) * 5 / 360 = 1, the tab after Game.
            if (mouse.Y >= _tabY && mouse.Y < _tabY + 12 && mouse.X >= _startX && mouse.X < _startX + _width)
                _mouseHighlightedTab = OptionTab.Game + (mouse.X - _startX) * 5 / _width;
            else if (mouse.X >= _startX && mouse.X < _startX + _width && mouse.Y >= _startY && mouse.Y < _startY + _maxItemPerScreen * _optionHeight)
            {
                var entries = Entries;
                // Row under the mouse counted from the first visible row: y 100 with offset 2
                // gives 2 + 48 / 24 = 4.
                var index = _indexOffset + (mouse.Y - _startY) / _optionHeight;
                // Blank rows past the list's end and a pending rebind leave the selection and the
                // highlight alone.
                if (index < entries.Count && !_isWaitingForRemapInput)
                {
                    // The mouse selects only when it moves, so that keys keep the selection they give
                    if (mouse != _previousMousePosition)
                        _selectedOption = entries[index];
                    // The left half of a row stands for a step left and the right half for a step
                    // right, which InputRight uses on a click.
                    _mouseDirectionHighlight = mouse.X < _startX + _width / 2 ? MouseDirectionHighlight.Left : MouseDirectionHighlight.Right;
                }
            }
            else if (mouse.Y >= _startY - 12 && mouse.Y < _startY && mouse.X >= _startX && mouse.X < _startX + _width)
                _mouseDirectionHighlight = MouseDirectionHighlight.Up;
            else if (mouse.Y >= _startY + _maxItemPerScreen * _optionHeight && mouse.Y < _startY + _maxItemPerScreen * _optionHeight + 12 && mouse.X >= _startX && mouse.X < _startX + _width)
                _mouseDirectionHighlight = MouseDirectionHighlight.Down;

            // Stored after the tests, so the next frame can tell a moving mouse from a still one.
            _previousMousePosition = mouse;

            // Past here only while a rebind is pending: a keyboard key or mouse button is checked
            // before a pad button, and with neither the wait goes on to the next frame.
            if (!_isWaitingForRemapInput)
                return;
            var device = InputManager.Instance.PlayerDevice;
            if (device.DetectKeyboardPress(out var key, out var mouseButton, out var type))
            {
                // A mouse button is stored as a keyboard binding of mouse type, so the Key field
                // holds either kind.
                MappingField(_selectedOption, "Key").SetValue(InputManager.Instance, type == KeyboardMappingType.Mouse ? new KeyboardMapping(mouseButton) : new KeyboardMapping(key));
                InputManager.Instance.SetChangedKeyboardMapping();
            }
            else if (device.DetectGamepadPress(out var button))
            {
                MappingField(_selectedOption, "Button").SetValue(InputManager.Instance, new GamepadMapping(button));
                InputManager.Instance.SetChangedGamepadMapping();
            }
            else
                return;
            // After either binding the wait ends, the device's rebind press is cleared and the
            // bindings are written.
            _isWaitingForRemapInput = false;
            device.ClearRebindPress();
            InputManager.Instance.SaveMapping();
        }

        /// <summary>
        /// Starts a bump animation to the left
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BumpLeft()
        {
            _xBump = -2;
            _currentBumpFrameTime = 0;
        }

        /// <summary>
        /// Starts a bump animation to the right
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BumpRight()
        {
            _xBump = 2;
            _currentBumpFrameTime = 0;
        }

        /// <summary>
        /// Input received to move up
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputUp()
        {
            // While a rebind is pending the directions are ignored here; Update takes the press
            // instead.
            if (!_isWaitingForRemapInput)
                MoveSelection(-1);
        }

        /// <summary>
        /// Input received to move down
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputDown()
        {
            if (!_isWaitingForRemapInput)
                MoveSelection(1);
        }

        /// <summary>
        /// Input received to move left
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputLeft()
        {
            if (_isWaitingForRemapInput)
                return;
            // The bump plays even when ChangeValue leaves the value as it is, as on a binding or a
            // volume already at 0.
            BumpLeft();
            ChangeValue(-1);
        }

        /// <summary>
        /// Input received to move right
        /// </summary>
        /// <param name="fromTouch">Was from touch?</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputRight(bool fromTouch = false)
        {
            // A pending rebind ignores this input too. On a click the branches go in order: a tab,
            // the up arrow, the down arrow, a binding row, then the left or right half of a row.
            if (_isWaitingForRemapInput)
                return;
            // A click acts on what the mouse highlights
            if (fromTouch && _mouseHighlightedTab != OptionTab.None)
                SelectTab(_mouseHighlightedTab);
            else if (fromTouch && _mouseDirectionHighlight == MouseDirectionHighlight.Up)
                MoveSelection(-1);
            else if (fromTouch && _mouseDirectionHighlight == MouseDirectionHighlight.Down)
                MoveSelection(1);
            else if (fromTouch && IsMapping(_selectedOption))
                InputOption();
            else if (fromTouch && _mouseDirectionHighlight == MouseDirectionHighlight.Left)
                InputLeft();
            else if (!fromTouch || _mouseDirectionHighlight == MouseDirectionHighlight.Right)
            {
                // Reached by every non-touch press, and by a click on the right half of a row; a
                // click on nothing highlighted does nothing.
                BumpRight();
                ChangeValue(1);
            }
        }

        /// <summary>
        /// Input received to select something
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputOption()
        {
            // On a binding, waits for the new key or button; elsewhere in the controls tab, restores
            // the default bindings
            if (IsMapping(_selectedOption))
            {
                // Clears the device's pending rebind press before waiting; Update then takes the
                // next key, mouse button or pad button.
                InputManager.Instance.PlayerDevice.ClearRebindPress();
                _isWaitingForRemapInput = true;
            }
            else if (_selectedTab == OptionTab.Controls)
            {
                // Elsewhere on the Controls tab the same input restores every default binding,
                // marks both devices' bindings changed and saves them, as the RESET prompt tells.
                InputManager.Instance.RestoreDefaultMapping();
                InputManager.Instance.SetChangedKeyboardMapping();
                InputManager.Instance.SetChangedGamepadMapping();
                InputManager.Instance.SaveMapping();
            }
        }

        /// <summary>
        /// Input received to move to the left tab
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputTabLeft()
        {
            // Tabs wrap: left of Game is Accessibility and right of Accessibility is Game; the
            // tabs between must be consecutive enum values.
            SelectTab(_selectedTab == OptionTab.Game ? OptionTab.Accessibility : _selectedTab - 1);
        }

        /// <summary>
        /// Input received to move to the right tab
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputTabRight()
        {
            SelectTab(_selectedTab == OptionTab.Accessibility ? OptionTab.Game : _selectedTab + 1);
        }

        /// <summary>
        /// Draws the settings screen
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
            var texture = TextureManager.Instance[TextureManager.PauseSettingsTextureId, TextureType.Common];
            var font = TextureManager.Instance.Font;
            var language = LanguageManager.Instance;
            var mouse = InputManager.Instance.PlayerDevice.MousePosition;
            // Covers the whole scene with the texture tinted 85% black, darkening what lies under
            // the screen.
            spriteBatch.Draw(texture, new Rectangle(0, 0, GameMain.SceneWidth, GameMain.SceneHeight), Color.Black * 0.85f);

            for (var tab = OptionTab.Game; tab <= OptionTab.Accessibility; tab++)
            {
                var label = language.Get(tab == OptionTab.Game ? SettingsString.GAME : tab == OptionTab.Video ? SettingsString.VIDEO :
                    tab == OptionTab.Audio ? SettingsString.AUDIO : tab == OptionTab.Controls ? SettingsString.CONTROLS : SettingsString.ACCESSIBILITY);
                // The selected tab's color wins over a mouse highlight on the same tab.
                var color = tab == _selectedTab ? _selectedColor : tab == _mouseHighlightedTab ? _highlightColor : _notSelectedColor;
                // Each label is centred in its fifth of the width, at 60 + 36 + i * 72, the same
                // columns Update hit-tests.
                font.DrawString(spriteBatch, label, new Vector2(_startX + _width / 10 + (int)(tab - OptionTab.Game) * _width / 5, _tabY), color, TextAlignment.Centered);
            }

            var entries = Entries;
            // Draws at most seven rows from the scroll offset, stopping early at the list's end.
            for (var index = 0; index < _maxItemPerScreen && _indexOffset + index < entries.Count; index++)
            {
                var option = entries[_indexOffset + index];
                if (IsMapping(option))
                    DrawMapping(spriteBatch, texture, _startX, _width, index, _startY, _optionHeight, option, mouse);
                else
                    DrawOption(spriteBatch, texture, _startX, _width, index, _startY, _optionHeight, option, mouse);
            }
            // The arrows show only when rows are hidden above or below; their 8 px squares sit in
            // the bands Update tests for Up and Down.
            if (_indexOffset > 0)
                DrawUpArrow(spriteBatch, texture, _startX, _width, _startY - 12, 8, mouse);
            if (_indexOffset + _maxItemPerScreen < entries.Count)
                DrawDownArrow(spriteBatch, texture, _startX, _width, _startY + _maxItemPerScreen * _optionHeight, 8, mouse);

            var prompt = language.Get(SettingsString.BACK);
            // On the Controls tab the prompt adds SELECT on a binding and RESET elsewhere,
            // matching what InputOption does there.
            if (_selectedTab == OptionTab.Controls)
                prompt = language.Get(IsMapping(_selectedOption) ? SettingsString.SELECT : SettingsString.RESET) + "   " + prompt;
            font.DrawString(spriteBatch, prompt, new Vector2(GameMain.SceneWidth / 2, 250), _notSelectedColor, TextAlignment.Centered);
        }

        /// <summary>
        /// Draws the up arrow
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawUpArrow(SpriteBatch spriteBatch, Texture2D texture, int startX, int width, int startY, int height, Point? mousePosition)
        {
            var color = _mouseDirectionHighlight == MouseDirectionHighlight.Up ? _highlightColor : _notSelectedColor;
            // An 8 px square centred on the list's width, pink while the mouse is over its band.
            spriteBatch.Draw(texture, new Rectangle(startX + width / 2 - height / 2, startY, height, height), color);
        }

        /// <summary>
        /// Draws the down arrow
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawDownArrow(SpriteBatch spriteBatch, Texture2D texture, int startX, int width, int startY, int height, Point? mousePosition)
        {
            var color = _mouseDirectionHighlight == MouseDirectionHighlight.Down ? _highlightColor : _notSelectedColor;
            spriteBatch.Draw(texture, new Rectangle(startX + width / 2 - height / 2, startY, height, height), color);
        }

        /// <summary>
        /// Draws one input mapping entry
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawMapping(SpriteBatch spriteBatch, Texture2D texture, int startX, int width, int index, int startY, int optionHeight, OptionEntry option, Point? mousePosition)
        {
            // While waiting for the new binding, its value blinks
            if (option == _selectedOption && _isWaitingForRemapInput && _currentTextBlinkTime >= _textBlinkTime)
            {
                // In the off half of the blink only the label draws, in pink, so the pending value
                // vanishes and comes back.
                TextureManager.Instance.Font.DrawString(spriteBatch, Label(option), new Vector2(startX, startY + index * optionHeight), _highlightColor);
                return;
            }
            DrawOption(spriteBatch, texture, startX, width, index, startY, optionHeight, option, mousePosition);
        }

        /// <summary>
        /// Draws one option entry
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawOption(SpriteBatch spriteBatch, Texture2D texture, int startX, int width, int index, int startY, int optionHeight, OptionEntry option, Point? mousePosition)
        {
            var font = TextureManager.Instance.Font;
            var y = startY + index * optionHeight;
            var selected = option == _selectedOption;
            // The bar is 8 px wider than the row and 18 px high; its alpha steps 0.2, 0.25, 0.3,
            // 0.35 with the highlight frame, and it turns red while a rebind is pending.
            if (selected)
                spriteBatch.Draw(texture, new Rectangle(startX - 4, y - 4, width + 8, optionHeight - 6), (_isWaitingForRemapInput ? _errorColor : _highlightColor) * (0.2f + 0.05f * (_currentHighlightFrame % 4)));
            var color = selected ? _selectedColor : _notSelectedColor;
            font.DrawString(spriteBatch, Label(option), new Vector2(startX, y), color);
            // The value is right-aligned at the list's right edge; only the selected row follows
            // the bump offset.
            font.DrawString(spriteBatch, ValueText(option), new Vector2(startX + width + (selected ? _xBump : 0), y), color, TextAlignment.Right);
        }

        /// <summary>
        /// Builds the list of compatible resolutions
        /// </summary>
        /// <param name="adapter">Graphics adapter to query</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildResolutionCatalogue(GraphicsAdapter adapter)
        {
            _compatibleXResolution = new List<int>();
            _compatibleYResolution = new List<int>();
            _compatibleResolutionName = new List<string>();
            // Modes sharing a width and height are kept once, in the adapter's order.
            foreach (var mode in adapter.SupportedDisplayModes)
            {
                var name = mode.Width + "x" + mode.Height;
                if (_compatibleResolutionName.Contains(name))
                    continue;
                _compatibleXResolution.Add(mode.Width);
                _compatibleYResolution.Add(mode.Height);
                _compatibleResolutionName.Add(name);
            }
            // Picks the first mode with the stored width, or the first mode when none matches,
            // since IndexOf gives -1; the height is not compared.
            _selectedResolution = System.Math.Max(0, _compatibleXResolution.IndexOf(UserPreferences.Instance.ResolutionWidth));
        }
    }
}
