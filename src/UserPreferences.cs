/*
 * Holds the player's settings as one lazily created instance and saves them to settings.ini in the
 * save directory. Each setter changes a field only when the value differs, then marks the
 * preferences dirty; for resolution, fullscreen and pixel perfect it marks graphics changed
 * instead. Save writes the whole file only while the preferences are dirty. Load reads the user
 * file, or on failure the default file under Content, which it copies to the user path, and
 * applies each value found over the current one. File errors are swallowed in both directions, and
 * volumes reach the sound through ApplyVolumes on Load and on each volume change.
 */
using System.IO;
using FMOD.Studio;

namespace ScourgeBringer {
  internal sealed class UserPreferences {
    const string _configFile = "settings.ini";

    /// <summary>
    /// Created on first use of Instance; the constructor only chooses the language.
    /// </summary>
    static UserPreferences _instance;

    /// <summary>
    /// Set only by Load. Reading a Gameplay section clears it, and a matching Value94 entry in the
    /// other section sets it. Sections are read in file order, so a Gameplay section after that one
    /// clears it again.
    /// </summary>
    bool _forceInvertedConfirmSelect;

    Language _language;
    ButtonPromptsType _buttonPrompts;
    ScreenShakeSettingType _screenshake;
    bool _vibration;
    bool _gameoverStats;
    bool _ingameTimer;
    bool _analytics;
    int _resolutionWidth;
    int _resolutionHeight;
    FullscreenType _fullscreen;
    FramerateType _framerate;
    ReplayIntroType _replayIntro;
    bool _pixelPerfect;
    int _musicVolume;
    int _sfxVolume;
    MusicStyleType _musicStyle;
    bool _autoRepeat;
    /// <summary>
    /// Load clamps _gameSpeed to this range; the setter does not.
    /// </summary>
    public const int MinGameSpeed = 1;
    public const int MaxGameSpeed = 15;
    int _gameSpeed;
    public const int MinBulletsSpeed = 1;
    public const int MaxBulletsSpeed = 15;
    int _bulletsSpeed;
    MouseAimType _mouseAiming;
    bool _holdMap;
    public RightStickType _rightStick;
    bool _lowHealth;
    bool _hdFont;
    HPAssistType _hpAssist;
    bool _adaptiveDifficulty;
    bool _challengeNotification;
    bool _reduceFlashes;
    bool _easyRooms;
    bool _dashInvulnerability;

    /// <summary>
    /// Resolution, fullscreen and pixel perfect set only this flag. They reach the file once
    /// HasGraphicsChanged is set to a different value, for example cleared to false after the
    /// change is applied.
    /// </summary>
    bool _hasGraphicsChanged;
    bool _hasChangedPreferences;

    /// <summary>
    /// The languages the player may pick; Load ignores a file language outside this list.
    /// </summary>
    Language[] _enabledLanguages;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    UserPreferences() {
      // Picks a starting language before any file is read.
      ResetLanguage();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ResetLanguage() {
      // Platform.Ouya offers only EN, FR and RU; every other platform offers every Language value.
      if (Settings.Platform == Platform.Ouya)
        _enabledLanguages = new[] { Language.EN, Language.FR, Language.RU };
      else _enabledLanguages = (Language[])System.Enum.GetValues(typeof(Language));

      var sysLanguage = SystemDetector.Instance.SystemLanguage;
      // The system language is kept only when it is enabled; otherwise English is used.
      foreach (var language in _enabledLanguages)
        if (sysLanguage == language) {
          _language = language;
          return;
        }

      _language = Language.EN;
    }

    public static UserPreferences Instance {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get {
        if (_instance == null) _instance = new UserPreferences();
        return _instance;
      }
    }
    /// <summary>
    /// Changing it marks preferences dirty so the next Save writes them.
    /// </summary>
    public Language Language {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _language; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_language != value) {
          _language = value;
          _hasChangedPreferences = true;
        }
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Save() {
      // Nothing is written unless a setter changed something since the last Save.
      if (!_hasChangedPreferences)
        return;

      // The flag is cleared before writing, so a failed write, whose exception is swallowed below,
      // is not retried until another change.
      _hasChangedPreferences = false;

      // The file is rebuilt in full each time, so only the values set below are written.
      var config = new IniFile();
      var controlsSection = new IniSection("Controls");

      // Controls is the first section. The six values that follow it are written at file level,
      // outside any section.
      config.Sections.Add(controlsSection);

      // Each binding is written as one string, checked in this order: gamepad button name, then
      // key name, then mouse button. Wheel and X buttons are written by name, other mouse buttons
      // as their integer value. Load treats any integer string as a mouse button.
      foreach (var kvp in InputManager.Instance.Controllers)
        controlsSection.SetStringValue(kvp.Key,
          kvp.Value.AssignedButton != GamePadButton.Unknown ? kvp.Value.AssignedButton.ToString() :
          kvp.Value.AssignedKey ? kvp.Value.Key.ToString() :
          kvp.Value.AssignedMouse ?
          (kvp.Value.MouseButton == MouseButton.WheelDown ? "WheelDown" : kvp.Value.MouseButton == MouseButton.WheelUp ? "WheelUp" :
          kvp.Value.MouseButton == MouseButton.XButton1 ? "X1" : kvp.Value.MouseButton == MouseButton.XButton2 ? "X2" : ((int)kvp.Value.MouseButton).ToString()) : "None");

      // Enums are stored as integers and read back by casting, so Load accepts an out-of-range
      // number as it is, except for the language.
      config.SetIntValue("Language", (int)_language);
      config.SetIntValue("ButtonPrompts", (int)_buttonPrompts);
      config.SetIntValue("Screenshake", (int)_screenshake);
      config.SetBoolValue("Vibration", _vibration);
      config.SetBoolValue("GameoverStats", _gameoverStats);
      config.SetBoolValue("IngameTimer", _ingameTimer);

      var displaySection = new IniSection("Display");
      displaySection.SetIntValue("ResolutionWidth", _resolutionWidth);
      displaySection.SetIntValue("ResolutionHeight", _resolutionHeight);
      displaySection.SetIntValue("Fullscreen", (int)_fullscreen);
      displaySection.SetIntValue("Framerate", (int)_framerate);
      displaySection.SetIntValue("ReplayIntro", (int)_replayIntro);
      displaySection.SetBoolValue("PixelPerfect", _pixelPerfect);

      config.Sections.Add(displaySection);

      var audioSection = new IniSection("Audio");
      audioSection.SetIntValue("MusicVolume", _musicVolume);
      audioSection.SetIntValue("SfxVolume", _sfxVolume);
      audioSection.SetIntValue("MusicStyle", (int)_musicStyle);

      config.Sections.Add(audioSection);

      var gameplaySection = new IniSection("Gameplay");
      gameplaySection.SetBoolValue("Analytics", _analytics);
      gameplaySection.SetIntValue("MouseAiming", (int)_mouseAiming);
      gameplaySection.SetBoolValue("HoldMap", _holdMap);
      gameplaySection.SetIntValue("RightStick", (int)_rightStick);
      gameplaySection.SetBoolValue("LowHealth", _lowHealth);
      gameplaySection.SetBoolValue("HDFont", _hdFont);
      gameplaySection.SetIntValue("HPAssist", (int)_hpAssist);
      gameplaySection.SetBoolValue("AdaptiveDifficulty", _adaptiveDifficulty);
      gameplaySection.SetBoolValue("ChallengeNotification", _challengeNotification);
      gameplaySection.SetBoolValue("ReduceFlashes", _reduceFlashes);
      gameplaySection.SetBoolValue("AutoRepeat", _autoRepeat);
      gameplaySection.SetIntValue("GameSpeed", _gameSpeed);
      gameplaySection.SetIntValue("BulletsSpeed", _bulletsSpeed);
      gameplaySection.SetBoolValue("EasyRooms", _easyRooms);
      gameplaySection.SetBoolValue("DashInvulnerability", _dashInvulnerability);

      config.Sections.Add(gameplaySection);

      try {
        string configPath = SaveDirectoryHelper.Instance.Path;

        // Creates the save directory if needed. The old file is deleted and a new one is written
        // whole.
        if (!Directory.Exists(configPath))
          Directory.CreateDirectory(configPath);

        configPath = Path.Combine(configPath, _configFile);

        if (File.Exists(configPath))
          File.Delete(configPath);

        // The writer is disposed when done. Any error, from the path lookup to the write, is
        // ignored.
        using (var outClear = new StreamWriter(configPath))
          config.Save(outClear);
      } catch { }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Load(bool leaveMounted = false) {
      // An exception outside the two inner fallbacks resets the language and leaves the other
      // values as they were.
      try {
        string configPath = SaveDirectoryHelper.Instance.Path;

        if (!Directory.Exists(configPath))
          Directory.CreateDirectory(configPath);

        configPath = Path.Combine(configPath, _configFile);

          // The language first falls back to the system choice, so a file without a valid language
          // leaves that choice in place.
          ResetLanguage();

          var config = new IniFile();

          // If the user file can't be read, the default preferences file is read instead.
          try {
            var reader = new StreamReader(configPath);

            config.Load(reader);
            reader.Close();
            reader.Dispose();

          } catch {
            try {
              // The default file is settings.ini in the Content folder beside the executable.
              string defaultConfigPath = Path.Combine(System.AppContext.BaseDirectory, "Content");
              defaultConfigPath = Path.Combine(defaultConfigPath, _configFile);

              var reader = new StreamReader(defaultConfigPath);
              config.Load(reader);
              reader.Close();
              reader.Dispose();

              // Copying it over the user path makes the next Load read the user file.
              if (Directory.Exists(Path.GetDirectoryName(configPath)))
                File.Copy(defaultConfigPath, configPath, true);

            } catch { ResetLanguage(); }
          }

          // Bindings are looked up by each known controller key, so unknown keys in the file are
          // ignored and missing ones keep their current binding. Parsing mirrors Save: an integer
          // means a mouse button, then come the wheel and X names, then pad buttons, then
          // keyboard Keys. A value matching nothing, or a binding of the other device, leaves the
          // binding unchanged.
          var controlsSection = config.GetSection("Controls");
          // Without a Controls section, every binding stays as it is.
          if (controlsSection != null)
            foreach (var input in InputManager.Instance.Controllers.Keys) {
              var value = controlsSection.GetStringValue(input, null);
              if (value != null) {
                int intValue;
                if (int.TryParse(value, out intValue)) InputManager.Instance.AssignMouse(input, (MouseButton)intValue);
                else if (value.Equals("WheelDown")) InputManager.Instance.AssignMouse(input, MouseButton.WheelDown);
                else if (value.Equals("WheelUp")) InputManager.Instance.AssignMouse(input, MouseButton.WheelUp);
                else if (value.Equals("X1")) InputManager.Instance.AssignMouse(input, MouseButton.XButton1);
                else if (value.Equals("X2")) InputManager.Instance.AssignMouse(input, MouseButton.XButton2);
                else {
                  GamePadButton button;
                  if (System.Enum.TryParse(value, out button)) InputManager.Instance.AssignButton(input, button);
                  else {
                    Microsoft.Xna.Framework.Input.Keys keyEnum;
                    if (System.Enum.TryParse(value, out keyEnum)) InputManager.Instance.AssignKey(input, keyEnum);
                  }
                }
              }
            }

          // Values written at file level by Save
          var fileLanguage = (Language)config.GetIntValue("Language", (int)_language);
          // A file language that is not in the enabled list is ignored.
          if (System.Array.IndexOf(_enabledLanguages, fileLanguage) >= 0)
            _language = fileLanguage;
          _buttonPrompts = (ButtonPromptsType)config.GetIntValue("ButtonPrompts", (int)_buttonPrompts);
          _screenshake = (ScreenShakeSettingType)config.GetIntValue("Screenshake", (int)_screenshake);
          _vibration = config.GetBoolValue("Vibration", _vibration);
          _gameoverStats = config.GetBoolValue("GameoverStats", _gameoverStats);
          _ingameTimer = config.GetBoolValue("IngameTimer", _ingameTimer);

          // Sections are applied in file order, and a value missing from its section keeps the
          // current value.
          foreach (var section in config.Sections)
            switch (section.Name) {
              // Controls was already applied above.
              case "Controls": break;
              // Save does not write a Language section, but one is still read if present, and its
              // value must also be enabled.
              case "Language":
                var language = (Language)section.GetIntValue("Language", (int)_language);
                foreach (var lng in _enabledLanguages)
                  if (lng == language) {
                    _language = language;
                    break;
                  }
                break;
              case "Display":
                // Display values are taken as stored, without range checks.
                _resolutionWidth = section.GetIntValue("ResolutionWidth", _resolutionWidth);
                _resolutionHeight = section.GetIntValue("ResolutionHeight", _resolutionHeight);
                _fullscreen = (FullscreenType)section.GetIntValue("Fullscreen", (int)_fullscreen);
                _framerate = (FramerateType)section.GetIntValue("Framerate", (int)_framerate);
                _replayIntro = (ReplayIntroType)section.GetIntValue("ReplayIntro", (int)_replayIntro);
                _pixelPerfect = section.GetBoolValue("PixelPerfect", _pixelPerfect);
                break;
              case "Audio":
                // Volumes are not clamped here; ApplyVolumes divides them by 10.
                _musicVolume = section.GetIntValue("MusicVolume", _musicVolume);
                _sfxVolume = section.GetIntValue("SfxVolume", _sfxVolume);
                _musicStyle = (MusicStyleType)section.GetIntValue("MusicStyle", (int)_musicStyle);
                break;
              case "Gameplay":
                // Analytics is forced on when the file has no file-level Language and only one
                // section.
                _analytics = section.GetBoolValue("Analytics", _analytics); if (config.GetIntValue("Language", -1) == -1 && config.Sections.Count == 1) _analytics = true;
                _mouseAiming = (MouseAimType)section.GetIntValue("MouseAiming", (int)_mouseAiming);
                _holdMap = section.GetBoolValue("HoldMap", _holdMap);
                _rightStick = (RightStickType)section.GetIntValue("RightStick", (int)_rightStick);
                _lowHealth = section.GetBoolValue("LowHealth", _lowHealth);
                _hdFont = section.GetBoolValue("HDFont", _hdFont);
                _hpAssist = (HPAssistType)section.GetIntValue("HPAssist", (int)_hpAssist);
                // Gameplay may also hold GameoverStats and IngameTimer, which then override the
                // file-level values read above.
                _gameoverStats = section.GetBoolValue("GameoverStats", _gameoverStats);
                _ingameTimer = section.GetBoolValue("IngameTimer", _ingameTimer);
                _adaptiveDifficulty = section.GetBoolValue("AdaptiveDifficulty", _adaptiveDifficulty);
                _challengeNotification = section.GetBoolValue("ChallengeNotification", _challengeNotification);
                _reduceFlashes = section.GetBoolValue("ReduceFlashes", _reduceFlashes);
                _autoRepeat = section.GetBoolValue("AutoRepeat", _autoRepeat);
                _easyRooms = section.GetBoolValue("EasyRooms", _easyRooms);
                _dashInvulnerability = section.GetBoolValue("DashInvulnerability", _dashInvulnerability);
                _gameSpeed = section.GetIntValue("GameSpeed", _gameSpeed);
                // Speeds read from the file are clamped to 1-15, so 0 becomes 1 and 20 becomes 15.
                if (_gameSpeed < MinGameSpeed) _gameSpeed = MinGameSpeed;
                else if (_gameSpeed > MaxGameSpeed) _gameSpeed = MaxGameSpeed;
                _bulletsSpeed = section.GetIntValue("BulletsSpeed", _bulletsSpeed);
                if (_bulletsSpeed < MinBulletsSpeed) _bulletsSpeed = MinBulletsSpeed;
                else if (_bulletsSpeed > MaxBulletsSpeed) _bulletsSpeed = MaxBulletsSpeed;
                // Reading Gameplay clears the inverted confirm/select flag.
                _forceInvertedConfirmSelect = false;
                break;
              // This section sets analytics the same way Gameplay does. A Value94 of testeralpha
              // or testerbeta, in any letter case, turns on the inverted confirm/select flag;
              // other values leave it as it is.
              case "koru8iygp85p80":
                _analytics = section.GetBoolValue("Analytics", _analytics);
                if (config.GetIntValue("Language", -1) == -1 && config.Sections.Count == 1) _analytics = true;
                var value94 = section.GetStringValue("Value94", null);
                if (value94 != null) {
                  switch (value94.ToLowerInvariant()) {
                    case "testeralpha":
                    case "testerbeta":
                      _forceInvertedConfirmSelect = true;
                      break;
                  }
                }
                break;
            }
      } catch { ResetLanguage(); }
      // Runs even when reading failed, so the sound always gets the volumes held after Load.
      ApplyVolumes();
    }

    /// <summary>
    /// Hands the volumes, from 0 to 10, to the sound
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void ApplyVolumes() {
      // For example, 7 gives 0.7.
      SoundManager.SetVolumes(_musicVolume / 10f, _sfxVolume / 10f);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void ParseLine(string line) {

    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Delete() {
      // Removes the user file only; failures are ignored, and the values in memory stay.
      try { File.Delete(Path.Combine(SaveDirectoryHelper.Instance.Path, _configFile)); } catch { }
    }

    public bool InvertedSelectConfirm {
      // Set only by Load.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _forceInvertedConfirmSelect; }
    }

    public ButtonPromptsType ButtonPrompts {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _buttonPrompts; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_buttonPrompts != value) {
          _buttonPrompts = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public ScreenShakeSettingType Screenshake {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _screenshake; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_screenshake != value) {
          _screenshake = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool Vibration {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _vibration; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_vibration != value) {
          _vibration = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool GameoverStats {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _gameoverStats; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_gameoverStats != value) {
          _gameoverStats = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool IngameTimer {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _ingameTimer; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_ingameTimer != value) {
          _ingameTimer = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool Analytics {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _analytics; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_analytics != value) {
          _analytics = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public int ResolutionWidth {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _resolutionWidth; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_resolutionWidth != value) {
          _resolutionWidth = value;
          // Marks graphics, not preferences; see _hasGraphicsChanged for when it reaches the file.
          _hasGraphicsChanged = true;
        }
      }
    }
    public int ResolutionHeight {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _resolutionHeight; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_resolutionHeight != value) {
          _resolutionHeight = value;
          _hasGraphicsChanged = true;
        }
      }
    }
    public FullscreenType Fullscreen {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _fullscreen; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_fullscreen != value) {
          _fullscreen = value;
          _hasGraphicsChanged = true;
        }
      }
    }
    public FramerateType Framerate {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _framerate; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_framerate != value) {
          _framerate = value;
          // Framerate marks preferences, not graphics, so the next Save writes it without the
          // graphics flag.
          _hasChangedPreferences = true;
        }
      }
    }
    public ReplayIntroType ReplayIntro {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _replayIntro; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_replayIntro != value) {
          _replayIntro = value;
          _hasChangedPreferences = true;
        }
      }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ResetReplayIntro() {
      // An intro set to play once becomes Never, and the next Save writes that.
      if (_replayIntro == ReplayIntroType.Once) {
        _replayIntro = ReplayIntroType.Never;
        _hasChangedPreferences = true;
      }
    }

    public bool PixelPerfect {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _pixelPerfect; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_pixelPerfect != value) {
          _pixelPerfect = value;
          _hasGraphicsChanged = true;
        }
      }
    }
    public int MusicVolume {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _musicVolume; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_musicVolume != value) {
          _musicVolume = value;
          _hasChangedPreferences = true;
          // Volume changes take effect at once, not only after Save or Load.
          ApplyVolumes();
        }
      }
    }
    public int SfxVolume {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _sfxVolume; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_sfxVolume != value) {
          _sfxVolume = value;
          _hasChangedPreferences = true;
          ApplyVolumes();
        }
      }
    }
    public MusicStyleType MusicStyle {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _musicStyle; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_musicStyle != value) {
          _musicStyle = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public MouseAimType MouseAiming {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _mouseAiming; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_mouseAiming != value) {
          _mouseAiming = value;
          _hasChangedPreferences = true;
        }
      }
    }

    public RightStickType RightStick {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _rightStick; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_rightStick != value) {
          _rightStick = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public HPAssistType HPAssist {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _hpAssist; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_hpAssist != value) {
          _hpAssist = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool HoldMap {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _holdMap; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_holdMap != value) {
          _holdMap = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool AutoRepeat {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _autoRepeat; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_autoRepeat != value) {
          _autoRepeat = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public int GameSpeed {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _gameSpeed; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        // The setter stores any value; only Load clamps it to MinGameSpeed..MaxGameSpeed.
        if (_gameSpeed != value) {
          _gameSpeed = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public int BulletsSpeed {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _bulletsSpeed; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        // Likewise, only Load clamps the bullet speed to its range.
        if (_bulletsSpeed != value) {
          _bulletsSpeed = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool LowHealth {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _lowHealth; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_lowHealth != value) {
          _lowHealth = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool HDFont {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _hdFont; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_hdFont != value) {
          _hdFont = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool AdaptiveDifficulty {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _adaptiveDifficulty; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_adaptiveDifficulty != value) {
          _adaptiveDifficulty = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool ChallengeNotification {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _challengeNotification; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_challengeNotification != value) {
          _challengeNotification = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool ReduceFlashes {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _reduceFlashes; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_reduceFlashes != value) {
          _reduceFlashes = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool EasyRooms {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _easyRooms; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_easyRooms != value) {
          _easyRooms = value;
          _hasChangedPreferences = true;
        }
      }
    }
    public bool DashInvulnerability {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _dashInvulnerability; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        if (_dashInvulnerability != value) {
          _dashInvulnerability = value;
          _hasChangedPreferences = true;
        }
      }
    }

    public bool HasGraphicsChanged {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _hasGraphicsChanged; }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        // A change of this flag in either direction marks preferences dirty, so graphics settings
        // are written by the next Save.
        if (_hasGraphicsChanged != value) {
          _hasGraphicsChanged = value;
          _hasChangedPreferences = true;
        }
      }
    }

    public bool HasChangedPreferences {
      // True from a setter change until the next Save.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _hasChangedPreferences; }
    }
  }
}
