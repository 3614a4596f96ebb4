/*
 * Declares what one input device offers the game: its player index and connection state, and
 * handlers for the pause, game-over, title and outro screens. Each of those handlers takes
 * isGameActive and returns a bool. The device also offers probes used when rebinding, vibration,
 * gameplay action queries, and the move, aim and cursor values. HandlerPriority reports which of
 * the two InputHandlerTypes, gamepad or mouse-and-keyboard, the handler counts as.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    interface IInputHandler
    {
        int PlayerIndex { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsConnected { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsPriorityGamepadConnected { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsDualJoycon { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsTouch { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        InputHandlerTypes HandlerPriority { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool HandlePauseInputs(bool isGameActive);
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool HandleGameoverInputs(bool isGameActive);
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool HandleTitleInputs(bool isGameActive);
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool HandleOutroInputs(bool isGameActive);
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool UpdateTransitionMouse(bool isGameActive);
        /// <summary>
        /// Returns three out values because a keyboard binding may be either a key or a mouse
        /// button; type, a KeyboardMappingType, tells which of the two was pressed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool DetectKeyboardPress(out Keys key, out MouseButton mouseButton, out KeyboardMappingType type);
        /// <summary>
        /// The gamepad counterpart needs only the one button as its out value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool DetectGamepadPress(out GamePadButton button);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ClearRebindPress();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateMapping();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Update(float gameTime);
        /// <summary>
        /// Takes a force and a time; Stop, below, takes no arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Vibrate(float force, float time);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Stop();
        /// <summary>
        /// The three cancel calls take no arguments, one each for back, select and option during
        /// gameplay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CancelBackGameplay();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CancelSelectGameplay();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CancelOptionGameplay();
        /// <summary>
        /// Gameplay actions, the twelve bindings OptionEntry.Up to OptionEntry.Map: held now, and
        /// pressed on this frame only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsActionDown(OptionEntry action);
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsActionPressed(OptionEntry action);
        /// <summary>
        /// Move and aim directions, y down as on screen; the aim is zero where the mouse aims.
        /// </summary>
        Vector2 MoveDirection {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        Vector2 AimDirection {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        /// <summary>
        /// Cursor in scene coordinates, null for a device without one.
        /// </summary>
        Point? MousePosition {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
    }
}
