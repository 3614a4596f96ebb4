using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MonoGameLibrary.Font;

namespace ScourgeBringer
{
	//=========================================================================================================================================
	// UI Manager for the ingame UI
	//=========================================================================================================================================
    internal sealed class UIManager
    {
        /// <summary>
        /// Backing field for Instance. It is null until assigned, and Instance returns whatever it
        /// holds at the moment of the call.
        /// </summary>
        private static UIManager _instance;
        /// <summary>
        /// NoInlining stops the JIT from inlining this getter, so every read of Instance is a real
        /// call. The same attribute is used on the other members of this class.
        /// </summary>
        public static UIManager Instance { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _instance ??= new UIManager(); } }

        private string _computerVersion;

		// map
        private const int _mapX = 413;
        /// <summary>
        /// _mapX and _mapY are a fixed pair of drawing coordinates. Both are compile-time
        /// constants, so moving the map means editing these values.
        /// </summary>
        private const int _mapY = 14;

        private Color _miniMapDoorColor;

        private const float _mapBlinkTime = 0.5f;
        private float _currentMapBlinkTime;
        private bool _mapBlink;

        private const int _mapDoorSize = 2;
        private const int _mapWidth = 17;

		// teleports
        private const float _mapTeleportFrameTime = 0.05f;
        private float _currentMapTeleportFrameTime;
        private int _currentMapTeleportFrame;
        private Color _mapPromptColor;
        private Color _mapFrameColor;
        private Color _highlightColor;

        private int _mapSelectX;
        private int _mapSelectY;
        private int _previousMapSelectX;
        private int _previousMapSelectY;
        private int _currentMapSelectFrame;

        private const float _mapSelectFrameTime = 0.05f;
        private float _currentMapSelectFrameTime;

        private Color _mapDoorColor;

		// hp bar
        private const int _lifeBarX = 9;
        private const int _lifeBarY = 8;
        private const int _lifeBarWidth = 47;

        /// <summary>
        /// Arrays of Color structs: every element is transparent black (all channels zero) until it
        /// is assigned.
        /// </summary>
        private Color[] _lifeBarColors;

        private Color _fontShadowColor;
        private int _previousHP;

        private const float _hpLossFrameTime = 0.08f;
        private float _currentHPLossFrameTime;
        private int _currentHPLossFrame;

        private const float _hpLossDelayTime = 1f;
        private float _currentHPLossDelayTime;
        private int _currentHPLossDelay;

        /// <summary>
        /// This is a value type. Reading an element of _hpLossAnimations into a local copies it,
        /// and changing the copy does not change the array. Writes have to go through the array
        /// index, or the copy has to be stored back.
        /// </summary>
        private struct HPLossAnimation
        {
            public int X;
            public int SourceX;
            public int SourceWidth;
            public int Frame;
            public float FrameTime;
        }

        /// <summary>
        /// Every slot holds a full HPLossAnimation with all fields at zero until it is assigned. No
        /// slot is ever null, so a slot with Frame 0 and FrameTime 0 looks the same as one that was
        /// never used.
        /// </summary>
        private HPLossAnimation[] _hpLossAnimations;
        private int _currentHPLossX;
        private const float _lowLifeThreshold = 3f;
        private const float _midLifeThreshold = 6f;
        private const int _lowLifeWarningThreshold = 4;
        private const float _lowLifeWarningRatioThreslhold = 0.4f;

        private const float _lowLifeWarningMaxTime = 2f;
        private const float _lowLifeWarningMinTime = 0.6f;
        private int _currentLifeWarningFrame;
        private float _currentLifeWarningFrameTime;

        private const float _lifeWarningFrameTime = 0.08f;

        private float _currentLifeWarningTime;

		// gun
        private const int _weaponX = 12;
        private const int _weaponY = 108;

        /// <summary>
        /// Public const: code that reads MaxAmmo gets the number 26 built into it at compile time.
        /// Every caller has to be rebuilt after a change, or it keeps the old value.
        /// </summary>
        public const int MaxAmmo = 26;

        private int[] _ammoHeight;

        private const float _ammoStateTime = 0.05f;
        private float[] _currentAmmoStateTimes;
        private int[] _currentAmmoStates;

        private int _ammoCapacity;
        private float _furyToReload;

        private int _previousAmmo;

        private const float _ammoReloadTime = 0.3f;
        private float _currentAmmoReloadTime;

        private Color[] _reloadCountColor;
        private Color[] _reloadThresholdColor;
        private int _currentReloadThresholdColor;

        private const float _reloadThresholdBlinkTime = 0.2f;
        private float _currentReloadThresholdBlinkTime;

        private float _previousReloadThreshold;

        private const float _barStateTime = 0.08f;
        private float _currentBarStateTime;

        private int _previousReloadCount;
        private int _currentReloadBarState;
        private int _currentReserveBarState;

        private const float _barTransferTime = 0.24f;
        private float _currentBarTransferTime;

        // weapon mods
        private const float _furyGainFrameTime = 0.08f;
        private float _currentFuryGrainFrameTime;
        private float _furyGain;

        /// <summary>
        /// The value is fixed at compile time and shared by all three weapon-mod frame counters.
        /// </summary>
        private const int _weaponModMaxFrame = 3;

        private const float _weaponModBumpTime = 0.1f;

        private float _currentWeaponMod1BumpTime;
        private int _currentWeaponMod1Frame;

        private float _currentWeaponMod2BumpTime;
        private int _currentWeaponMod2Frame;

        private float _currentWeaponMod3BumpTime;
        private int _currentWeaponMod3Frame;

        private const float _weaponModRotationTime = 1f;
        private float _currentWeaponModRotationTime;
        private int _currentWeaponModRotation;

		// money
        private const int _moneyX = 12;
        private const int _moneyY = 233;

        /// <summary>
        /// Public const, built into callers at compile time like MaxAmmo. Five decimal digits hold
        /// 0 to 99999, so a larger amount needs more digits than this allows.
        /// </summary>
        public const int MoneyPrintableDigits = 5;

        private int _currentMoneyState;

        private const float _moneyStateTime = 0.08f;
        private float _currentMoneyStateTime;

        private const float _waitBeforeCashInTime = 0.5f;
        private float _currentWaitBeforeCashInTime;

        private bool _shouldIgnoreCombo;

        /// <summary>
        /// _cashInTime and _cashInRollTime are both 0.5f but are separate constants. Changing one
        /// does not change the other.
        /// </summary>
        private const float _cashInTime = 0.5f;
        private const float _cashInRollTime = 0.5f;
        private float _currentCashInTime;
        private float _previousCashInTime;

        private int _moneyToCashIn;
        private int _moneyBeforeCashIn;

        private int _skillPointsToCashIn;
        private int _skillPointsBeforeCashIn;

        private const float _cashInFrameTime = 0.08f;
        private float _currentCashInFrameTime;
        private int _currentCashInFrame;

        private const float _moneyRollingTime = 0.08f;

        /// <summary>
        /// Jagged arrays: each row is a separate array that has to be allocated on its own. A row
        /// is null until assigned, and rows may differ in length.
        /// </summary>
        private int[][] _moneyRollingFrames;
        /// <summary>
        /// Indexed the same way as _moneyRollingFrames. The two must be allocated with matching row
        /// counts and row lengths, or a shared index will go out of range in one of them.
        /// </summary>
        private float[][] _moneyRollingTimes;

        /// <summary>
        /// Reference array; it is null until allocated.
        /// </summary>
        private int[] _previousAnimatedSlots;

        private Color[] _comboBarColors;

		// other
        private bool _isMapBackHighlighted;

        private Color _lifeBarColor;
        private Color _lifeBarBgColor;

        private Color _bossNameColor;

        // special
        private int _previousSpecialSlashRemaining;

        private const float _specialFrameTime = 0.05f;
        private float _currentSpecialFrameTime;
        private int _currentSpecialFrame;

        private int _currentSpecialBloopFrame;

        private float _previousSpecialProgress;
        private int _currentSpecialRechargeFrame;

        private float _currentUpgradeUIFadeInTime;

        private const float _upgradeUIFadeInTime = 0.24f;
        private const float _upgradeUISpreadTime = 0.24f;

        private const float _selectedUpgradeFrameTime = 0.05f;
        private float _currentSelectedUpgradeFrameTime;

        private int _currentSelectedUpgradeFrame;

        private bool _upgradeUIReroll;

        // Upgrade UI
        private bool _isUpgradeSelectHighlighted;
        /// <summary>
        /// Int array; it is null until allocated, and each element starts at 0 once it is.
        /// </summary>
        private int[] _upgradeYOffsets;
        private Color _upgradeTextColor;
        /// <summary>
        /// Math.PI is a double, so the cast is needed to keep this a float const. The stored value
        /// is about 3.1415927f, which is slightly less precise than the double.
        /// </summary>
        private const float _upgradeOrbitSpeed = (float)Math.PI;
        private const float _upgradeDescriptionWidth = 275f;
        
        // Reroll
        private bool _isUpgradeRerollHighlighted;

        // Cursed UI
        private Color _cursedTextColor;
        private Color _cursedBackgroundColor;

        private const float _cursedUpgradeAnimationFrameTime = 0.05f;
        private float _currentCursedUpgradeAnimationFrameTime;
        private int _currentCursedUpgradeAnimationFrame;

		// message UI
        private MessageUIType _messageUIType;
        private MessageUIType _nextMessageUIType;

        private float _currentMessageUIFadeInTime;

        private const float _messageUIBackgroundFadeInTime = 0.24f;
        private const float _messageUITextFadeInTime = 0.24f;

        private float _currentMessageUIFadeOutTime;

        private const float _messageUIFadeOutTime = 0.1f;

        private float _currentInterMessageUIFadeOutTime;

        private const float _interMessageUIFadeOutTime = 0.5f;

        private float _currentInterMessageUIFadeInTime;

        private const float _interMessageUIFadeInTime = 0.5f;

        private bool _isMessageSelectHighlighted;
        private bool _isMessageCancelHighlighted;

        private float[] _stelaCodedSpeed;
        private float[] _stelaCodedPixels;

        // Skill UI
        private int _selectedSkill;

        private int _previousSelectedSkill;
        private int _selectedSkillFrame;

        private float _currentSelectedSkillFrameTime;

        private const float _selectedSkillFrameTime = 0.05f;

        private Color _skillTextColor;
        private Color _skillCompletionColor;

        private float _currentSkillAcquisitionFrameTime;
        private int _currentSkillAcquisitionFrame;

        private int _acquiredSkill;

        private float _currentSkillCantFrameTime;
        private int _currentSkillCantFrame;

        // Hub UI
        private bool _prevHubUIUp;
        private bool _preHubUIDown;
        private bool _prevHubUILeft;
        private bool _prevHubUIRight;
        private bool _prevHubUISelect;
        private bool _prevHubUISelectFromMouse;

        private bool _isHubUIBackHighlighted;
        private bool _isHubUISelectHiglighted;
        private bool _isHubLogUISelectHighlighted;
        private bool _isHubUIUpLeftHighlighted;
        private bool _isHubUIDownRightHighlighted;

        private const float _skillUnlockCooldown = 0.5f;
        private float _currentSkillUnlockCooldown;

        // skill tutorial
        private int[] _skillTutorialTextureId;
        private float[] _skillTutorialTimes;

        private const float _skillTutorialFadeTime = 0.25f;
        private const float _skillTutorialWaitAppearTime = 0.5f;

        private float[] _skillTutorialFrameTime;

        private float[] _currentSkillTutorialFrameTime;
        private int[] _currentSkillTutorialFrames;

        // Right two sides UI
        private int _selectedRoot;
        private int _previousSelectedRoot;
        private int _selectedRootFrame;

        private float _currentSelectedRootFrameTime;

        private const float _selectedRootFrameTime = 0.05f;

        private float _currentRootAcquisitionFrameTime;
        private int _currentRootAcquisitionFrame;
        private int _acquiredRoot;

        private float _currentRootCantFrameTime;
        private int _currentRootCantFrame;

        private const float _rootUnlockCooldown = 0.5f;
        private float _currentRootUnlockCooldown;

		// Logs UI
        private LogsUIState _logsUIState;
        private int _logsUISelectedEntry;
        private float _logsUIPageTime;
        private int _logsUISelectedPage;
        private int _prevLogsUISelectedEntry;

        private float _currentLogSoundCharTime;

        private const float _logSoundCharTime = 0.025f;

        private int _xBump;

        private const float _bumpFrameTime = 0.05f;
        private float _currentBumpFrameTime;

        private const float _highlightFrameTime = 0.05f;
        private float _currentHighlightFrameTime;
        private int _currentHighlightFrame;

        /// <summary>
        /// Private const, used in place at compile time; 6 entries.
        /// </summary>
        private const int _maxLogsPerScreen = 6;

        private int _indexOffset;

        private bool _logsEnemyDetails;

        private int _achievementsOffset;

		// Boss UI
        private const int _bossMaxAppearFrame = 8;
        /// <summary>
        /// Derived from _bossMaxAppearFrame as (n - 1) * 2 - 1, so it follows any change to that
        /// constant. With 8 appear frames it is 7 * 2 - 1 = 13; with 10 it would be 9 * 2 - 1 = 17.
        /// Because both are const, the value is fixed when the code is compiled.
        /// </summary>
        private const int _bossMaxAfterBlinkFrame = (_bossMaxAppearFrame - 1)*2-1;

        /// <summary>
        /// These boss constants are private, so changing them affects only this class.
        /// </summary>
        private const float _bossUIFrameTime = 0.05f;

        private const float _bossAfterBlinkTime = 1f;
        private const float _bossAfterFadeTime = 0.1f;

        private const float _bossLifeBarAppearTime = 0.4f;

        private float _currentBossLostLife;
        private float _bossLostLifeSpeed;

        private const float _bossLostLifeSpeedTime = 0.3f;
        private const float _bossLostLifeTime = 0.8f;
        private const float _bossLostLifeBlinkTime = 0.1f;

        private float _currentBossLostLifeTime;

		/// <summary>
		/// The constructor is private, so no code outside this class can create a UIManager. Other
		/// types reach it only through Instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private UIManager()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LoadSkillTutorial()
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateIngameUI(float gameTime)
        {
        }

        public int CurrentModChoice { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return 0; } }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitModChoice(bool isNewSlot)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StopModChoice()
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawHubUI(SpriteBatch spriteBatch)
        {
            // The open hub screen over a dark veil, and its input: the directions and jump as they
            // go down, dash to go back; none while a dialog the computer opened is up
            var hub = HubManager.Instance;
            var input = InputManager.Instance.PlayerDevice;
            var texture = TextureManager.Instance[DialogManager.TextureId, TextureType.Common];
            spriteBatch.Draw(texture, new Rectangle(0, 0, GameMain.SceneWidth, GameMain.SceneHeight), new Rectangle(0, 0, 1, 1), Color.Black * 0.85f);
            bool talking = DialogManager.Instance.IsOpen;
            bool Pressed(OptionEntry action, ref bool previous)
            {
                bool down = input.IsActionDown(action), pressed = down && !previous && !talking;
                previous = down;
                return pressed;
            }
            bool up = Pressed(OptionEntry.Up, ref _prevHubUIUp), down = Pressed(OptionEntry.Down, ref _preHubUIDown);
            bool left = Pressed(OptionEntry.Left, ref _prevHubUILeft), right = Pressed(OptionEntry.Right, ref _prevHubUIRight);
            bool select = Pressed(OptionEntry.Jump, ref _prevHubUISelect), back = !talking && input.IsActionPressed(OptionEntry.Dash);
            DrawControlPrompt(spriteBatch, OptionEntry.Dash, GameMain.SceneWidth - 80, GameMain.SceneHeight - 20, TextureManager.Instance.PromptColor, Color.White);
            if (hub.Screen == StaticTextType.Skilltree)
            {
                if (back)
                    hub.Close();
                DrawSkillUI(spriteBatch);
                return;
            }
            if (hub.Screen == StaticTextType.Roots)
            {
                _currentRootUnlockCooldown -= GameMain.ElapsedTimeInMilliseconds / 1000f;
                if (back)
                    hub.Close();
                else if (up || down)
                    SetSelectedRoot(_selectedRoot + (up ? -1 : 1));
                else if ((select || left || right) && _currentRootUnlockCooldown <= 0f)
                {
                    // Each root's option goes round Disabled, Enabled, EvenMoreEnabled; only after the game is beaten
                    var states = GameStates.Instance;
                    var root = (RootElementType)_selectedRoot;
                    _currentRootUnlockCooldown = _rootUnlockCooldown;
                    if (!states.IsPostGame)
                    {
                        _currentRootCantFrame = 1;
                        SoundManager.PlayLevelSound(SoundEvent.SkillTreeRootDenied);
                    }
                    else
                    {
                        var option = (PostGameOptionType)(((int)states.GetPostGameOption(root) + (left ? 2 : 1)) % 3);
                        states.SetPostGameOption(root, option);
                        _acquiredRoot = _selectedRoot;
                        _currentRootAcquisitionFrame = 1;
                        SoundManager.PlayLevelSound(option == PostGameOptionType.Disabled ? SoundEvent.SkillTreeRootDeSelect : SoundEvent.SkillTreeRootSelect);
                    }
                }
                DrawRootUI(spriteBatch);
                return;
            }
            // The computer: its menu, then a page of rows; select reads a log or an enemy's details
            var rows = HubManager.ComputerRows(_logsUIState);
            ref int offset = ref _logsUIState == LogsUIState.Achievements ? ref _achievementsOffset : ref _indexOffset;
            if (back)
            {
                SoundManager.PlayLevelSound(SoundEvent.ComputerGoBack);
                if (_logsEnemyDetails)
                    _logsEnemyDetails = false;
                else if (_logsUIState != LogsUIState.None)
                {
                    _logsUISelectedEntry = _logsUISelectedPage;
                    _logsUIState = LogsUIState.None;
                    _logsUIPageTime = 0f;
                }
                else
                    hub.Close();
            }
            else if ((up || down || left || right) && !_logsEnemyDetails)
            {
                // Up and down go a row, left and right a screen
                int step = (up || down ? 1 : _maxLogsPerScreen) * (up || left ? -1 : 1);
                _prevLogsUISelectedEntry = _logsUISelectedEntry;
                _logsUISelectedEntry = Math.Clamp(_logsUISelectedEntry + step, 0, rows.Length - 1);
                if (_logsUISelectedEntry != _prevLogsUISelectedEntry)
                    SoundManager.PlayLevelSound(step < 0 ? SoundEvent.ComputerScrollUp : SoundEvent.ComputerScrollDown);
                if (left || right)
                {
                    _xBump = step < 0 ? -1 : 1;
                    _currentBumpFrameTime = 0f;
                }
            }
            else if (select)
            {
                var states = GameStates.Instance;
                if (_logsUIState == LogsUIState.None)
                {
                    SoundManager.PlayLevelSound(SoundEvent.ComputerSelect);
                    _logsUISelectedPage = _logsUISelectedEntry;
                    _logsUIState = (LogsUIState)(_logsUISelectedEntry + 1);
                    _logsUISelectedEntry = offset = 0;
                    _logsUIPageTime = 0f;
                }
                else if (_logsUIState == LogsUIState.ExpeditionLogs && states.Logs.HasFlag((LogEntry)(1u << _logsUISelectedEntry)))
                    DialogManager.Instance.Open(DialogConversation.ExpeditionLog1 + _logsUISelectedEntry);
                else if (_logsUIState == LogsUIState.Bestiary && new BestiaryPageEntry(_logsUISelectedEntry).State != BestiaryState.None)
                {
                    SoundManager.PlayLevelSound(SoundEvent.ComputerNextPage);
                    _logsEnemyDetails = !_logsEnemyDetails;
                    _logsUIPageTime = 0f;
                }
                else if (_logsUIState <= LogsUIState.Bestiary)
                    SoundManager.PlayLevelSound(SoundEvent.ComputerError);
            }
            offset = Math.Clamp(offset, _logsUISelectedEntry - _maxLogsPerScreen + 1, _logsUISelectedEntry);
            DrawLogsUI(spriteBatch);
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawIngameUI(SpriteBatch spriteBatch, MapRoomState[,] map, Room[,] level, int roomX, int roomY, Player player)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawMouseCursor(SpriteBatch spriteBatch, ScreenType currentScene)
        {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawComboBar(SpriteBatch spriteBatch, Texture2D texture, int x, int y, int state)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawCombo(SpriteBatch spriteBatch, Texture2D texture, int x, int y, int high, int low, float progress, int state)
		{
		}

		/// <summary>
		/// The default of ignoreCombo is built into each call site at compile time. Changing it
		/// here does not affect callers that are already compiled until they are rebuilt. The same
		/// holds for the other optional parameters in this class.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ApplyPendingCombo(bool ignoreCombo = false)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void BlinkMoney()
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CashIn()
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawMoney(SpriteBatch spriteBatch, Texture2D texture, int x, int y, int moneyType, int state, bool forSkillTree = false)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetHP(int currentHP, int maxHP)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawHealthBar(SpriteBatch spriteBatch, Texture2D texture, int x, int y, int currentHP, int maxHP)
        {
		}

        // special
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawSpecialBar(SpriteBatch spriteBatch, Texture2D texture, int remainingSlash)
        {
        }

        // Weapon
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetWeapon(bool reload, int ammoCapacity, int reloadCount, float furyToReload)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void BumpWeaponMod(int mod)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GainFury(float fury, bool hitThreshold)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawReloadBar(SpriteBatch spriteBatch, Texture2D texture, int barY, int size, float amount, float threshold, int reloadCount, int state, float gainAmount, float transfer) 
		{
		}

		// Upgrades
		//-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PopUpgradeUI(bool reroll = false)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateUpgradeUI(float gameTime, UpgradeType[] upgrades, bool selectFromTouch)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetSelectedUpgrade(int upgrade)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawUpgradeUI(SpriteBatch spriteBatch, UpgradeType[] upgrades, int selectedUpgrade, bool isUpgradeRoom)
        {
        }

        public bool IsUpgradeRerollHighlighted { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return false; } }
        public bool IsUpgradeSelectHighlighted { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return false; } }

        // Message UI
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PopMessageUI(MessageUIType type)
        {
        }

        public bool IsMessageUIFadingOut { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return false; } }
        public bool IsMessageSelectHighlighted { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return false; } }
        public bool IsMessageCancelHighlighted { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return false; } }
        public MessageUIType MessageUIType { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _messageUIType; } }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ForceUnavailable()
        {
        }

        public bool IsMessageVisible { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return false; } }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateMessageUI(float gameTime)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawMessageUI(SpriteBatch spriteBatch)
        {
        }

        // Logs UI
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetLogsUI()
        {
            _logsUIState = LogsUIState.None;
            _logsUISelectedEntry = _prevLogsUISelectedEntry = _logsUISelectedPage = 0;
            _indexOffset = _achievementsOffset = _xBump = 0;
            _logsEnemyDetails = false;
            _logsUIPageTime = _currentLogSoundCharTime = 0f;
            // The keys held while opening act once released and pressed again
            var input = InputManager.Instance.PlayerDevice;
            ResetRootUI(input.IsActionDown(OptionEntry.Up), input.IsActionDown(OptionEntry.Down), input.IsActionDown(OptionEntry.Left),
                input.IsActionDown(OptionEntry.Right), input.IsActionDown(OptionEntry.Jump), false);
        }

        // Skill UI
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetRootUI(bool up, bool down, bool left, bool right, bool select, bool selectFromMouse)
        {
            _prevHubUIUp = up;
            _preHubUIDown = down;
            _prevHubUILeft = left;
            _prevHubUIRight = right;
            _prevHubUISelect = select;
            _prevHubUISelectFromMouse = selectFromMouse;
            _selectedRoot = _previousSelectedRoot = _selectedRootFrame = 0;
            _currentRootUnlockCooldown = _currentSelectedRootFrameTime = 0f;
            _currentRootAcquisitionFrame = _currentRootCantFrame = 0;
            _acquiredRoot = -1;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetSkillUI()
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetSelectedRoot(int root)
        {
            _previousSelectedRoot = _selectedRoot;
            _selectedRoot = (root + (int)RootElementType.Count) % (int)RootElementType.Count;
            _selectedRootFrame = 0;
            _currentSelectedRootFrameTime = 0f;
            SoundManager.PlayLevelSound(SoundEvent.SkillTreeRootScroll);
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetSelectedSkill(int skill)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawRootUI(SpriteBatch spriteBatch)
		{
            // The roots with their options, the selected one's description, the best score
            float dt = GameMain.ElapsedTimeInMilliseconds / 1000f;
            if ((_currentSelectedRootFrameTime += dt) >= _selectedRootFrameTime)
            {
                _currentSelectedRootFrameTime = 0f;
                _selectedRootFrame = (_selectedRootFrame + 1) % 4;
                // The flash of a switched root, the shake of a denied one
                _currentRootAcquisitionFrame = _currentRootAcquisitionFrame > 0 ? (_currentRootAcquisitionFrame + 1) % 8 : 0;
                _currentRootCantFrame = _currentRootCantFrame > 0 ? (_currentRootCantFrame + 1) % 8 : 0;
            }
            var states = GameStates.Instance;
            var language = LanguageManager.Instance;
            var font = TextureManager.Instance.Font;
            font.DrawString(spriteBatch, language.Get(GameplayString.Root_BEST) + " " + states.PostGameBestScore, new Vector2(GameMain.SceneWidth / 2, 12), TextureManager.Instance.PromptColor, TextAlignment.Centered);
            for (int i = 0; i < (int)RootElementType.Count; i++)
            {
                var root = (RootElementType)i;
                var option = states.GetPostGameOption(root);
                bool selected = i == _selectedRoot;
                int shake = selected && _currentRootCantFrame > 0 ? (_currentRootCantFrame % 2 * 2 - 1) : 0;
                var color = i == _acquiredRoot && _currentRootAcquisitionFrame % 2 == 1 ? Color.White : option != PostGameOptionType.Disabled ? Color.LightGreen : Color.Gray;
                font.DrawString(spriteBatch, (selected ? ">" : " ") + language.Get(SkillsString.PostGameWorld6_NAME + 4 * i), new Vector2(96 + shake + (selected ? _selectedRootFrame / 2 : 0), 32 + i * 16), color);
                font.DrawString(spriteBatch, option.ToString(), new Vector2(320, 32 + i * 16), color);
            }
            var description = SkillsString.PostGameWorld6_NAME + 4 * _selectedRoot + 1 + (int)states.GetPostGameOption((RootElementType)_selectedRoot);
            font.DrawString(spriteBatch, language.Get(description), new Vector2(GameMain.SceneWidth / 2, 216), Color.White, TextAlignment.Centered);
            DrawControlPrompt(spriteBatch, OptionEntry.Jump, 80, GameMain.SceneHeight - 20, TextureManager.Instance.PromptColor, Color.White);
            font.DrawString(spriteBatch, language.Get(GameplayString.Root_SWITCH), new Vector2(100, GameMain.SceneHeight - 20), TextureManager.Instance.PromptColor);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawSkillUI(SpriteBatch spriteBatch)
		{
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawLogsUI(SpriteBatch spriteBatch)
		{
            // The page's title and rows typed out, six at a time, each character with its sound
            float dt = GameMain.ElapsedTimeInMilliseconds / 1000f;
            var rows = HubManager.ComputerRows(_logsUIState);
            int chars = (int)((_logsUIPageTime += dt) / _logSoundCharTime);
            if (chars < 24 * _maxLogsPerScreen)
                for (_currentLogSoundCharTime += dt; _currentLogSoundCharTime >= _logSoundCharTime; _currentLogSoundCharTime -= _logSoundCharTime)
                    SoundManager.PlayLevelSound(SoundEvent.ComputerTextAppear);
            if ((_currentHighlightFrameTime += dt) >= _highlightFrameTime)
            {
                _currentHighlightFrameTime = 0f;
                _currentHighlightFrame = (_currentHighlightFrame + 1) % 4;
            }
            if (_xBump != 0 && (_currentBumpFrameTime += dt) >= _bumpFrameTime)
                _xBump = 0;
            var language = LanguageManager.Instance;
            var font = TextureManager.Instance.Font;
            var texture = TextureManager.Instance[DialogManager.TextureId, TextureType.Common];
            var titles = new[] { GameplayString.Computer_ROOT, GameplayString.Computer_EXPEDITIONLOGS_UPPER, GameplayString.Computer_BESTIARY,
                GameplayString.Computer_ACHIEVEMENTS_UPPER, GameplayString.Computer_STATS_UPPER };
            font.DrawString(spriteBatch, language.Get(titles[(int)_logsUIState]), new Vector2(96, 24), Color.LightGreen);
            if (_logsEnemyDetails)
            {
                // The enemy's picture, name and description
                var entry = new BestiaryPageEntry(_logsUISelectedEntry);
                spriteBatch.Draw(TextureManager.Instance[TextureManager.BestiaryTextureId, TextureType.Common], new Vector2(96, 48), Color.LightGreen);
                font.DrawString(spriteBatch, language.Get(entry.Name), new Vector2(176, 48), Color.LightGreen);
                string description = language.Get(entry.Description);
                font.DrawString(spriteBatch, description.Substring(0, Math.Min(description.Length, chars)), new Vector2(176, 64), Color.LightGreen);
                return;
            }
            int offset = _logsUIState == LogsUIState.Achievements ? _achievementsOffset : _indexOffset;
            var mouse = InputManager.Instance.PlayerDevice.MousePosition;
            for (int i = 0; i < _maxLogsPerScreen && offset + i < rows.Length; i++)
                DrawLogOption(spriteBatch, texture, 96 + _xBump * 2, 288, i, offset + i, mouse);
            int pages = (rows.Length + _maxLogsPerScreen - 1) / _maxLogsPerScreen;
            if (pages > 1)
                font.DrawString(spriteBatch, language.Get(GameplayString.Computer_PAGE) + " " + (offset / _maxLogsPerScreen + 1) + "/" + pages, new Vector2(96, 200), Color.LightGreen);
            if (offset + _maxLogsPerScreen < rows.Length)
                font.DrawString(spriteBatch, language.Get(GameplayString.Computer_MORE), new Vector2(384, 200), Color.LightGreen, TextAlignment.Right);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawLogOption(SpriteBatch spriteBatch, Texture2D texture, int startX, int width, int index, int entry, Point? mousePosition)
		{
            // One row, typed out after the rows above it; the selected one on a lit band, the mouse
            // selecting the row it moves over
            var bounds = new Rectangle(startX, 48 + index * 24, width, 20);
            if (mousePosition.HasValue && bounds.Contains(mousePosition.Value) && !DialogManager.Instance.IsOpen)
                _logsUISelectedEntry = entry;
            bool selected = entry == _logsUISelectedEntry;
            if (selected)
                spriteBatch.Draw(texture, bounds, new Rectangle(0, 0, 1, 1), Color.DarkGreen);
            string text = HubManager.ComputerRows(_logsUIState)[entry];
            int chars = (int)(_logsUIPageTime / _logSoundCharTime) - index * 4;
            TextureManager.Instance.Font.DrawString(spriteBatch, (selected ? ">" : " ") + text.Substring(0, Math.Clamp(chars, 0, text.Length)),
                new Vector2(startX + 4 + (selected ? _currentHighlightFrame / 2 : 0), bounds.Y + 6), selected ? Color.White : Color.LightGreen);
		}

        // Timer
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawTimer(SpriteBatch spriteBatch, bool paused)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawTime(BMFont font, SpriteBatch spriteBatch, ClockState state, Vector2 position, Color color)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawTimeHours(BMFont font, SpriteBatch spriteBatch, ClockState state, Vector2 position, Color color)
        {
        }

        // Map UI
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetMapSelection(int x, int y, bool fromAppear)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartTeleport()
        {
        }

        public bool CanTeleport { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return false; } }
        public bool IsMapBackHighlighted { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return false; } }
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawMiniMap(SpriteBatch spriteBatch, MapRoomState[,] map, Room[,] level, int roomX, int roomY)
        {
        }

        // Bonus UI
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawAllBonus(SpriteBatch spriteBatch, int x, int y)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawBonus(SpriteBatch spriteBatch, int x, int y, int bonus, int bonusType, bool skipIcon = false)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawSeed(SpriteBatch spriteBatch)
        {
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawFullMap(SpriteBatch spriteBatch, MapRoomState[,] map, Room[,] level, int roomX, int roomY, bool canTeleport)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawMapRoom(SpriteBatch spriteBatch, Texture2D texture, Rectangle[] sourceRects, MapRoomState[,] map, Room[,] level, int mapX, int mapY, int roomX,
                                 int roomY, int x, int y, bool currentRoom)
        {
        }

        // Boss UI
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddBossLostLife(float life)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitBossLife()
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawBossUI(SpriteBatch spriteBatch, Vector2 scenePosition, float bossTime, int bossId, bool altPhase, float bossLife, bool superAttacking)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawControlPrompt(SpriteBatch spriteBatch, OptionEntry option, int x, int y,
                                      Color backgroundColor, Color textColor, bool isMenuPrompt = false)
        {
        }
    }
}
