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
        private Color _upgradeTextColor = Color.White;
        /// <summary>
        /// Math.PI is a double, so the cast is needed to keep this a float const. The stored value
        /// is about 3.1415927f, which is slightly less precise than the double.
        /// </summary>
        private const float _upgradeOrbitSpeed = (float)Math.PI;
        private const float _upgradeDescriptionWidth = 275f;
        
        // Reroll
        private bool _isUpgradeRerollHighlighted;

        // Cursed UI
        private Color _cursedTextColor = Color.MediumPurple;
        private Color _cursedBackgroundColor = new Color(40, 0, 30);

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

        private Color _skillTextColor = Color.White;
        private Color _skillCompletionColor = Color.Gold;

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
            // One looping animation a skill of the tree, on the loot sheet's tutorial frames
            int count = GameSettings.Instance.SkillOrder.Length;
            _skillTutorialTextureId = new int[count];
            _skillTutorialTimes = new float[count];
            _skillTutorialFrameTime = new float[count];
            _currentSkillTutorialFrameTime = new float[count];
            _currentSkillTutorialFrames = new int[count];
            Array.Fill(_skillTutorialTextureId, TextureManager.DropTextureId);
            Array.Fill(_skillTutorialFrameTime, 0.1f);
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateIngameUI(float gameTime)
        {
        }

        /// <summary>
        /// The weapon's slot, 1 to 3, a mod the player stands at would go in; 0 when none is chosen
        /// </summary>
        public int CurrentModChoice { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _currentModChoice; } }

        private int _currentModChoice;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitModChoice(bool isNewSlot)
        {
            // The first slot without a mod; a mod replaces the last one when all hold one, a new
            // slot has no room then
            var states = GameStates.Instance;
            _currentModChoice = states.PlayerWeaponMod1 == PlayerWeaponMod.None ? 1 : states.PlayerWeaponMod2 == PlayerWeaponMod.None ? 2
                : states.PlayerWeaponMod3 == PlayerWeaponMod.None || !isNewSlot ? 3 : 0;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StopModChoice()
        {
            _currentModChoice = 0;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawHubUI(SpriteBatch spriteBatch)
        {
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
            // A rerolled choice comes back without its reroll
            _currentUpgradeUIFadeInTime = reroll ? _upgradeUIFadeInTime : 0f;
            _upgradeUIReroll = reroll;
            _upgradeYOffsets = new int[GameSettings.DefaultUpgradeCount];
            _currentSelectedUpgradeFrame = 0;
            _currentSelectedUpgradeFrameTime = 0f;
            _isUpgradeSelectHighlighted = _isUpgradeRerollHighlighted = false;
            SoundManager.PlayLevelSound(SoundEvent.AltarMenuAppear);
        }

        /// <summary>
        /// The upgrade UI's buttons, in the scene: select, and reroll beside it
        /// </summary>
        private static readonly Rectangle _upgradeSelectButton = new Rectangle(176, 216, 56, 16);
        private static readonly Rectangle _upgradeRerollButton = new Rectangle(248, 216, 56, 16);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateUpgradeUI(float gameTime, UpgradeType[] upgrades, bool selectFromTouch)
        {
            // Fades in, the cards rise into place one after the other, the selection orbits
            _currentUpgradeUIFadeInTime += gameTime;
            for (int i = 0; i < upgrades.Length && _upgradeYOffsets != null; i++)
                _upgradeYOffsets[i] = (int)(48f * (1f - Math.Clamp((_currentUpgradeUIFadeInTime - _upgradeUIFadeInTime - i * _upgradeUISpreadTime / upgrades.Length) / _upgradeUISpreadTime, 0f, 1f)));
            for (_currentSelectedUpgradeFrameTime += gameTime; _currentSelectedUpgradeFrameTime >= _selectedUpgradeFrameTime; _currentSelectedUpgradeFrameTime -= _selectedUpgradeFrameTime)
                _currentSelectedUpgradeFrame++;
            for (_currentCursedUpgradeAnimationFrameTime += gameTime; _currentCursedUpgradeAnimationFrameTime >= _cursedUpgradeAnimationFrameTime; _currentCursedUpgradeAnimationFrameTime -= _cursedUpgradeAnimationFrameTime)
                _currentCursedUpgradeAnimationFrame = (_currentCursedUpgradeAnimationFrame + 1) % 4;
            var mouse = InputManager.Instance.PlayerDevice?.MousePosition;
            _isUpgradeSelectHighlighted = selectFromTouch || (mouse.HasValue && _upgradeSelectButton.Contains(mouse.Value));
            _isUpgradeRerollHighlighted = !_upgradeUIReroll && mouse.HasValue && _upgradeRerollButton.Contains(mouse.Value);
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetSelectedUpgrade(int upgrade)
        {
            _currentSelectedUpgradeFrame = 0;
            _currentSelectedUpgradeFrameTime = 0f;
            SoundManager.PlayLevelSound(SoundEvent.AltarMenuScroll);
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawUpgradeUI(SpriteBatch spriteBatch, UpgradeType[] upgrades, int selectedUpgrade, bool isUpgradeRoom)
        {
            // A veil, the cards side by side, the selected one circled with its name and what it
            // does, then the buttons; a cursed upgrade in the cursed colours
            var texture = TextureManager.Instance[TextureManager.DropTextureId, TextureType.Common];
            var font = TextureManager.Instance.Font;
            var language = LanguageManager.Instance;
            float fade = Math.Clamp(_currentUpgradeUIFadeInTime / _upgradeUIFadeInTime, 0f, 1f);
            var box = new Rectangle(32, 32, 32, 32);
            spriteBatch.Draw(texture, new Rectangle(0, 0, GameMain.SceneWidth, GameMain.SceneHeight), box, Color.Black * 0.7f * fade);
            font.DrawString(spriteBatch, language.Get(isUpgradeRoom ? GameplayString.Upgrade_SELECTION : GameplayString.Upgrade_SELECTION_PERSIST),
                new Vector2(GameMain.SceneWidth / 2, 40), _upgradeTextColor * fade, TextAlignment.Centered);
            for (int i = 0; i < upgrades.Length; i++)
            {
                bool cursed = (upgrades[i] & GameSettings.Instance.DroppableCursedUpgrades) != 0;
                var center = new Vector2(GameMain.SceneWidth / 2 + (i - (upgrades.Length - 1) / 2f) * 64f, 104 + (_upgradeYOffsets?[i] ?? 0));
                spriteBatch.Draw(texture, new Rectangle((int)center.X - 20, (int)center.Y - 20, 40, 40), box, (cursed ? _cursedBackgroundColor : Color.DimGray) * fade);
                spriteBatch.Draw(texture, new Rectangle((int)center.X - 12, (int)center.Y - 12, 24, 24), new Rectangle(0, 32, 16, 16),
                    (cursed ? (_currentCursedUpgradeAnimationFrame % 2 == 0 ? _cursedTextColor : Color.Violet) : Color.LightSkyBlue) * fade);
                if (i != selectedUpgrade || upgrades[i] == UpgradeType.None)
                    continue;
                float angle = _currentSelectedUpgradeFrame * _selectedUpgradeFrameTime * _upgradeOrbitSpeed;
                var orbit = center + new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * 26f;
                spriteBatch.Draw(texture, new Rectangle((int)orbit.X - 2, (int)orbit.Y - 2, 4, 4), box, _upgradeTextColor * fade);
                int bit = System.Numerics.BitOperations.Log2((ulong)upgrades[i]);
                var color = (cursed ? _cursedTextColor : _upgradeTextColor) * fade;
                if (Enum.IsDefined((UpgradesString)(2 * bit)))
                {
                    font.DrawString(spriteBatch, language.Get((UpgradesString)(2 * bit)), new Vector2(GameMain.SceneWidth / 2, 152), color, TextAlignment.Centered);
                    font.DrawString(spriteBatch, language.Get((UpgradesString)(2 * bit + 1)), new Vector2(GameMain.SceneWidth / 2, 168), color, TextAlignment.Centered,
                        Math.Min(1f, _upgradeDescriptionWidth / font.MeasureString(language.Get((UpgradesString)(2 * bit + 1))).X));
                }
                else
                    font.DrawString(spriteBatch, upgrades[i].ToString(), new Vector2(GameMain.SceneWidth / 2, 152), color, TextAlignment.Centered);
            }
            spriteBatch.Draw(texture, _upgradeSelectButton, box, (_isUpgradeSelectHighlighted ? Color.Gold : Color.DimGray) * fade);
            font.DrawString(spriteBatch, language.Get(GameplayString.Upgrade_SELECT), _upgradeSelectButton.Center.ToVector2() - new Vector2(0, font.LineHeight / 2), Color.White * fade, TextAlignment.Centered);
            if (_upgradeUIReroll)
                return;
            spriteBatch.Draw(texture, _upgradeRerollButton, box, (_isUpgradeRerollHighlighted ? Color.Gold : Color.DimGray) * fade);
            font.DrawString(spriteBatch, language.Get(GameplayString.Upgrade_REROLL), _upgradeRerollButton.Center.ToVector2() - new Vector2(0, font.LineHeight / 2), Color.White * fade, TextAlignment.Centered);
        }

        public bool IsUpgradeRerollHighlighted { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _isUpgradeRerollHighlighted; } }
        public bool IsUpgradeSelectHighlighted { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _isUpgradeSelectHighlighted; } }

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
        }

        // Skill UI
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetRootUI(bool up, bool down, bool left, bool right, bool select, bool selectFromMouse)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetSkillUI()
        {
            if (_skillTutorialTextureId == null)
                LoadSkillTutorial();
            _selectedSkill = _previousSelectedSkill = _selectedSkillFrame = 0;
            _currentSelectedSkillFrameTime = _currentSkillAcquisitionFrameTime = _currentSkillCantFrameTime = 0f;
            _currentSkillAcquisitionFrame = _currentSkillCantFrame = 0;
            _acquiredSkill = -1;
            // The press that opened the tree does not act in it
            _currentSkillUnlockCooldown = _skillUnlockCooldown;
            Array.Clear(_skillTutorialTimes);
        }

        /// <summary>
        /// The branch (0 to 6) of the tree's skill at that index of GameSettings.SkillOrder, and its
        /// depth in the branch
        /// </summary>
        private static int SkillBranch(int index, out int depth)
        {
            var settings = GameSettings.Instance;
            var branches = new[] { settings.SkillBranch1, settings.SkillBranch2, settings.SkillBranch3, settings.SkillBranch4, settings.SkillBranch5, settings.SkillBranch6, settings.SkillBranch7 };
            int branch = Array.FindIndex(branches, skills => skills.HasFlag(settings.SkillOrder[index]));
            depth = index - Array.FindIndex(settings.SkillOrder, skill => branches[branch].HasFlag(skill));
            return branch;
        }

        /// <summary>
        /// A branch opens once the boss of the world before it is beaten; the last one is not out
        /// </summary>
        private static bool IsSkillBranchOpen(int branch)
        {
            var states = GameStates.Instance;
            return branch < GameSettings.DefaultUnlockedBranchCount && new[] { true, states.HasBeatFirstBoss, states.HasBeatSecondBoss, states.HasBeatThirdBoss, states.HasBeatFourthBoss, states.HasBeatFifthBoss }[branch];
        }

        /// <summary>
        /// The skill at that index of the tree can be bought: its branch open, the one before it in
        /// the branch owned, itself not yet
        /// </summary>
        private static bool IsSkillBuyable(int index)
        {
            var order = GameSettings.Instance.SkillOrder;
            var skills = GameStates.Instance.Skills;
            return IsSkillBranchOpen(SkillBranch(index, out int depth)) && !skills.HasFlag(order[index]) && (depth == 0 || skills.HasFlag(order[index - 1]));
        }

        /// <summary>
        /// Buys the skill at that index of the tree with its price in skill points; true when bought
        /// </summary>
        public bool BuySkill(int index)
        {
            var states = GameStates.Instance;
            int price = GameSettings.Instance.SkillPrices[index];
            if (!IsSkillBuyable(index) || states.PlayerSkillPoints < price)
                return false;
            states.PlayerSkillPoints -= price;
            states.GiveSkill(GameSettings.Instance.SkillOrder[index]);
            return true;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetSelectedRoot(int root)
        {
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetSelectedSkill(int skill)
        {
            int count = GameSettings.Instance.SkillOrder.Length;
            _previousSelectedSkill = _selectedSkill;
            _selectedSkill = (skill + count) % count;
            _selectedSkillFrame = 0;
            _currentSelectedSkillFrameTime = 0f;
            _skillTutorialTimes[_selectedSkill] = 0f;
            SoundManager.PlayLevelSound(SoundEvent.SkillTreeScroll);
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawRootUI(SpriteBatch spriteBatch)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawSkillUI(SpriteBatch spriteBatch)
		{
            // Its input: left and right go from branch to branch, up and down along one, jump buys
            // (or switches a switchable skill owned); after each buy a short wait
            var settings = GameSettings.Instance;
            var states = GameStates.Instance;
            var order = settings.SkillOrder;
            var input = InputManager.Instance.PlayerDevice;
            float dt = GameMain.ElapsedTimeInMilliseconds / 1000f;
            int branch = SkillBranch(_selectedSkill, out int depth);
            if ((_currentSkillUnlockCooldown -= dt) <= 0f && input != null)
            {
                int step = input.IsActionPressed(OptionEntry.Up) ? -1 : input.IsActionPressed(OptionEntry.Down) ? 1 : 0;
                int side = input.IsActionPressed(OptionEntry.Left) ? -1 : input.IsActionPressed(OptionEntry.Right) ? 1 : 0;
                int target = _selectedSkill + step;
                if (step != 0 && target >= 0 && target < order.Length && SkillBranch(target, out _) == branch)
                    SetSelectedSkill(target);
                else if (side != 0)
                {
                    // The same depth in the next branch, or its last skill
                    int next = (branch + side + 7) % 7, index = _selectedSkill;
                    while (SkillBranch(index, out _) != next)
                        index = (index + side + order.Length) % order.Length;
                    while (side > 0 && index + 1 < order.Length && SkillBranch(index + 1, out int d) == next && d <= depth)
                        index++;
                    while (side < 0 && SkillBranch(index, out int d) == next && d > depth)
                        index--;
                    SetSelectedSkill(index);
                }
                else if (input.IsActionPressed(OptionEntry.Jump))
                {
                    _currentSkillUnlockCooldown = _skillUnlockCooldown;
                    var skill = order[_selectedSkill];
                    if (skill == SkillType.ChargingFury && states.Skills.HasFlag(skill))
                    {
                        states.SwitchSkill(skill);
                        SoundManager.PlayLevelSound(states.EnabledSkills.HasFlag(skill) ? SoundEvent.SkillTreeSelect : SoundEvent.SkillTreeDeSelect);
                    }
                    else if (BuySkill(_selectedSkill))
                    {
                        _acquiredSkill = _selectedSkill;
                        _currentSkillAcquisitionFrame = 1;
                        SoundManager.PlayLevelSound(SoundEvent.SkillTreeSelect);
                        states.SaveStates(false, DataManager.Instance.CanBackupGameState);
                    }
                    else
                    {
                        _currentSkillCantFrame = 1;
                        SoundManager.PlayLevelSound(SoundEvent.SkillTreeDenied);
                    }
                }
                branch = SkillBranch(_selectedSkill, out depth);
            }
            for (_currentSelectedSkillFrameTime += dt; _currentSelectedSkillFrameTime >= _selectedSkillFrameTime; _currentSelectedSkillFrameTime -= _selectedSkillFrameTime)
            {
                _selectedSkillFrame = (_selectedSkillFrame + 1) % 4;
                _currentSkillAcquisitionFrame = _currentSkillAcquisitionFrame > 0 ? (_currentSkillAcquisitionFrame + 1) % 8 : 0;
                _currentSkillCantFrame = _currentSkillCantFrame > 0 ? (_currentSkillCantFrame + 1) % 8 : 0;
            }

            // The branches as columns of nodes: owned in the completion colour, buyable bright,
            // locked dark; the skill points; the selected skill's name, price or lock, and what it does
            var texture = TextureManager.Instance[TextureManager.DropTextureId, TextureType.Common];
            var font = TextureManager.Instance.Font;
            var language = LanguageManager.Instance;
            font.DrawString(spriteBatch, states.PlayerSkillPoints.ToString(), new Vector2(GameMain.SceneWidth - 40, 12), _skillCompletionColor, TextAlignment.Right);
            for (int i = 0; i < order.Length; i++)
            {
                int b = SkillBranch(i, out int d);
                var node = new Rectangle(96 + b * 48, 24 + d * 32, 24, 24);
                if (i == _selectedSkill)
                {
                    node.Inflate(2 + _selectedSkillFrame % 2, 2 + _selectedSkillFrame % 2);
                    node.Offset(_currentSkillCantFrame > 0 ? _currentSkillCantFrame % 2 * 2 - 1 : 0, 0);
                }
                var color = states.Skills.HasFlag(order[i]) ? _skillCompletionColor : IsSkillBuyable(i) ? _skillTextColor : IsSkillBranchOpen(b) ? Color.Gray : Color.DimGray * 0.5f;
                if (i == _acquiredSkill && _currentSkillAcquisitionFrame % 2 == 1)
                    color = Color.White;
                spriteBatch.Draw(texture, node, new Rectangle(64, 48, 16, 16), color);
            }
            var selected = order[_selectedSkill];
            Enum.TryParse<SkillsString>(selected + "_NAME", out var name);
            string state = !IsSkillBranchOpen(branch) ? language.Get(branch < GameSettings.DefaultUnlockedBranchCount ? GameplayString.Skill_LOCK_W1 + branch - 1 : GameplayString.Skill_LOCK_EA)
                : states.Skills.HasFlag(selected) ? (selected == SkillType.ChargingFury ? language.Get(states.EnabledSkills.HasFlag(selected) ? GameplayString.Skill_DISABLE : GameplayString.Skill_ENABLE) : "")
                : language.Get(GameplayString.Skill_UNLOCK) + " " + settings.SkillPrices[_selectedSkill];
            font.DrawString(spriteBatch, language.Get(name), new Vector2(GameMain.SceneWidth / 2, 190), _skillTextColor, TextAlignment.Centered);
            font.DrawString(spriteBatch, state, new Vector2(GameMain.SceneWidth / 2, 204), _skillCompletionColor, TextAlignment.Centered);
            font.DrawString(spriteBatch, language.Get(name + 1), new Vector2(GameMain.SceneWidth / 2, 218), _skillTextColor, TextAlignment.Centered);

            // After a wait, the selected skill's animation fades in beside the tree
            _skillTutorialTimes[_selectedSkill] += dt;
            float shown = Math.Clamp((_skillTutorialTimes[_selectedSkill] - _skillTutorialWaitAppearTime) / _skillTutorialFadeTime, 0f, 1f);
            for (_currentSkillTutorialFrameTime[_selectedSkill] += dt; _currentSkillTutorialFrameTime[_selectedSkill] >= _skillTutorialFrameTime[_selectedSkill]; _currentSkillTutorialFrameTime[_selectedSkill] -= _skillTutorialFrameTime[_selectedSkill])
                _currentSkillTutorialFrames[_selectedSkill] = (_currentSkillTutorialFrames[_selectedSkill] + 1) % 3;
            spriteBatch.Draw(TextureManager.Instance[_skillTutorialTextureId[_selectedSkill], TextureType.Common], new Rectangle(16, 96, 48, 64),
                new Rectangle(80 + _currentSkillTutorialFrames[_selectedSkill] * 16, 48, 16, 16), Color.White * shown);
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawLogsUI(SpriteBatch spriteBatch)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawLogOption(SpriteBatch spriteBatch, Texture2D texture, int startX, int width, int index, int entry, Point? mousePosition)
		{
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
