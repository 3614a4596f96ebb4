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
        /// Shared by every caller. It is created on the first read of Instance and then kept for
        /// the life of the process.
        /// </summary>
        static SettingsManager _instance;

        /// <summary>
        /// Starts on the General tab with Master selected. These initializers run only once, when
        /// Instance first builds the manager, not on each Reset call.
        /// </summary>
        OptionTab _selectedTab = OptionTab.General;
        OptionEntry _selectedOption = OptionEntry.Master;
        /// <summary>
        /// Selection from the previous frame. Comparing it with _selectedOption tells whether the
        /// selection moved this frame, so it has to be refreshed after that comparison.
        /// </summary>
        OptionEntry _previousSelectedOption;
        /// <summary>
        /// If this is the first visible entry, then with 7 items per screen, reaching the last of
        /// 10 entries needs an offset of 3 (entries 3 to 9).
        /// </summary>
        int _indexOffset;
        /// <summary>
        /// Index into the compatible-resolution lists. It has to stay below their shared count.
        /// </summary>
        int _selectedResolution;

        Color _notSelectedColor;
        Color _selectedColor;
        Color _highlightColor;
        Color _errorColor;

        const float _textBlinkTime = 0.1f;
        /// <summary>
        /// Counts toward the next blink. At 0.1 s per blink, that is ten changes per second.
        /// </summary>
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
		/// Entry i of the X, Y and name lists describes one resolution. The three lists must keep
		/// the same length and the same order, or one index will mix two resolutions.
		/// </summary>
		List<int> _compatibleXResolution;
		List<int> _compatibleYResolution;
		List<string> _compatibleResolutionName;

        /// <summary>
        /// Private, so Instance is the only way to get a SettingsManager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        SettingsManager()
        {
        }

        /// <summary>
        /// Gets the unique instance of settings manager
        /// </summary>
        public static SettingsManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Plain null check, so the first caller of Instance pays the construction cost.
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
        }

        /// <summary>
        /// Updates the settings screen
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime)
        {
        }

        /// <summary>
        /// Starts a bump animation to the left
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BumpLeft()
        {
        }

        /// <summary>
        /// Starts a bump animation to the right
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BumpRight()
        {
        }

        /// <summary>
        /// Input received to move up
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputUp()
        {
        }

        /// <summary>
        /// Input received to move down
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputDown()
        {
        }

        /// <summary>
        /// Input received to move left
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputLeft()
        {
        }

        /// <summary>
        /// Input received to move right
        /// </summary>
        /// <param name="fromTouch">Was from touch?</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputRight(bool fromTouch = false)
        {
        }

        /// <summary>
        /// Input received to select something
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputOption()
        {
        }

        /// <summary>
        /// Input received to move to the left tab
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputTabLeft()
        {
        }

        /// <summary>
        /// Input received to move to the right tab
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InputTabRight()
        {
        }

        /// <summary>
        /// Draws the settings screen
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
        }

        /// <summary>
        /// Draws the up arrow
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawUpArrow(SpriteBatch spriteBatch, Texture2D texture, int startX, int width, int startY, int height, Point? mousePosition)
        {
        }

        /// <summary>
        /// Draws the down arrow
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawDownArrow(SpriteBatch spriteBatch, Texture2D texture, int startX, int width, int startY, int height, Point? mousePosition)
        {
        }

        /// <summary>
        /// Draws one input mapping entry
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawMapping(SpriteBatch spriteBatch, Texture2D texture, int startX, int width, int index, int startY, int optionHeight, OptionEntry option, Point? mousePosition)
        {
        }

        /// <summary>
        /// Draws one option entry
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawOption(SpriteBatch spriteBatch, Texture2D texture, int startX, int width, int index, int startY, int optionHeight, OptionEntry option, Point? mousePosition)
        {
        }

        /// <summary>
        /// Builds the list of compatible resolutions
        /// </summary>
        /// <param name="adapter">Graphics adapter to query</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildResolutionCatalogue(GraphicsAdapter adapter)
        {
        }
    }
}
