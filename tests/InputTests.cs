/*
 * Checks the input layer: the shared input manager's key and button mappings as they are saved,
 * reset and reloaded from a temporary directory, and the keyboard/mouse and gamepad handlers that
 * turn a series of device states into held actions, newly pressed actions and the single new input
 * a rebinding prompt waits for. Mapping tests change the shared manager only inside OnGameThread,
 * and tests that rely on the standard bindings restore the defaults first. Handler tests call
 * Update several times in a row, because a press is judged against the state given by the previous
 * call.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ScourgeBringer;
using Xunit;

public class InputTests
{
    /// <summary>
    /// An all-released mouse, for updates where only the keyboard matters.
    /// </summary>
    static readonly MouseState _noMouse = new MouseState();

    /// <summary>
    /// Only the XButton1 argument, seventh in MonoGame's MouseState constructor, varies; position
    /// and wheel stay zero.
    /// </summary>
    static MouseState Mouse(ButtonState xButton1) =>
        new MouseState(0, 0, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, xButton1, ButtonState.Released);

    /// <summary>
    /// The right stick is always zero; the triggers are the analog values the handler reads, and
    /// buttons are the digital ones held.
    /// </summary>
    static GamePadState Pad(Vector2 leftStick, float leftTrigger, float rightTrigger, params Buttons[] buttons) =>
        new GamePadState(leftStick, Vector2.Zero, leftTrigger, rightTrigger, buttons);

    /// <summary>
    /// A fresh empty directory on every call, so map files from one test never reach another;
    /// nothing deletes it afterwards.
    /// </summary>
    static string TempDirectory()
    {
        string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(directory);
        return directory;
    }

    /// <summary>
    /// InputManager is the game's own: change it on the game thread, between two frames
    /// </summary>
    static void OnGameThread(System.Action action) => GameThread.Invoke(() => { action(); return 0; });

    [Fact]
    public void KeyboardRebindingIsSavedAloneLoadedBackAndDefaultsComeBack()
    {
        string directory = TempDirectory();
        OnGameThread(() =>
        {
            InputManager input = InputManager.Instance;
            // Start from defaults so that only the two bindings set below differ from them.
            input.RestoreDefaultMapping();
            input.UpKey = new KeyboardMapping(Keys.I);
            // A keyboard mapping can hold a mouse button, which loading must bring back as a
            // mouse-type mapping.
            input.FireKey = new KeyboardMapping(MouseButton.XButton2);
            // Marks only the keyboard device as changed; the asserts below show SaveMapping writes
            // a file only for a marked device.
            input.SetChangedKeyboardMapping();
            input.SaveMapping(directory);
            // Only the changed device is written
            Assert.True(File.Exists(Path.Combine(directory, "keyboard.map")));
            Assert.False(File.Exists(Path.Combine(directory, "gamepad.map")));

            // Resetting proves the later values come from the file and not from memory: Up is W
            // again, and Slash is a mouse mapping on the left button by default.
            input.RestoreDefaultMapping();
            Assert.Equal(Keys.W, input.UpKey.Key);
            Assert.Equal(Keys.Space, input.JumpKey.Key);
            Assert.Equal(KeyboardMappingType.Mouse, input.SlashKey.Type);
            Assert.Equal(MouseButton.LeftButton, input.SlashKey.MouseButton);

            // Bindings left alone before saving, such as Right on D, come back at their defaults.
            input.LoadMapping(directory);
            Assert.Equal(Keys.I, input.UpKey.Key);
            Assert.Equal("I", input.UpKey.Name);
            Assert.Equal(KeyboardMappingType.Mouse, input.FireKey.Type);
            Assert.Equal(MouseButton.XButton2, input.FireKey.MouseButton);
            Assert.Equal(Keys.D, input.RightKey.Key);
            // Leave the shared manager on defaults for the other tests.
            input.RestoreDefaultMapping();
        });
    }

    [Fact]
    public void GamepadMappingRoundTripsAndAnotherVersionGivesDefaults()
    {
        string directory = TempDirectory();
        OnGameThread(() =>
        {
            InputManager input = InputManager.Instance;
            input.RestoreDefaultMapping();
            // Jump moves from its default A to LS, and only the gamepad is marked as changed, so
            // only gamepad.map is written.
            input.JumpButton = new GamepadMapping(GamePadButton.LS);
            input.SetChangedGamepadMapping();
            input.SaveMapping(directory);
            input.RestoreDefaultMapping();
            input.LoadMapping(directory);
            Assert.Equal(GamePadButton.LS, input.JumpButton.Button);
            // Fire keeps its default RT through the round trip.
            Assert.Equal(GamePadButton.RT, input.FireButton.Button);

            string file = Path.Combine(directory, "gamepad.map");
            byte[] bytes = File.ReadAllBytes(file);
            // The test treats the first byte as the file's format version; a version the loader
            // does not accept gives the defaults, so Jump reads A again.
            bytes[0] = 1;
            File.WriteAllBytes(file, bytes);
            input.LoadMapping(directory);
            Assert.Equal(GamePadButton.A, input.JumpButton.Button);
        });
    }

    [Fact]
    public void HeldKeyIsOnePressAndTitleTakesItOnlyWhenActive()
    {
        OnGameThread(() => InputManager.Instance.RestoreDefaultMapping());
        // The handler reads its bindings from the shared manager, whose defaults were just
        // restored, with Space bound to Jump.
        var handler = new MouseKeyboardInputHandler();
        var space = new KeyboardState(Keys.Space);
        // A released frame comes first, so the next Space frame is a change from up to down.
        handler.Update(new KeyboardState(), _noMouse);
        handler.Update(space, _noMouse);
        Assert.True(handler.IsActionPressed(OptionEntry.Jump));
        // The same state again: a press needs a change from the previous update, while down needs
        // only the current one.
        handler.Update(space, _noMouse);
        Assert.False(handler.IsActionPressed(OptionEntry.Jump));
        Assert.True(handler.IsActionDown(OptionEntry.Jump));

        // Only Down is new in this update, since Space has been held since the last one. Inactive,
        // the title takes nothing, and that call does not use up the press, so the active call
        // then takes it. After an identical update nothing is new, so it refuses.
        handler.Update(new KeyboardState(Keys.Space, Keys.Down), _noMouse);
        Assert.False(handler.HandleTitleInputs(false));
        Assert.True(handler.HandleTitleInputs(true));
        handler.Update(new KeyboardState(Keys.Space, Keys.Down), _noMouse);
        Assert.False(handler.HandleTitleInputs(true));
    }

    [Fact]
    public void HeldPadButtonAndTriggerAreOnePressEach()
    {
        OnGameThread(() => InputManager.Instance.RestoreDefaultMapping());
        var handler = new GamePadInputHandler(3);
        // By the default mapping, A is Jump and the right trigger at 0.5 is Fire, so one state
        // tests a button and an analog trigger together.
        var held = Pad(Vector2.Zero, 0f, 0.5f, Buttons.A);
        handler.Update(0.016f, Pad(Vector2.Zero, 0f, 0f));
        handler.Update(0.016f, held);
        Assert.True(handler.IsActionPressed(OptionEntry.Jump));
        Assert.True(handler.IsActionPressed(OptionEntry.Fire));
        // With the state unchanged, neither the button nor the trigger gives a second press,
        // though Fire still reads as down.
        handler.Update(0.016f, held);
        Assert.False(handler.IsActionPressed(OptionEntry.Jump));
        Assert.False(handler.IsActionPressed(OptionEntry.Fire));
        Assert.True(handler.IsActionDown(OptionEntry.Fire));
    }

    [Fact]
    public void DetectPressReportsTheNewKeyMouseButtonOrPadButtonForRebinding()
    {
        var keyboard = new MouseKeyboardInputHandler();
        keyboard.Update(new KeyboardState(Keys.Enter), _noMouse);
        // The press that opened the prompt is not taken
        keyboard.ClearRebindPress();
        // Enter is still held, but it was cleared, so no rebinding input is detected.
        Assert.False(keyboard.DetectKeyboardPress(out _, out _, out _));
        // K is the only newly down key and is reported as a keyboard-type mapping.
        keyboard.Update(new KeyboardState(Keys.Enter, Keys.K), _noMouse);
        Assert.True(keyboard.DetectKeyboardPress(out Keys key, out _, out KeyboardMappingType type));
        Assert.Equal(Keys.K, key);
        Assert.Equal(KeyboardMappingType.Keyboard, type);
        // With all keys released and XButton1 newly down, the mouse button is reported with the
        // mouse type.
        keyboard.Update(new KeyboardState(), Mouse(ButtonState.Pressed));
        Assert.True(keyboard.DetectKeyboardPress(out _, out MouseButton mouseButton, out type));
        Assert.Equal(MouseButton.XButton1, mouseButton);
        Assert.Equal(KeyboardMappingType.Mouse, type);

        var pad = new GamePadInputHandler(3);
        pad.Update(0.016f, Pad(Vector2.Zero, 0f, 0f));
        // A left stick tilted to -0.9 is reported as the Left button, so a stick direction can be
        // bound like a button.
        pad.Update(0.016f, Pad(new Vector2(-0.9f, 0f), 0f, 0f));
        Assert.True(pad.DetectGamepadPress(out GamePadButton button));
        Assert.Equal(GamePadButton.Left, button);
        // The stick is still left and no longer new; only the left trigger at 0.6 is new, and it
        // is reported as LT.
        pad.Update(0.016f, Pad(new Vector2(-0.9f, 0f), 0.6f, 0f));
        Assert.True(pad.DetectGamepadPress(out button));
        Assert.Equal(GamePadButton.LT, button);
    }
}
