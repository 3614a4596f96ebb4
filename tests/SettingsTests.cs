/*
 * Tests that UserPreferences round-trips through settings.ini in the save directory, and that the
 * SettingsManager screen reaches the language, the playing music's volume and the key bindings.
 * UserPreferences is one shared instance, so the tests that change it finish with Delete and Load,
 * or set the value back, to leave defaults for the other tests. The settings screen is driven as a
 * player would drive it, with Reset and then tab and arrow inputs, so these tests depend on the
 * order of its tabs and rows. Every body runs on the game thread through GameThread.Invoke.
 */
using System.IO;
using Microsoft.Xna.Framework.Input;
using ScourgeBringer;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// The file that Save writes and Load reads, inside SaveDirectoryHelper's directory.
    /// </summary>
    static string SettingsFile => Path.Combine(SaveDirectoryHelper.Instance.Path, "settings.ini");

    [Fact]
    public void EveryPreferenceRoundTripsThroughSettingsIni() => GameThread.Invoke(() =>
    {
        var preferences = UserPreferences.Instance;
        // Loads first so the instance starts from the file before every field is overwritten.
        preferences.Load();
        preferences.Language = Language.DE;
        preferences.ButtonPrompts = ButtonPromptsType.Nintendo;
        preferences.Screenshake = ScreenShakeSettingType.Vlambeer;
        preferences.Vibration = false;
        preferences.GameoverStats = false;
        preferences.IngameTimer = true;
        preferences.ResolutionWidth = 1280;
        preferences.ResolutionHeight = 720;
        preferences.Fullscreen = FullscreenType.Borderless;
        preferences.Framerate = FramerateType.OneHundredFortyFour;
        preferences.ReplayIntro = ReplayIntroType.Never;
        preferences.PixelPerfect = true;
        preferences.MusicVolume = 3;
        preferences.SfxVolume = 4;
        preferences.MusicStyle = MusicStyleType.Battle;
        preferences.MouseAiming = MouseAimType.FireOnly;
        preferences.HoldMap = true;
        preferences.RightStick = RightStickType.Aim;
        preferences.LowHealth = false;
        preferences.HDFont = true;
        preferences.HPAssist = HPAssistType.MoreDrops;
        preferences.AdaptiveDifficulty = true;
        preferences.ChallengeNotification = false;
        preferences.ReduceFlashes = true;
        preferences.AutoRepeat = true;
        preferences.GameSpeed = 7;
        preferences.BulletsSpeed = 12;
        preferences.EasyRooms = true;
        preferences.DashInvulnerability = true;
        preferences.HasGraphicsChanged = false;
        preferences.Save();
        // Keeps the written text so it can be put back after the check below.
        var saved = File.ReadAllText(SettingsFile);

        // Delete then Load gives a language other than DE. This shows that the values asserted
        // later come from the restored file and not from memory.
        preferences.Delete();
        preferences.Load();
        Assert.NotEqual(Language.DE, preferences.Language);
        File.WriteAllText(SettingsFile, saved);
        preferences.Load();

        Assert.Equal(
            (Language.DE, ButtonPromptsType.Nintendo, ScreenShakeSettingType.Vlambeer, false, false, true, 1280, 720, FullscreenType.Borderless, FramerateType.OneHundredFortyFour, ReplayIntroType.Never, true, 3, 4),
            (preferences.Language, preferences.ButtonPrompts, preferences.Screenshake, preferences.Vibration, preferences.GameoverStats, preferences.IngameTimer, preferences.ResolutionWidth, preferences.ResolutionHeight,
             preferences.Fullscreen, preferences.Framerate, preferences.ReplayIntro, preferences.PixelPerfect, preferences.MusicVolume, preferences.SfxVolume));
        Assert.Equal(
            (MusicStyleType.Battle, MouseAimType.FireOnly, true, RightStickType.Aim, false, true, HPAssistType.MoreDrops, true, false, true, true, 7, 12, true, true),
            (preferences.MusicStyle, preferences.MouseAiming, preferences.HoldMap, preferences.RightStick, preferences.LowHealth, preferences.HDFont, preferences.HPAssist, preferences.AdaptiveDifficulty,
             preferences.ChallengeNotification, preferences.ReduceFlashes, preferences.AutoRepeat, preferences.GameSpeed, preferences.BulletsSpeed, preferences.EasyRooms, preferences.DashInvulnerability));
        // Deletes and reloads so that later tests start from the defaults.
        preferences.Delete();
        preferences.Load();
        return 0;
    });

    [Fact]
    public void MissingFileGivesShippedDefaultsAndCopiesThem() => GameThread.Invoke(() =>
    {
        var preferences = UserPreferences.Instance;
        preferences.Delete();
        preferences.Load();
        // Expected defaults: screenshake enabled, not fullscreen, music volume, game speed and
        // bullet speed at 10, and the intro replayed once.
        Assert.Equal((ScreenShakeSettingType.Enabled, FullscreenType.No, 10, 10, 10, ReplayIntroType.Once),
            (preferences.Screenshake, preferences.Fullscreen, preferences.MusicVolume, preferences.GameSpeed, preferences.BulletsSpeed, preferences.ReplayIntro));
        // Loading with no file present writes the defaults out as a new file.
        Assert.True(File.Exists(SettingsFile));
        return 0;
    });

    [Fact]
    public void ChangingLanguageInSettingsChangesLanguageManagerAndIsSaved()
    {
        GameThread.EnsureLoaded();
        var language = GameThread.Invoke(() =>
        {
            UserPreferences.Instance.Language = Language.EN;
            // Reset puts the screen on its first row, and one right press steps the language from
            // EN to FR.
            SettingsManager.Instance.Reset();
            SettingsManager.Instance.InputRight();
            return LanguageManager.Instance.Language;
        });
        // The same change must reach LanguageManager and the preferences, and be saved at once.
        // The file holds the enum's integer value, not its name.
        Assert.Equal(Language.FR, language);
        Assert.Equal(Language.FR, UserPreferences.Instance.Language);
        Assert.Contains("Language=" + (int)Language.FR, File.ReadAllText(SettingsFile));
        // Steps the language back with one left press so that other tests don't run in FR.
        GameThread.Invoke(() => { SettingsManager.Instance.InputLeft(); return 0; });
    }

    [Fact]
    public void MusicVolumeSetToZeroInSettingsReachesPlayingMusic()
    {
        GameThread.EnsureTitle();
        var volume = GameThread.Invoke(() =>
        {
            var settings = SettingsManager.Instance;
            settings.Reset();
            // Two tabs to the right lead to the tab whose first row is the music volume. Ten left
            // presses take it from the default 10 down to 0.
            settings.InputTabRight();
            settings.InputTabRight();
            for (int i = 0; i < 10; i++)
                settings.InputLeft();
            // Reads the volume from the playing FMOD instance, so the setting must reach the
            // sound, not just the preference.
            SoundManager.MusicInstance.getVolume(out float music);
            // Puts the shared preference back to 10 for other tests.
            UserPreferences.Instance.MusicVolume = 10;
            return music;
        });
        Assert.Equal(0f, volume);
    }

    [Fact]
    public void RebindInControlsTabIsSavedAndResetRestoresDefaults()
    {
        GameThread.EnsureTitle();
        var (rebound, reset) = GameThread.Invoke(() =>
        {
            var settings = SettingsManager.Instance;
            var input = InputManager.Instance;
            // The private keyboard handler, read by reflection so the test can feed it key states
            // directly.
            var keyboard = GameThread.Field<MouseKeyboardInputHandler>(input.PlayerDevice, "_keyboardHandler");
            settings.Reset();
            // Three tabs to the right lead to the Controls tab.
            for (int i = 0; i < 3; i++)
                settings.InputTabRight();
            // Controls: HoldMap, RightStick, ButtonPrompts, MouseAiming, then Up
            for (int i = 0; i < 4; i++)
                settings.InputDown();
            // Option on the Up row starts a rebind. K is then held for one keyboard update, and
            // the settings update takes it as the new key.
            settings.InputOption();
            keyboard.Update(new KeyboardState(Keys.K), new MouseState());
            settings.Update(0.016f);
            // Overwrites Up in memory with W before reloading. LoadMapping then giving K proves
            // the rebind was saved.
            input.UpKey = new KeyboardMapping(Keys.W);
            input.LoadMapping();
            var saved = input.UpKey.Key;
            // Moving up and pressing Option is the reset the test's name refers to; after it,
            // LoadMapping must give the default W again.
            settings.InputUp();
            settings.InputOption();
            input.LoadMapping();
            return (saved, input.UpKey.Key);
        });
        Assert.Equal((Keys.K, Keys.W), (rebound, reset));
    }
}
