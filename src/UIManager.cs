/*
 * Draws the game's interface and runs its animations: the in-game HUD (health, special, weapon,
 * ammo, combo, money, mini map), the full map and its teleport, the upgrade choice, message
 * windows, the boss banner and bar, and the hub's skill tree, roots and computer screens. One
 * instance holds the timers and frame counters. The Update methods advance them by the seconds
 * given, while the hub and boss drawers advance their own from GameMain.ElapsedTimeInMilliseconds.
 * Game values come from GameStates.Instance when drawn, and calls such as SetHP, GainFury,
 * ApplyPendingCombo or StartTeleport start animations that later updates run. Some draw methods
 * also take input and change state.
 */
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
        /// Backing field for Instance, created on the first read.
        /// </summary>
        private static UIManager _instance;
        /// <summary>
        /// Created by the first read and then shared by every caller, so screen state such as the
        /// map selection, the logs page or a pending cash in carries over between openings until a
        /// Reset method or a new call changes it.
        /// </summary>
        public static UIManager Instance { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _instance ??= new UIManager(); } }

        private string _computerVersion;

        /// <summary>
        /// The UI sheet (Common texture UITextureId): a white pixel at (0,0) that fills bars; the weapon-mod icons 8x8 at
        /// (64,0), 8 a line, by PlayerWeaponMod; the map rooms 17x12 at (0,16): seen, visited, current; the room type icons
        /// 8x8 at (64,16), 8 a line, by RoomType; the BonusFeedbackType icons 8x8 at (0,40); the pointer and the aim 8x8 at
        /// (64,40); the special bar frames 16x16 at (0,48); the weapon icons 32x16 at (0,64), 4 a line, by DropWeaponType; the
        /// traps of the gameover screen 32x32 at (0,160), by GameoverTrapType from W1Spikes
        /// </summary>
        private static readonly Rectangle _fillSource = new Rectangle(0, 0, 1, 1);
        /// <summary>
        /// DrawMapRoom picks index 2 for the player's room, 1 for a visited room and 0 otherwise;
        /// the size constants it uses are declared further down, which C# allows for const fields.
        /// </summary>
        private static readonly Rectangle[] _mapSources = { new Rectangle(0, 16, _mapWidth, _mapHeight), new Rectangle(17, 16, _mapWidth, _mapHeight), new Rectangle(34, 16, _mapWidth, _mapHeight) };

		// map
        private const int _mapX = 413;
        /// <summary>
        /// Top-left of the 3 by 3 mini map; with 16-pixel cells it ends 48 pixels lower, and
        /// DrawIngameUI starts the bonus list at _mapY + 60, just below it.
        /// </summary>
        private const int _mapY = 14;

        private Color _miniMapDoorColor;

        /// <summary>
        /// _mapBlink flips each time _currentMapBlinkTime passes half a second, so the player's
        /// room is drawn in _highlightColor for 0.5 s, then in its normal colour for 0.5 s.
        /// </summary>
        private const float _mapBlinkTime = 0.5f;
        private float _currentMapBlinkTime;
        private bool _mapBlink;

        /// <summary>
        /// Doors are squares of this size drawn in a margin of the same width around each room.
        /// </summary>
        private const int _mapDoorSize = 2;
        private const int _mapWidth = 17;
        /// <summary>
        /// A room on the map keeps a room's shape; a cell holds it and its doors
        /// </summary>
        private const int _mapHeight = 12;
        /// <summary>
        /// A cell is a room plus a door margin on each side: 17 + 2 × 2 = 21 wide and 12 + 4 = 16
        /// high, so the 3 by 3 mini map covers 63 by 48 pixels and a full map of W by H cells
        /// covers W × 21 by H × 16.
        /// </summary>
        private const int _mapCellWidth = _mapWidth + 2 * _mapDoorSize;
        private const int _mapCellHeight = _mapHeight + 2 * _mapDoorSize;
        /// <summary>
        /// The mouse position last seen by the full map; DrawFullMap moves the selection only when
        /// the mouse differs from it, so a still pointer does not undo a selection made with keys
        /// or a pad.
        /// </summary>
        private Point? _previousMapMouse;

		// teleports
        private const float _mapTeleportFrameTime = 0.05f;
        /// <summary>
        /// The teleport runs frames 1 to 8 at 0.05 s each: UpdateIngameUI calls Level.Enter when
        /// the frame reaches 4, half of _mapTeleportFrameCount, and sets it back to 0 at 8. A frame
        /// of 0 means no teleport is running, which CanTeleport requires.
        /// </summary>
        private float _currentMapTeleportFrameTime;
        private int _currentMapTeleportFrame;
        /// <summary>
        /// _mapPromptColor draws prompts, the seed and the paused timer; _mapFrameColor draws seen
        /// rooms, the plain selection outline, the skill-point icon, the special bar while not full
        /// and the coded stela; _highlightColor is shared by the highlights.
        /// </summary>
        private Color _mapPromptColor;
        private Color _mapFrameColor;
        private Color _highlightColor;

        private const int _mapTeleportFrameCount = 8;

        /// <summary>
        /// The map cell under the selection frame; MapSelection and CanTeleport read it, and
        /// Level.Enter receives it when a teleport reaches its middle frame. SetMapSelection keeps
        /// the previous pair on each change.
        /// </summary>
        private int _mapSelectX;
        private int _mapSelectY;
        private int _previousMapSelectX;
        private int _previousMapSelectY;
        /// <summary>
        /// Counts up from 0 on each new selection with no bound; only its parity is used, to grow
        /// the outline by a pixel every other 0.05 s frame.
        /// </summary>
        private int _currentMapSelectFrame;

        private const float _mapSelectFrameTime = 0.05f;
        private float _currentMapSelectFrameTime;

        /// <summary>
        /// Doors of the player's room use _mapDoorColor, doors of other rooms _miniMapDoorColor.
        /// </summary>
        private Color _mapDoorColor;

		// hp bar
        private const int _lifeBarX = 9;
        /// <summary>
        /// The health bar's top-left; _lifeBarWidth is also the width of the combo and reload bars,
        /// and the special bar takes it less 18 pixels.
        /// </summary>
        private const int _lifeBarY = 8;
        private const int _lifeBarWidth = 47;

        /// <summary>
        /// Indexed 0, 1, 2 by DrawHealthBar's thresholds; index 0 also tints the low life warning
        /// frame, the money icon, the money blink and the boss bar in its alt phase, and index 1
        /// the boss bar otherwise.
        /// </summary>
        private Color[] _lifeBarColors;

        /// <summary>
        /// Drawn one pixel below and right of text by DrawText.
        /// </summary>
        private Color _fontShadowColor;
        /// <summary>
        /// HP given to the last SetHP call; a lower value next time starts a loss animation.
        /// </summary>
        private int _previousHP;

        /// <summary>
        /// A loss piece first waits _hpLossDelayTime, its FrameTime starting at −1, then sinks over
        /// 6 frames of 0.08 s, so it is gone about 1.48 s after the hit.
        /// </summary>
        private const float _hpLossFrameTime = 0.08f;
        private const int _hpLossFrameCount = 6;
        private float _currentHPLossFrameTime;
        private int _currentHPLossFrame;

        private const float _hpLossDelayTime = 1f;
        private float _currentHPLossDelayTime;
        private int _currentHPLossDelay;

        /// <summary>
        /// One piece of lost health: X and SourceWidth are its pixel offset and width on the bar,
        /// Frame how many pixels it has sunk and shrunk by; a SourceWidth of 0 marks a free slot.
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
        /// Four slots, so up to four losses animate at once; SetHP draws no piece for a loss when
        /// none is free.
        /// </summary>
        private HPLossAnimation[] _hpLossAnimations;
        private int _currentHPLossX;
        /// <summary>
        /// The bar's colour goes by HP itself, not by its share of the maximum: 3 or less picks
        /// index 0, 4 to 6 index 1, above 6 index 2.
        /// </summary>
        private const float _lowLifeThreshold = 3f;
        private const float _midLifeThreshold = 6f;
        /// <summary>
        /// IsLowLife needs HP from 1 to 4 and at most 40% of the maximum: with 10 max HP the
        /// warning starts at 4, with 8 max HP at 3, since 4 is above 3.2.
        /// </summary>
        private const int _lowLifeWarningThreshold = 4;
        private const float _lowLifeWarningRatioThreslhold = 0.4f;

        /// <summary>
        /// The shortest and longest wait between two warning pulses.
        /// </summary>
        private const float _lowLifeWarningMaxTime = 2f;
        private const float _lowLifeWarningMinTime = 0.6f;
        /// <summary>
        /// A pulse runs _currentLifeWarningFrame from 0 up to 6 at 0.08 s a frame; at 6, the value
        /// the constructor sets, nothing is drawn.
        /// </summary>
        private int _currentLifeWarningFrame;
        private float _currentLifeWarningFrameTime;

        private const float _lifeWarningFrameTime = 0.08f;
        private const int _lifeWarningFrameCount = 6;

        /// <summary>
        /// Counts down to the next pulse; it is set to 0 whenever the warning is off, so the first
        /// pulse starts on the first update with low life.
        /// </summary>
        private float _currentLifeWarningTime;

		// gun
        private const int _weaponX = 12;
        /// <summary>
        /// The weapon icon's top-left; its mods sit 34 pixels right, the ammo pips from 29 pixels
        /// down and the reload bar 38 down.
        /// </summary>
        private const int _weaponY = 108;

        /// <summary>
        /// Pips are 2 pixels apart, so a full magazine of 26 spans 52 pixels; ammo and capacity
        /// above 26 are cut to it.
        /// </summary>
        public const int MaxAmmo = 26;

        private int[] _ammoHeight;

        /// <summary>
        /// Per pip: 0 full, 1 and 2 emptying, 3 empty. DrawIngameUI draws a pip 6 − 2 × state
        /// pixels high (6, 4, 2, or a 1-pixel stub), and a spent pip steps every 0.05 s, from 1 to
        /// 3 in 0.1 s.
        /// </summary>
        private const float _ammoStateTime = 0.05f;
        private const int _ammoEmptyState = 3;
        private float[] _currentAmmoStateTimes;
        private int[] _currentAmmoStates;

        /// <summary>
        /// Number of pips drawn, set by SetWeapon.
        /// </summary>
        private int _ammoCapacity;
        private float _furyToReload;

        /// <summary>
        /// Ammo at the last update, used to tell spent rounds from a reload.
        /// </summary>
        private int _previousAmmo;

        /// <summary>
        /// After a reload, full pips are drawn white for 0.3 s.
        /// </summary>
        private const float _ammoReloadTime = 0.3f;
        private float _currentAmmoReloadTime;

        /// <summary>
        /// _reloadCountColor[0] fills the fury bar and [1] draws full pips and reload dots;
        /// _currentReloadThresholdColor, 0 or 1, picks the threshold tick's colour from
        /// _reloadThresholdColor.
        /// </summary>
        private Color[] _reloadCountColor;
        private Color[] _reloadThresholdColor;
        private int _currentReloadThresholdColor;

        /// <summary>
        /// While fury is at or above its threshold, the tick switches colour every 0.2 s.
        /// </summary>
        private const float _reloadThresholdBlinkTime = 0.2f;
        private float _currentReloadThresholdBlinkTime;

        private float _previousReloadThreshold;

        /// <summary>
        /// _currentReloadBarState goes up by one every 0.08 s with no bound; DrawReloadBar takes it
        /// modulo the reload count to lift one dot after another.
        /// </summary>
        private const float _barStateTime = 0.08f;
        private float _currentBarStateTime;

        private int _previousReloadCount;
        private int _currentReloadBarState;
        private int _currentReserveBarState;

        /// <summary>
        /// SetWeapon with a reload starts this at 0.24 s; the white overlay on the reload bar fades
        /// as it runs down to 0.
        /// </summary>
        private const float _barTransferTime = 0.24f;
        private float _currentBarTransferTime;

        // weapon mods
        private const float _furyGainFrameTime = 0.08f;
        /// <summary>
        /// _furyGain is the fury last gained, drawn white at the end of the bar; it loses 1 every
        /// 0.08 s, so a gain of 10 fades in 0.8 s.
        /// </summary>
        private float _currentFuryGrainFrameTime;
        private float _furyGain;

        /// <summary>
        /// BumpWeaponMod lifts a mod icon 3 pixels; Bump lowers it a pixel every 0.1 s, back in
        /// place after 0.3 s.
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
        /// <summary>
        /// The money counter's top-left; the skill-point counter sits 12 pixels below it and the
        /// combo bar 22 above.
        /// </summary>
        private const int _moneyY = 233;

        /// <summary>
        /// Counters print five digits with leading zeros, and DrawMoney clamps the value to 0
        /// through 99999.
        /// </summary>
        public const int MoneyPrintableDigits = 5;

        /// <summary>
        /// BlinkMoney sets 6; it drops by 1 every 0.08 s, and odd values draw the money in
        /// _lifeBarColors[0], so the counter flashes three times in 0.48 s.
        /// </summary>
        private int _currentMoneyState;

        private const float _moneyStateTime = 0.08f;
        private float _currentMoneyStateTime;

        /// <summary>
        /// ApplyPendingCombo starts this at 0.5 s and CashIn runs when it crosses 0.
        /// _shouldIgnoreCombo, while set, zeroes the combo in CashIn and hides the pending amount
        /// in DrawCombo.
        /// </summary>
        private const float _waitBeforeCashInTime = 0.5f;
        private float _currentWaitBeforeCashInTime;

        private bool _shouldIgnoreCombo;

        /// <summary>
        /// CashIn sets _currentCashInTime to _cashInRollTime and DrawMoney divides it by
        /// _cashInTime; both are 0.5, so the shown value runs from the old amount to the new one
        /// over half a second.
        /// </summary>
        private const float _cashInTime = 0.5f;
        private const float _cashInRollTime = 0.5f;
        private float _currentCashInTime;
        private float _previousCashInTime;

        /// <summary>
        /// What CashIn added to each counter, which can be negative, and each counter's value
        /// before it; the update plays the up or down counter sound by the sign.
        /// </summary>
        private int _moneyToCashIn;
        private int _moneyBeforeCashIn;

        private int _skillPointsToCashIn;
        private int _skillPointsBeforeCashIn;

        /// <summary>
        /// During a cash in, a tick every 0.08 s plays the counter sounds, and the combo bar's
        /// white overlay follows _currentCashInFrame's parity.
        /// </summary>
        private const float _cashInFrameTime = 0.08f;
        private float _currentCashInFrameTime;
        private int _currentCashInFrame;

        private const float _moneyRollingTime = 0.08f;

        /// <summary>
        /// Per counter (0 money, 1 skill points) and digit: a changed digit is lifted 2 pixels and
        /// drops 1 every 0.08 s. _previousAnimatedSlots holds each counter's last drawn value to
        /// find changed digits.
        /// </summary>
        private int[][] _moneyRollingFrames;
        private float[][] _moneyRollingTimes;

        private int[] _previousAnimatedSlots;

        /// <summary>
        /// Picked by the high combo count: 0, 1, or 2 and above.
        /// </summary>
        private Color[] _comboBarColors;

		// other
        private bool _isMapBackHighlighted;

        private Color _lifeBarColor;
        private Color _lifeBarBgColor;

        private Color _bossNameColor;

        // special
        private int _previousSpecialSlashRemaining;

        /// <summary>
        /// One shared 0.05 s tick moves the full bar's shine, the slash pip's bloop and the
        /// recharge animation.
        /// </summary>
        private const float _specialFrameTime = 0.05f;
        private float _currentSpecialFrameTime;
        private int _currentSpecialFrame;

        /// <summary>
        /// Set to 3 when a slash is spent; the last slash pip is drawn that many pixels up.
        /// </summary>
        private int _currentSpecialBloopFrame;

        /// <summary>
        /// Special progress at the last update; a drop means the special was spent and starts the
        /// recharge animation.
        /// </summary>
        private float _previousSpecialProgress;
        private int _currentSpecialRechargeFrame;

        private float _currentUpgradeUIFadeInTime;

        /// <summary>
        /// Fresh, the veil fades in over 0.24 s and then the cards rise over 0.24 s each, each card
        /// starting a share of that later than the one before.
        /// </summary>
        private const float _upgradeUIFadeInTime = 0.24f;
        private const float _upgradeUISpreadTime = 0.24f;

        private const float _selectedUpgradeFrameTime = 0.05f;
        private float _currentSelectedUpgradeFrameTime;

        private int _currentSelectedUpgradeFrame;

        private bool _upgradeUIReroll;

        // Upgrade UI
        private bool _isUpgradeSelectHighlighted;
        /// <summary>
        /// How many pixels each card is below its place, from 48 down to 0.
        /// </summary>
        private int[] _upgradeYOffsets;
        private Color _upgradeTextColor = Color.White;
        /// <summary>
        /// Angle speed of the marker circling the selected card: π radians a second, a full turn in
        /// 2 s.
        /// </summary>
        private const float _upgradeOrbitSpeed = (float)Math.PI;
        /// <summary>
        /// A description wider than this many pixels is scaled down to fit: 550 pixels wide gives a
        /// scale of 0.5.
        /// </summary>
        private const float _upgradeDescriptionWidth = 275f;
        
        // Reroll
        private bool _isUpgradeRerollHighlighted;

        // Cursed UI
        private Color _cursedTextColor = Color.MediumPurple;
        /// <summary>
        /// A cursed card has this background, and its icon alternates between _cursedTextColor and
        /// Color.Violet on each 0.05 s frame.
        /// </summary>
        private Color _cursedBackgroundColor = new Color(40, 0, 30);

        private const float _cursedUpgradeAnimationFrameTime = 0.05f;
        private float _currentCursedUpgradeAnimationFrameTime;
        private int _currentCursedUpgradeAnimationFrame;

		// message UI
        private MessageUIType _messageUIType;
        /// <summary>
        /// The window shown and the one to show once the text has faded out; the two are the same
        /// when nothing waits.
        /// </summary>
        private MessageUIType _nextMessageUIType;

        /// <summary>
        /// Counts up from 0 after opening: the background is full at 0.24 s, the text starts then
        /// and is full at 0.48 s.
        /// </summary>
        private float _currentMessageUIFadeInTime;

        private const float _messageUIBackgroundFadeInTime = 0.24f;
        private const float _messageUITextFadeInTime = 0.24f;

        /// <summary>
        /// Counts down from 0.1 s when closing; at 0 the window stops being visible.
        /// </summary>
        private float _currentMessageUIFadeOutTime;

        private const float _messageUIFadeOutTime = 0.1f;

        /// <summary>
        /// Switching windows: the text fades out over 0.5 s, the new type comes in, its text fades
        /// in over 0.5 s, and the background stays.
        /// </summary>
        private float _currentInterMessageUIFadeOutTime;

        private const float _interMessageUIFadeOutTime = 0.5f;

        private float _currentInterMessageUIFadeInTime;

        private const float _interMessageUIFadeInTime = 0.5f;

        /// <summary>
        /// Whether a window is up; the highlight flags mark its choices under the mouse.
        /// </summary>
        private bool _isMessageVisible;
        private bool _isMessageSelectHighlighted;
        private bool _isMessageCancelHighlighted;

        /// <summary>
        /// The window: its width, its top and the lines of the coded stela
        /// </summary>
        private const int _messageWidth = 288;
        /// <summary>
        /// The window's box spans _messageWidth + 16 by _messageLines × 10 + 48 pixels from 8 above
        /// and left of the text area: 304 by 108. Choices sit 20 pixels below the lines, at y 150.
        /// </summary>
        private const int _messageY = 70;
        private const int _messageLines = 6;

        /// <summary>
        /// Per line of the coded stela: speed in pixels a second and position, which wraps at the
        /// window's width.
        /// </summary>
        private float[] _stelaCodedSpeed;
        private float[] _stelaCodedPixels;

        // Skill UI
        private int _selectedSkill;

        /// <summary>
        /// The skill tree's selection as an index into GameSettings.SkillOrder, with its highlight
        /// frame; SetSelectedSkill keeps the previous index.
        /// </summary>
        private int _previousSelectedSkill;
        private int _selectedSkillFrame;

        private float _currentSelectedSkillFrameTime;

        private const float _selectedSkillFrameTime = 0.05f;

        /// <summary>
        /// Owned nodes, the skill points and the price line use _skillCompletionColor; buyable
        /// nodes, the name and the description use _skillTextColor.
        /// </summary>
        private Color _skillTextColor = Color.White;
        private Color _skillCompletionColor = Color.Gold;

        /// <summary>
        /// A bought skill's node flashes from frame 1 to 7, 0.35 s, and a refused one shakes for
        /// the same frames; _acquiredSkill is −1 while no node flashes.
        /// </summary>
        private float _currentSkillAcquisitionFrameTime;
        private int _currentSkillAcquisitionFrame;

        private int _acquiredSkill;

        private float _currentSkillCantFrameTime;
        private int _currentSkillCantFrame;

        // Hub UI
        private bool _prevHubUIUp;
        /// <summary>
        /// Each action's down state at the last hub frame, for DrawHubUI's edge test; ResetRootUI
        /// seeds them with the keys held on opening.
        /// </summary>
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

        /// <summary>
        /// After the tree opens and after each jump, its input waits 0.5 s.
        /// </summary>
        private const float _skillUnlockCooldown = 0.5f;
        private float _currentSkillUnlockCooldown;

        // skill tutorial
        private int[] _skillTutorialTextureId;
        /// <summary>
        /// Per skill index, filled by LoadSkillTutorial: texture, time since selected, frame time,
        /// time within the frame and frame, 0 to 2.
        /// </summary>
        private float[] _skillTutorialTimes;

        private const float _skillTutorialFadeTime = 0.25f;
        /// <summary>
        /// The selected skill's animation appears 0.5 s after the selection and fades in over 0.25
        /// s.
        /// </summary>
        private const float _skillTutorialWaitAppearTime = 0.5f;

        private float[] _skillTutorialFrameTime;

        private float[] _currentSkillTutorialFrameTime;
        private int[] _currentSkillTutorialFrames;

        // Right two sides UI
        private int _selectedRoot;
        /// <summary>
        /// The roots screen's selection as a RootElementType value, with its highlight frame.
        /// </summary>
        private int _previousSelectedRoot;
        private int _selectedRootFrame;

        private float _currentSelectedRootFrameTime;

        private const float _selectedRootFrameTime = 0.05f;

        /// <summary>
        /// A switched root flashes and a denied one shakes, each counter running 1 to 7 then
        /// stopping at 0; _acquiredRoot is −1 while none flashes.
        /// </summary>
        private float _currentRootAcquisitionFrameTime;
        private int _currentRootAcquisitionFrame;
        private int _acquiredRoot;

        private float _currentRootCantFrameTime;
        private int _currentRootCantFrame;

        /// <summary>
        /// After a switch or a refusal, the next one waits 0.5 s.
        /// </summary>
        private const float _rootUnlockCooldown = 0.5f;
        private float _currentRootUnlockCooldown;

		// Logs UI
        private LogsUIState _logsUIState;
        /// <summary>
        /// The computer: _logsUIState is the open list, None for the menu; _logsUISelectedEntry its
        /// row; _logsUISelectedPage the menu row it was opened from; _logsUIPageTime how long the
        /// page has been typing.
        /// </summary>
        private int _logsUISelectedEntry;
        private Point? _previousLogsMouse;
        private float _logsUIPageTime;
        private int _logsUISelectedPage;
        private int _prevLogsUISelectedEntry;

        /// <summary>
        /// One typing sound every 0.025 s, which is also the time per typed character: 40
        /// characters a second.
        /// </summary>
        private float _currentLogSoundCharTime;

        private const float _logSoundCharTime = 0.025f;

        /// <summary>
        /// −1 or 1 after a left or right page jump, shifting the rows 2 pixels that way for one
        /// 0.05 s frame.
        /// </summary>
        private int _xBump;

        private const float _bumpFrameTime = 0.05f;
        private float _currentBumpFrameTime;

        /// <summary>
        /// The selected row's marker moves a pixel on every other 0.05 s frame.
        /// </summary>
        private const float _highlightFrameTime = 0.05f;
        private float _currentHighlightFrameTime;
        private int _currentHighlightFrame;

        /// <summary>
        /// Rows per screen; left and right move the selection by this many.
        /// </summary>
        private const int _maxLogsPerScreen = 6;

        /// <summary>
        /// First row shown: achievements keep their own, the other lists share _indexOffset.
        /// </summary>
        private int _indexOffset;

        /// <summary>
        /// True while a bestiary entry's details replace the list.
        /// </summary>
        private bool _logsEnemyDetails;

        private int _achievementsOffset;

		// Boss UI
        private const int _bossMaxAppearFrame = 8;
        /// <summary>
        /// Frames of the boss name's fade in, then of its blink: (8 − 1) × 2 − 1 = 13 frames, 7 of
        /// them at half alpha.
        /// </summary>
        private const int _bossMaxAfterBlinkFrame = (_bossMaxAppearFrame - 1)*2-1;

        /// <summary>
        /// The name fades in over 8 × 0.05 = 0.4 s, blinks until 1.4 s and has faded out by 1.5 s;
        /// the bar fills over the first 0.4 s.
        /// </summary>
        private const float _bossUIFrameTime = 0.05f;

        private const float _bossAfterBlinkTime = 1f;
        private const float _bossAfterFadeTime = 0.1f;

        private const float _bossLifeBarAppearTime = 0.4f;

        /// <summary>
        /// Boss life lost by recent hits, as a share of the bar; held for _bossLostLifeTime while
        /// blinking every 0.1 s, then drained at _bossLostLifeSpeed.
        /// </summary>
        private float _currentBossLostLife;
        private float _bossLostLifeSpeed;

        private const float _bossLostLifeSpeedTime = 0.3f;
        private const float _bossLostLifeTime = 0.8f;
        private const float _bossLostLifeBlinkTime = 0.1f;

        private float _currentBossLostLifeTime;

		/// <summary>
		/// Fills the colour tables, the fixed-size buffers and the coded stela's lines; Random is
		/// seeded with 0, so the stela's lines start and move the same way on every run.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private UIManager()
		{
            _lifeBarColors = new[] { new Color(230, 60, 70), new Color(240, 170, 60), new Color(110, 220, 120) };
            _lifeBarBgColor = new Color(40, 24, 48);
            _bossNameColor = new Color(255, 220, 120);
            _fontShadowColor = new Color(28, 17, 25);
            _highlightColor = new Color(255, 90, 160);
            _mapFrameColor = new Color(110, 130, 240);
            _mapPromptColor = new Color(190, 190, 210);
            _mapDoorColor = Color.White;
            _miniMapDoorColor = new Color(160, 160, 180);
            _reloadCountColor = new[] { new Color(240, 120, 60), new Color(255, 220, 120) };
            _reloadThresholdColor = new[] { Color.White, _highlightColor };
            _comboBarColors = new[] { Color.White, new Color(240, 170, 60), _highlightColor };
            // Sized here so UpdateIngameUI and the draws can index them from the first frame; the
            // money tables hold one row per counter.
            _hpLossAnimations = new HPLossAnimation[4];
            _currentAmmoStates = new int[MaxAmmo];
            _currentAmmoStateTimes = new float[MaxAmmo];
            _moneyRollingFrames = new[] { new int[MoneyPrintableDigits], new int[MoneyPrintableDigits] };
            _moneyRollingTimes = new[] { new float[MoneyPrintableDigits], new float[MoneyPrintableDigits] };
            _previousAnimatedSlots = new int[2];
            // Starting at the end frame means no pulse shows until UpdateIngameUI starts one.
            _currentLifeWarningFrame = _lifeWarningFrameCount;
            // The coded stela: lines of pixels sliding at their own speed
            var random = new Random(0);
            _stelaCodedSpeed = new float[_messageLines];
            _stelaCodedPixels = new float[_messageLines];
            for (int i = 0; i < _messageLines; i++)
            {
                // Next(60) gives 0 to 59, so speeds run from 20 to 79 pixels a second; starting
                // positions run from 0 to 287.
                _stelaCodedSpeed[i] = 20 + random.Next(60);
                _stelaCodedPixels[i] = random.Next(_messageWidth);
            }
		}

		/// <summary>
		/// Sizes the tutorial arrays to GameSettings.SkillOrder, with every skill on the drop
		/// texture at 0.1 s a frame. DrawSkillUI and SetSelectedSkill index these arrays, so this
		/// has to run first; ResetSkillUI calls it while they are null. A second call clears the
		/// times and frames.
		/// </summary>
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

		/// <summary>
		/// Advances the in-game HUD by gameTime seconds: health losses and the low life warning,
		/// ammo pips, fury and the reload bar, weapon mod bumps, the cash in and money digits, the
		/// special bar, then the map blink, selection and teleport. The room change of a teleport
		/// happens in here, at its middle frame.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateIngameUI(float gameTime)
        {
            var states = GameStates.Instance;
            // Called with the current HP on each update, so a drop is caught here even when
            // nothing else reports it.
            SetHP(states.PlayerHP, states.PlayerMaxHP);
            // A slot with width runs its frame time up from −1 s: the first frame comes at 1.08 s
            // and the sixth at 1.48 s, when the width goes back to 0 and the slot is free.
            for (int i = 0; i < _hpLossAnimations.Length; i++)
                if (_hpLossAnimations[i].SourceWidth > 0 && (_hpLossAnimations[i].FrameTime += gameTime) >= _hpLossFrameTime)
                {
                    _hpLossAnimations[i].FrameTime = 0;
                    if (++_hpLossAnimations[i].Frame >= _hpLossFrameCount)
                        _hpLossAnimations[i].SourceWidth = 0;
                }

            // The low life warning beats faster as HP falls
            if (!UserPreferences.Instance.LowHealth || !IsLowLife(states.PlayerHP, states.PlayerMaxHP))
                _currentLifeWarningTime = 0;
            else if ((_currentLifeWarningTime -= gameTime) <= 0)
            {
                // The wait to the next pulse grows with HP, (HP − 1) / 4 of the way from 0.6 to 2
                // s: 1 HP pulses every 0.6 s, 2 HP every 0.95 s, 3 HP every 1.3 s, 4 HP every 1.65
                // s.
                _currentLifeWarningTime = MathHelper.Lerp(_lowLifeWarningMinTime, _lowLifeWarningMaxTime, (states.PlayerHP - 1) / (float)_lowLifeWarningThreshold);
                _currentLifeWarningFrame = 0;
                _currentLifeWarningFrameTime = 0;
            }
            // Animate has no frame bound here, so this check stops the pulse at frame 6 rather
            // than letting it wrap.
            if (_currentLifeWarningFrame < _lifeWarningFrameCount)
                Animate(gameTime, _lifeWarningFrameTime, ref _currentLifeWarningFrameTime, ref _currentLifeWarningFrame);

            // Ammo: spent rounds empty one frame after another, a reload fills them all
            int ammo = Math.Min(states.PlayerAmmo, MaxAmmo);
            // Rounds spent since the last update start emptying: going from 10 to 7 sets pips 7, 8
            // and 9 to state 1. Math.Max keeps a negative ammo count from indexing below 0.
            for (int i = Math.Max(ammo, 0); i < _previousAmmo; i++)
                _currentAmmoStates[i] = 1;
            // A rise is a reload: pips below the new count are full again, the rest go straight to
            // state 3, which no longer animates, and the white flash starts.
            if (ammo > _previousAmmo)
            {
                _currentAmmoReloadTime = _ammoReloadTime;
                Array.Clear(_currentAmmoStates, 0, ammo);
                Array.Fill(_currentAmmoStates, _ammoEmptyState, ammo, MaxAmmo - ammo);
            }
            _previousAmmo = ammo;
            // Only pips in states 1 and 2 advance, a step each 0.05 s; Animate has no bound here,
            // and the state check stops them at 3.
            for (int i = 0; i < MaxAmmo; i++)
                if (_currentAmmoStates[i] > 0 && _currentAmmoStates[i] < _ammoEmptyState)
                    Animate(gameTime, _ammoStateTime, ref _currentAmmoStateTimes[i], ref _currentAmmoStates[i]);
            _currentAmmoReloadTime = Math.Max(0, _currentAmmoReloadTime - gameTime);

            // Fury: the last gain fades, the threshold blinks once a reload is ready
            if ((_currentFuryGrainFrameTime += gameTime) >= _furyGainFrameTime)
            {
                // Each 0.08 s tick takes 1 from the white gain segment, down to 0.
                _currentFuryGrainFrameTime = 0;
                _furyGain = Math.Max(0, _furyGain - 1f);
            }
            // Below the threshold the tick keeps whichever colour it had; GainFury sets the
            // highlight when the threshold is reached.
            if (states.PlayerFury >= states.PlayerFuryThreshold && (_currentReloadThresholdBlinkTime += gameTime) >= _reloadThresholdBlinkTime)
            {
                _currentReloadThresholdBlinkTime = 0;
                _currentReloadThresholdColor = 1 - _currentReloadThresholdColor;
            }
            // The count has no bound; DrawReloadBar takes it modulo the reload count.
            Animate(gameTime, _barStateTime, ref _currentBarStateTime, ref _currentReloadBarState);
            _currentBarTransferTime = Math.Max(0, _currentBarTransferTime - gameTime);

            // Each bumped mod icon comes down a pixel every 0.1 s.
            Bump(gameTime, ref _currentWeaponMod1BumpTime, ref _currentWeaponMod1Frame);
            Bump(gameTime, ref _currentWeaponMod2BumpTime, ref _currentWeaponMod2Frame);
            Bump(gameTime, ref _currentWeaponMod3BumpTime, ref _currentWeaponMod3Frame);

            // Money: the cash in waits, then the counters roll to their new values
            if (_currentWaitBeforeCashInTime > 0 && (_currentWaitBeforeCashInTime -= gameTime) <= 0)
                CashIn();
            // The wait started by ApplyPendingCombo calls CashIn once it crosses 0; CashIn then
            // starts this 0.5 s roll, and during it a tick every 0.08 s plays the up or down sound
            // of each counter that changed, about six ticks in all.
            if (_currentCashInTime > 0)
            {
                _previousCashInTime = _currentCashInTime;
                _currentCashInTime = Math.Max(0, _currentCashInTime - gameTime);
                if ((_currentCashInFrameTime += gameTime) >= _cashInFrameTime)
                {
                    _currentCashInFrameTime = 0;
                    _currentCashInFrame++;
                    if (_moneyToCashIn != 0)
                        SoundManager.PlayLevelSound(_moneyToCashIn > 0 ? SoundEvent.PlayerBloodCounterUp : SoundEvent.PlayerBloodCounterDown);
                    if (_skillPointsToCashIn != 0)
                        SoundManager.PlayLevelSound(_skillPointsToCashIn > 0 ? SoundEvent.PlayerJudgeBloodCounterUp : SoundEvent.PlayerJudgeBloodCounterDown);
                }
            }
            // BlinkMoney's 6 comes down by one each 0.08 s.
            if (_currentMoneyState > 0 && (_currentMoneyStateTime += gameTime) >= _moneyStateTime)
            {
                _currentMoneyStateTime = 0;
                _currentMoneyState--;
            }
            // A lifted digit drops a pixel each 0.08 s and is back in place after 0.16 s.
            for (int type = 0; type < _moneyRollingFrames.Length; type++)
                for (int slot = 0; slot < MoneyPrintableDigits; slot++)
                    if (_moneyRollingFrames[type][slot] > 0 && (_moneyRollingTimes[type][slot] += gameTime) >= _moneyRollingTime)
                    {
                        _moneyRollingTimes[type][slot] = 0;
                        _moneyRollingFrames[type][slot]--;
                    }

            // Special: the full bar shines, a special spent recharges it
            if (states.PlayerSpecialProgress < _previousSpecialProgress)
                _currentSpecialRechargeFrame = TextureManager.SpecialBarFrameCount;
            // The drop test above has to read the old progress before it is replaced here; a drop
            // starts the recharge at SpecialBarFrameCount frames.
            _previousSpecialProgress = states.PlayerSpecialProgress;
            // The shine loops over SpecialBarFrameCount frames, while the bloop and the recharge
            // count down to 0 on the same tick.
            if ((_currentSpecialFrameTime += gameTime) >= _specialFrameTime)
            {
                _currentSpecialFrameTime = 0;
                _currentSpecialFrame = (_currentSpecialFrame + 1) % TextureManager.SpecialBarFrameCount;
                _currentSpecialBloopFrame = Math.Max(0, _currentSpecialBloopFrame - 1);
                _currentSpecialRechargeFrame = Math.Max(0, _currentSpecialRechargeFrame - 1);
            }

            // Map: the current room blinks, the selection and the teleport animate
            if ((_currentMapBlinkTime += gameTime) >= _mapBlinkTime)
            {
                _currentMapBlinkTime = 0;
                _mapBlink = !_mapBlink;
            }
            // The selection frame only counts up; DrawFullMap uses its parity.
            Animate(gameTime, _mapSelectFrameTime, ref _currentMapSelectFrameTime, ref _currentMapSelectFrame);
            // Started at frame 1, the teleport reaches frame 4 at 0.15 s, where Level.Enter moves
            // the player to the selected room, and ends at frame 8, 0.35 s in; DrawIngameUI's
            // white flash peaks at the frame the room changes.
            if (_currentMapTeleportFrame > 0 && (_currentMapTeleportFrameTime += gameTime) >= _mapTeleportFrameTime)
            {
                _currentMapTeleportFrameTime = 0;
                if (++_currentMapTeleportFrame == _mapTeleportFrameCount / 2)
                    Level.Enter(_mapSelectX, _mapSelectY, DoorType.None);
                else if (_currentMapTeleportFrame >= _mapTeleportFrameCount)
                    _currentMapTeleportFrame = 0;
            }
        }

        /// <summary>
        /// The weapon's slot, 1 to 3, a mod the player stands at would go in; 0 when none is chosen
        /// </summary>
        public int CurrentModChoice { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _currentModChoice; } }

        /// <summary>
        /// 0 while no choice is open; InitModChoice and StopModChoice set it.
        /// </summary>
        private int _currentModChoice;

		/// <summary>
		/// Picks the slot: with mods (A, None, None) it is 2; with all three taken it is 3 for a
		/// mod that replaces one and 0 for a new slot. An empty third slot gives 3 either way.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitModChoice(bool isNewSlot)
        {
            // The first slot without a mod; a mod replaces the last one when all hold one, a new
            // slot has no room then
            var states = GameStates.Instance;
            _currentModChoice = states.PlayerWeaponMod1 == PlayerWeaponMod.None ? 1 : states.PlayerWeaponMod2 == PlayerWeaponMod.None ? 2
                : states.PlayerWeaponMod3 == PlayerWeaponMod.None || !isNewSlot ? 3 : 0;
        }

		/// <summary>
		/// Ends the choice, so CurrentModChoice reads 0 again.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StopModChoice()
        {
            _currentModChoice = 0;
        }

		/// <summary>
		/// Draws the open hub screen and handles its input in the same call. The skill tree and
		/// roots screens return early; the rest is the computer, where back steps from details to
		/// list to menu and only then closes the hub.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawHubUI(SpriteBatch spriteBatch)
        {
            // The open hub screen over a dark veil, and its input: the directions and jump as they
            // go down, dash to go back; none while a dialog the computer opened is up
            var hub = HubManager.Instance;
            var input = InputManager.Instance.PlayerDevice;
            var texture = TextureManager.Instance[DialogManager.TextureId, TextureType.Common];
            spriteBatch.Draw(texture, new Rectangle(0, 0, GameMain.SceneWidth, GameMain.SceneHeight), new Rectangle(0, 0, 1, 1), Color.Black * 0.85f);
            // While a dialog or the pause menu is up, no direction or jump counts and back is
            // ignored.
            bool talking = DialogManager.Instance.IsOpen || PauseManager.Instance.IsPaused;
            // True only on the frame a key goes down. previous is updated even while talking, so a
            // key held through a dialog does not act when the dialog closes; it has to be released
            // and pressed again.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            bool Pressed(OptionEntry action, ref bool previous)
            {
                bool down = input.IsActionDown(action), pressed = down && !previous && !talking;
                previous = down;
                return pressed;
            }
            bool up = Pressed(OptionEntry.Up, ref _prevHubUIUp), down = Pressed(OptionEntry.Down, ref _preHubUIDown);
            bool left = Pressed(OptionEntry.Left, ref _prevHubUILeft), right = Pressed(OptionEntry.Right, ref _prevHubUIRight);
            // Back uses the device's own pressed test, so it keeps no previous flag here.
            bool select = Pressed(OptionEntry.Jump, ref _prevHubUISelect), back = !talking && input.IsActionPressed(OptionEntry.Dash);
            DrawControlPrompt(spriteBatch, OptionEntry.Dash, GameMain.SceneWidth - 80, GameMain.SceneHeight - 20, TextureManager.Instance.PromptColor, Color.White);
            // The skill tree reads its own input inside DrawSkillUI; only back is handled here.
            if (hub.Screen == StaticTextType.Skilltree)
            {
                if (back)
                    hub.Close();
                DrawSkillUI(spriteBatch);
                return;
            }
            if (hub.Screen == StaticTextType.Roots)
            {
                // The roots cooldown runs down only while this screen is drawn.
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
                    // Before the game is beaten, each switch is refused with a shake and the
                    // denied sound.
                    if (!states.IsPostGame)
                    {
                        _currentRootCantFrame = 1;
                        SoundManager.PlayLevelSound(SoundEvent.SkillTreeRootDenied);
                    }
                    else
                    {
                        // Adding 1 goes to the next of the three options and adding 2 modulo 3
                        // goes back one: from value 1, select or right gives 2 and left gives 0.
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
            // A ref to the open list's offset, so the clamp at the end scrolls the right one.
            ref int offset = ref _logsUIState == LogsUIState.Achievements ? ref _achievementsOffset : ref _indexOffset;
            // Back closes the enemy details first, then the open list, putting the menu cursor
            // back on the row that opened it, and only from the menu closes the hub.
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
                // step is −1 or 1 for up and down, −6 or 6 for left and right, and the clamp keeps
                // the row in the list: from row 3 of 10, right goes to 9, and a second right stays
                // on 9 without a sound.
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
                    // Menu row n opens the list n places after None, at its first row with no
                    // scroll; the menu row is kept to come back to.
                    _logsUISelectedPage = _logsUISelectedEntry;
                    _logsUIState = (LogsUIState)(_logsUISelectedEntry + 1);
                    _logsUISelectedEntry = offset = 0;
                    _logsUIPageTime = 0f;
                }
                else if (_logsUIState == LogsUIState.ExpeditionLogs && states.Logs.HasFlag((LogEntry)(1u << _logsUISelectedEntry)))
                {
                    // Expedition log row i opens only when bit i of states.Logs is set, row 3
                    // needing the flag 1 << 3 = 8; it opens the conversation i places after
                    // ExpeditionLog1.
                    states.SetInvestigatedLogs();
                    DialogManager.Instance.Open(DialogConversation.ExpeditionLog1 + _logsUISelectedEntry);
                }
                else if (_logsUIState == LogsUIState.Bestiary && new BestiaryPageEntry(_logsUISelectedEntry).State != BestiaryState.None)
                {
                    // A bestiary row whose state is not None opens or closes its details and
                    // restarts the typing.
                    states.SetInvestigatedBestiary();
                    SoundManager.PlayLevelSound(SoundEvent.ComputerNextPage);
                    _logsEnemyDetails = !_logsEnemyDetails;
                    _logsUIPageTime = 0f;
                }
                else if (_logsUIState <= LogsUIState.Bestiary)
                    SoundManager.PlayLevelSound(SoundEvent.ComputerError);
            }
            // Keeps the selected row on screen by holding the offset between row − 5 and row: from
            // offset 0, row 8 scrolls to 3 (rows 3 to 8); from offset 3, row 2 scrolls to 2.
            offset = Math.Clamp(offset, _logsUISelectedEntry - _maxLogsPerScreen + 1, _logsUISelectedEntry);
            DrawLogsUI(spriteBatch);
        }

		/// <summary>
		/// Draws the HUD from the state UpdateIngameUI left: the warning frame and the teleport
		/// flash first, then health and special, the weapon with its mods, pips and reload bar, the
		/// combo and money, the mini map, the bonuses and the seed. Parts the tutorial does not
		/// allow yet are skipped.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawIngameUI(SpriteBatch spriteBatch, MapRoomState[,] map, Room[,] level, int roomX, int roomY, Player player)
        {
            var texture = TextureManager.Instance[TextureManager.UITextureId, TextureType.Common];
            var states = GameStates.Instance;
            // With reduced flashes the warning and the teleport flash keep 30% of their alpha.
            float flashes = UserPreferences.Instance.ReduceFlashes ? 0.3f : 1f;
            if (_currentLifeWarningFrame < _lifeWarningFrameCount)
            {
                // Alpha starts at 0.8 and falls to 0 over the pulse's 6 frames: frame 3 gives 0.4,
                // or 0.12 with reduced flashes. The four rectangles make a 3-pixel frame around
                // the 336 by 240 area at (72, 15) that the teleport flash fills.
                var color = _lifeBarColors[0] * (0.8f * flashes * (1f - _currentLifeWarningFrame / (float)_lifeWarningFrameCount));
                foreach (var side in new[] { new Rectangle(72, 15, 336, 3), new Rectangle(72, 252, 336, 3), new Rectangle(72, 18, 3, 234), new Rectangle(405, 18, 3, 234) })
                    spriteBatch.Draw(texture, side, _fillSource, color);
            }
            // Alpha is 1 − |frame − 4| / 4: 0.25 at frame 1, 1 at frame 4 when the room changes,
            // 0.25 again at frame 7.
            if (_currentMapTeleportFrame > 0)
                spriteBatch.Draw(texture, new Rectangle(72, 15, 336, 240), _fillSource,
                    Color.White * (flashes * (1f - Math.Abs(_currentMapTeleportFrame - _mapTeleportFrameCount / 2) / (float)(_mapTeleportFrameCount / 2))));

            // The tutorial shows each part once taught
            var tutorial = TutorialManager.Instance;
            if (tutorial.CanDisplayHP)
                DrawHealthBar(spriteBatch, texture, _lifeBarX, _lifeBarY, states.PlayerHP, states.PlayerMaxHP);
            // With no player, no slash pips are drawn.
            DrawSpecialBar(spriteBatch, texture, player?.SpecialSlashRemaining ?? 0);

            if (states.PlayerWeapon < DropWeaponType.Count && tutorial.CanDisplayWeapon)
            {
                // Weapon icons are 32 by 16, four to a row: weapon 5 is read from (32, 80).
                int weapon = (int)states.PlayerWeapon;
                spriteBatch.Draw(texture, new Vector2(_weaponX, _weaponY), new Rectangle(weapon % 4 * 32, 64 + weapon / 4 * 16, 32, 16), Color.White);
                DrawWeaponMod(spriteBatch, texture, 0, states.PlayerWeaponMod1, _currentWeaponMod1Frame);
                DrawWeaponMod(spriteBatch, texture, 1, states.PlayerWeaponMod2, _currentWeaponMod2Frame);
                DrawWeaponMod(spriteBatch, texture, 2, states.PlayerWeaponMod3, _currentWeaponMod3Frame);
                // Pip i stands at x 12 + 2i with its bottom at y 143; an empty pip is a 1-pixel
                // stub in the background colour, and full pips are white while the reload flash
                // runs.
                for (int i = 0; i < Math.Min(_ammoCapacity, MaxAmmo); i++)
                {
                    int height = 6 - 2 * _currentAmmoStates[i];
                    spriteBatch.Draw(texture, new Rectangle(_weaponX + i * 2, _weaponY + 29 + 6 - Math.Max(height, 1), 1, Math.Max(height, 1)), _fillSource,
                        height <= 0 ? _lifeBarBgColor : _currentAmmoReloadTime > 0 ? Color.White : _reloadCountColor[1]);
                }
                // The reload bar sits at y 146; the last argument runs from 1 to 0 as the reload
                // overlay fades.
                DrawReloadBar(spriteBatch, texture, _weaponY + 38, _lifeBarWidth, states.PlayerFury, states.PlayerFuryThreshold, _previousReloadCount,
                    _currentReloadBarState, _furyGain, _currentBarTransferTime / _barTransferTime);
            }

            // The combo shows while money or skill points wait to be cashed in, or while the combo
            // index is above 1.
            if (states.PlayerPendingMoney > 0 || states.PlayerPendingSkillPoints > 0 || states.PlayerIndexedCombo > 1)
            {
                DrawComboBar(spriteBatch, texture, _moneyX, _moneyY - 22, _currentCashInFrame);
                DrawCombo(spriteBatch, texture, _moneyX, _moneyY - 22, states.PlayerHighCombo, states.PlayerLowCombo, states.PlayerLowCombo / 3f, _currentCashInFrame);
            }
            if (tutorial.CanDisplayMoney)
            {
                // Counter 0 is money, drawn with the blink state; counter 1, skill points, always
                // gets state 0.
                DrawMoney(spriteBatch, texture, _moneyX, _moneyY, 0, _currentMoneyState);
                DrawMoney(spriteBatch, texture, _moneyX, _moneyY + 12, 1, 0);
            }

            if (map != null && tutorial.CanDisplayMap)
                DrawMiniMap(spriteBatch, map, level, roomX, roomY);
            DrawAllBonus(spriteBatch, _mapX, _mapY + 60);
            DrawSeed(spriteBatch);
        }

		/// <summary>
		/// Draws only for a mouse-and-keyboard player on the title or gameplay screen. In play, not
		/// paused and not on the map, the 8 by 8 aim is centred on the mouse by the −4 offset;
		/// elsewhere the pointer is drawn from its top-left corner.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawMouseCursor(SpriteBatch spriteBatch, ScreenType currentScene)
        {
            // A mouse in use only, over the menus and the game: a pointer, or the aim while playing
            var device = InputManager.Instance.PlayerDevice;
            var mouse = device?.MousePosition;
            if (mouse == null || device.HandlerPriority != InputHandlerTypes.MouseKeyboard || currentScene != ScreenType.Title && currentScene != ScreenType.Gameplay)
                return;
            bool aim = currentScene == ScreenType.Gameplay && !PauseManager.Instance.IsPaused && !PauseManager.Instance.InMap;
            spriteBatch.Draw(TextureManager.Instance[TextureManager.UITextureId, TextureType.Common], mouse.Value.ToVector2() - (aim ? new Vector2(4) : Vector2.Zero),
                new Rectangle(aim ? 72 : 64, 40, 8, 8), Color.White);
		}

		/// <summary>
		/// A 49 by 12 background behind the combo; while a cash in rolls, odd frames lay a 20%
		/// white over it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawComboBar(SpriteBatch spriteBatch, Texture2D texture, int x, int y, int state)
        {
            spriteBatch.Draw(texture, new Rectangle(x - 1, y - 1, _lifeBarWidth + 2, 12), _fillSource, _lifeBarBgColor);
            if (_currentCashInTime > 0)
                spriteBatch.Draw(texture, new Rectangle(x - 1, y - 1, _lifeBarWidth + 2, 12), _fillSource, Color.White * (0.2f * (state % 2)));
        }

		/// <summary>
		/// The multiplier is high × 3 + low + 1, so high 1 and low 2 print x6. The bar after it is
		/// 27 pixels wide at full and shows low / 3 of that: low 2 gives 18. The pending money
		/// prints at the right edge unless the combo is being dropped.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawCombo(SpriteBatch spriteBatch, Texture2D texture, int x, int y, int high, int low, float progress, int state)
		{
            var color = _comboBarColors[Math.Clamp(high, 0, _comboBarColors.Length - 1)];
            DrawText(spriteBatch, "x" + (high * 3 + low + 1), new Vector2(x, y), color);
            spriteBatch.Draw(texture, new Rectangle(x + 20, y + 3, (int)((_lifeBarWidth - 20) * progress), 3), _fillSource, color);
            var states = GameStates.Instance;
            if (!_shouldIgnoreCombo && states.PlayerPendingMoney > 0)
                DrawText(spriteBatch, "+" + states.PlayerPendingMoney, new Vector2(x + _lifeBarWidth, y), Color.White, TextAlignment.Right);
		}

		/// <summary>
		/// A second call during the wait restarts it, and its ignoreCombo replaces the first.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ApplyPendingCombo(bool ignoreCombo = false)
        {
            // Cashed in after a short wait, without the combo's multiplier when it is lost
            _shouldIgnoreCombo = ignoreCombo;
            _currentWaitBeforeCashInTime = _waitBeforeCashInTime;
        }

		/// <summary>
		/// Starts the money counter's three red flashes, run by UpdateIngameUI.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void BlinkMoney()
        {
            _currentMoneyState = 6;
            _currentMoneyStateTime = 0;
        }

		/// <summary>
		/// Applies the pending combo to money and skill points and records how much each changed,
		/// so DrawMoney can roll the counters from the old values. Ignoring the combo zeroes both
		/// combo counts before the apply calls. Money going from 100 to 250 gives _moneyToCashIn
		/// 150; when nothing changed no roll starts.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CashIn()
        {
            var states = GameStates.Instance;
            if (_shouldIgnoreCombo)
                states.PlayerHighCombo = states.PlayerLowCombo = 0;
            _moneyBeforeCashIn = states.PlayerMoney;
            _skillPointsBeforeCashIn = states.PlayerSkillPoints;
            states.ApplyMoneyCombo();
            states.ApplySkillPointsCombo();
            _moneyToCashIn = states.PlayerMoney - _moneyBeforeCashIn;
            _skillPointsToCashIn = states.PlayerSkillPoints - _skillPointsBeforeCashIn;
            _shouldIgnoreCombo = false;
            if (_moneyToCashIn != 0 || _skillPointsToCashIn != 0)
                _currentCashInTime = _cashInRollTime;
        }

		/// <summary>
		/// Shows the counter minus the part of the cash in not yet rolled: 150 gained with 0.25 of
		/// 0.5 s left shows 250 − 75 = 175. Each digit is compared with the last value drawn for
		/// this counter, which it then replaces: 00175 after 00168 lifts the last two digits.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawMoney(SpriteBatch spriteBatch, Texture2D texture, int x, int y, int moneyType, int state, bool forSkillTree = false)
		{
            // The amount rolls from its value before the cash in, each digit bumping when it changes
            var states = GameStates.Instance;
            int value = moneyType == 0 ? states.PlayerMoney : states.PlayerSkillPoints;
            value -= (int)((moneyType == 0 ? _moneyToCashIn : _skillPointsToCashIn) * _currentCashInTime / _cashInTime);
            value = Math.Clamp(value, 0, 99999);
            spriteBatch.Draw(texture, new Rectangle(x, y + 1, 6, 6), _fillSource, moneyType == 0 ? _lifeBarColors[0] : _mapFrameColor);
            var color = state % 2 == 1 ? _lifeBarColors[0] : Color.White;
            string digits = value.ToString("D" + MoneyPrintableDigits), previous = _previousAnimatedSlots[moneyType].ToString("D" + MoneyPrintableDigits);
            for (int slot = 0; slot < MoneyPrintableDigits; slot++)
            {
                if (digits[slot] != previous[slot])
                    _moneyRollingFrames[moneyType][slot] = 2;
                DrawText(spriteBatch, digits[slot].ToString(), new Vector2(x + 9 + slot * 6, y - _moneyRollingFrames[moneyType][slot]), color);
            }
            _previousAnimatedSlots[moneyType] = value;
		}

		/// <summary>
		/// The lost piece runs from the new HP's width to the old one's: with 10 max HP, going from
		/// 8 to 5 gives x = 47 × 5 / 10 = 23 and a width of 37 − 23 = 14. Its FrameTime starts at
		/// −1 s for the delay. Any change, a rise too, updates _previousHP.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetHP(int currentHP, int maxHP)
        {
            // A loss leaves the lost part of the bar, which breaks up after a delay
            if (currentHP < _previousHP && maxHP > 0)
            {
                int slot = Array.FindIndex(_hpLossAnimations, animation => animation.SourceWidth == 0);
                int x = _lifeBarWidth * Math.Max(currentHP, 0) / maxHP;
                if (slot >= 0)
                    _hpLossAnimations[slot] = new HPLossAnimation { X = x, SourceX = x, SourceWidth = _lifeBarWidth * Math.Min(_previousHP, maxHP) / maxHP - x, FrameTime = -_hpLossDelayTime };
            }
            _previousHP = currentHP;
        }

		/// <summary>
		/// Draws nothing for a maximum of 0 or less, which keeps the divisions below from dividing
		/// by zero. HP is clamped to 0 through the maximum for the fill; each loss piece is drawn
		/// from its X, moved down and cut shorter a pixel per frame, and the text under the bar
		/// reads HP/max, plus the shield when there is one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawHealthBar(SpriteBatch spriteBatch, Texture2D texture, int x, int y, int currentHP, int maxHP)
        {
            if (maxHP <= 0)
                return;
            spriteBatch.Draw(texture, new Rectangle(x - 1, y - 1, _lifeBarWidth + 2, 8), _fillSource, _lifeBarBgColor);
            spriteBatch.Draw(texture, new Rectangle(x, y, _lifeBarWidth * Math.Clamp(currentHP, 0, maxHP) / maxHP, 6), _fillSource,
                _lifeBarColors[currentHP <= _lowLifeThreshold ? 0 : currentHP <= _midLifeThreshold ? 1 : 2]);
            foreach (var loss in _hpLossAnimations)
                if (loss.SourceWidth > 0)
                    spriteBatch.Draw(texture, new Rectangle(x + loss.X, y + Math.Max(loss.Frame, 0), loss.SourceWidth, 6 - Math.Max(loss.Frame, 0)), _fillSource,
                        Color.White * (UserPreferences.Instance.ReduceFlashes ? 0.5f : 1f));
            int shield = GameStates.Instance.PlayerShield;
            DrawText(spriteBatch, currentHP + "/" + maxHP + (shield > 0 ? " +" + shield : ""), new Vector2(x, y + 8), Color.White);
		}

        // special
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawSpecialBar(SpriteBatch spriteBatch, Texture2D texture, int remainingSlash)
        {
            // The icon shows the recharge counting up as SpecialBarFrameCount minus the frames
            // left, else the looping shine while full, else frame 0. The bar is 29 pixels from x
            // 27, filled by progress / full clamped to 0 through 1. Slash pips are 2 by 2, 3
            // apart; a slash spent since the last draw lifts the last pip 3 pixels.
            var states = GameStates.Instance;
            float progress = Math.Clamp(states.PlayerSpecialProgress / states.PlayerSpecialFull, 0, 1);
            int frame = _currentSpecialRechargeFrame > 0 ? TextureManager.SpecialBarFrameCount - _currentSpecialRechargeFrame : states.IsPlayerSpecialFull ? _currentSpecialFrame : 0;
            spriteBatch.Draw(texture, new Vector2(_lifeBarX, 28), new Rectangle(frame * 16, 48, 16, 16), Color.White);
            spriteBatch.Draw(texture, new Rectangle(_lifeBarX + 18, 34, _lifeBarWidth - 18, 4), _fillSource, _lifeBarBgColor);
            spriteBatch.Draw(texture, new Rectangle(_lifeBarX + 18, 34, (int)((_lifeBarWidth - 18) * progress), 4), _fillSource, states.IsPlayerSpecialFull ? _highlightColor : _mapFrameColor);
            if (remainingSlash < _previousSpecialSlashRemaining)
                _currentSpecialBloopFrame = 3;
            _previousSpecialSlashRemaining = remainingSlash;
            for (int i = 0; i < remainingSlash; i++)
                spriteBatch.Draw(texture, new Rectangle(_lifeBarX + 18 + i * 3, 40 - (i == remainingSlash - 1 ? _currentSpecialBloopFrame : 0), 2, 2), _fillSource, Color.White);
        }

        // Weapon
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetWeapon(bool reload, int ammoCapacity, int reloadCount, float furyToReload)
        {
            // Stores the pip count and the number of spare reloads drawn as dots; a reload starts
            // the 0.24 s white overlay on the reload bar.
            _ammoCapacity = ammoCapacity;
            _furyToReload = furyToReload;
            _previousReloadThreshold = GameStates.Instance.PlayerFuryThreshold;
            if (reload)
                _currentBarTransferTime = _barTransferTime;
            _previousReloadCount = reloadCount;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void BumpWeaponMod(int mod)
        {
            // Slots 1 to 3; any other value changes nothing.
            if (mod == 1) _currentWeaponMod1Frame = _weaponModMaxFrame;
            else if (mod == 2) _currentWeaponMod2Frame = _weaponModMaxFrame;
            else if (mod == 3) _currentWeaponMod3Frame = _weaponModMaxFrame;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GainFury(float fury, bool hitThreshold)
        {
            // Adds to the white gain segment; reaching the threshold shows the tick in the
            // highlight colour at once and restarts its blink.
            _furyGain += fury;
            if (hitThreshold)
            {
                _currentReloadThresholdColor = 1;
                _currentReloadThresholdBlinkTime = 0;
            }
        }

		/// <summary>
		/// Widths map fury 0 to 100 onto size pixels, cut to whole pixels: with size 47, fury 60
		/// fills 28, a gain of 10 is a white 4 from x 12 + 23, and a threshold of 80 puts the tick
		/// at x 12 + 37. Reload dots are 3 by 2 and 4 apart, and the one matching state modulo the
		/// count is lifted a pixel.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawReloadBar(SpriteBatch spriteBatch, Texture2D texture, int barY, int size, float amount, float threshold, int reloadCount, int state, float gainAmount, float transfer) 
		{
            // Fury fills the bar up to 100; past its threshold a reload is ready, spare reloads are the dots below
            spriteBatch.Draw(texture, new Rectangle(_weaponX, barY, size, 4), _fillSource, _lifeBarBgColor);
            spriteBatch.Draw(texture, new Rectangle(_weaponX, barY, (int)(size * amount / 100f), 4), _fillSource, _reloadCountColor[0]);
            float gain = Math.Min(gainAmount, amount);
            spriteBatch.Draw(texture, new Rectangle(_weaponX + (int)(size * (amount - gain) / 100f), barY, (int)(size * gain / 100f), 4), _fillSource, Color.White);
            spriteBatch.Draw(texture, new Rectangle(_weaponX + (int)(size * threshold / 100f), barY - 1, 1, 6), _fillSource, _reloadThresholdColor[_currentReloadThresholdColor]);
            if (transfer > 0)
                spriteBatch.Draw(texture, new Rectangle(_weaponX, barY, size, 4), _fillSource, Color.White * transfer);
            for (int i = 0; i < reloadCount; i++)
                spriteBatch.Draw(texture, new Rectangle(_weaponX + i * 4, barY + 6 - (state % reloadCount == i ? 1 : 0), 3, 2), _fillSource, _reloadCountColor[1]);
		}

		// Upgrades
		//-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PopUpgradeUI(bool reroll = false)
        {
            // A rerolled choice comes back without its reroll
            _currentUpgradeUIFadeInTime = reroll ? _upgradeUIFadeInTime : 0f;
            // A fresh choice starts the timer at 0, so the veil fades in before the cards rise; a
            // reroll starts it at the end of the fade, so the veil is already full and the cards
            // rise at once. The offsets are 0 until UpdateUpgradeUI first runs.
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
        /// <summary>
        /// Used both to draw the buttons and for the mouse tests in UpdateUpgradeUI.
        /// </summary>
        private static readonly Rectangle _upgradeRerollButton = new Rectangle(248, 216, 56, 16);

		/// <summary>
		/// Card i rises from 48 pixels below, starting i × 0.24 / count seconds after the fade and
		/// taking 0.24 s. With three fresh cards, card 0 starts at 0.24 s and is 24 pixels low at
		/// 0.36 s, while card 2 starts at 0.40 s.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateUpgradeUI(float gameTime, UpgradeType[] upgrades, bool selectFromTouch)
        {
            // Fades in, the cards rise into place one after the other, the selection orbits
            _currentUpgradeUIFadeInTime += gameTime;
            for (int i = 0; i < upgrades.Length && _upgradeYOffsets != null; i++)
                _upgradeYOffsets[i] = (int)(48f * (1f - Math.Clamp((_currentUpgradeUIFadeInTime - _upgradeUIFadeInTime - i * _upgradeUISpreadTime / upgrades.Length) / _upgradeUISpreadTime, 0f, 1f)));
            // The orbit frame counts up with no bound; the loop catches up on several frames when
            // gameTime is long.
            for (_currentSelectedUpgradeFrameTime += gameTime; _currentSelectedUpgradeFrameTime >= _selectedUpgradeFrameTime; _currentSelectedUpgradeFrameTime -= _selectedUpgradeFrameTime)
                _currentSelectedUpgradeFrame++;
            for (_currentCursedUpgradeAnimationFrameTime += gameTime; _currentCursedUpgradeAnimationFrameTime >= _cursedUpgradeAnimationFrameTime; _currentCursedUpgradeAnimationFrameTime -= _cursedUpgradeAnimationFrameTime)
                _currentCursedUpgradeAnimationFrame = (_currentCursedUpgradeAnimationFrame + 1) % 4;
            var mouse = InputManager.Instance.PlayerDevice?.MousePosition;
            // Touch selects as well as the mouse; the reroll button cannot be highlighted once the
            // choice is a reroll.
            _isUpgradeSelectHighlighted = selectFromTouch || (mouse.HasValue && _upgradeSelectButton.Contains(mouse.Value));
            _isUpgradeRerollHighlighted = !_upgradeUIReroll && mouse.HasValue && _upgradeRerollButton.Contains(mouse.Value);
        }

		/// <summary>
		/// Restarts the marker's orbit at angle 0 and plays the scroll sound; the selected index
		/// reaches the drawing through DrawUpgradeUI's selectedUpgrade.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetSelectedUpgrade(int upgrade)
        {
            _currentSelectedUpgradeFrame = 0;
            _currentSelectedUpgradeFrameTime = 0f;
            SoundManager.PlayLevelSound(SoundEvent.AltarMenuScroll);
        }

		/// <summary>
		/// Everything is scaled by fade, the fade-in share from 0 to 1. The drop texture's 32 by 32
		/// region at (32, 32) fills the veil, cards, orbit dot and buttons. Cards are 64 pixels
		/// apart around the centre, three cards at −64, 0 and 64. An unselected or None card gets
		/// no marker or text.
		/// </summary>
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
                // A card is cursed when its flag shares a bit with
                // GameSettings.DroppableCursedUpgrades.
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
                // The upgrade is a single flag whose bit index picks two strings: flag 8 is bit 3,
                // so the name is string 6 and the description string 7. A bit with no name string
                // prints the enum's name instead.
                int bit = MathHelper.Log2((long)upgrades[i]);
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
            // The reroll button is left out once this choice is a reroll.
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
            // Over a window already up, the next one follows once this one has faded
            if (_isMessageVisible && !IsMessageUIFadingOut)
            {
                // A window that is up and not closing keeps its background: the new type waits in
                // _nextMessageUIType while the text fades out over 0.5 s.
                _nextMessageUIType = type;
                _currentInterMessageUIFadeOutTime = _interMessageUIFadeOutTime;
                SoundManager.PlayLevelSound(SoundEvent.SteleNext);
                return;
            }
            // Otherwise, also over a window that is closing, the new window starts over with its
            // background fade.
            _messageUIType = _nextMessageUIType = type;
            _isMessageVisible = true;
            _currentMessageUIFadeInTime = 0;
            _currentMessageUIFadeOutTime = 0;
            _currentInterMessageUIFadeOutTime = _currentInterMessageUIFadeInTime = 0;
            SoundManager.PlayLevelSound(SoundEvent.SteleOpen);
        }

        public bool IsMessageUIFadingOut { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _currentMessageUIFadeOutTime > 0; } }
        public bool IsMessageSelectHighlighted { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _isMessageSelectHighlighted; } }
        public bool IsMessageCancelHighlighted { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _isMessageCancelHighlighted; } }
        public MessageUIType MessageUIType { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _messageUIType; } }

		/// <summary>
		/// Starts the 0.1 s close, and UpdateMessageUI hides the window when it ends; a window
		/// already closing or hidden is left as it is.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ForceUnavailable()
        {
            if (_isMessageVisible && !IsMessageUIFadingOut)
            {
                _currentMessageUIFadeOutTime = _messageUIFadeOutTime;
                SoundManager.PlayLevelSound(SoundEvent.SteleClose);
            }
        }

        public bool IsMessageVisible { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _isMessageVisible; } }

		/// <summary>
		/// Runs only while a window is visible: advances the fades, swaps in a waiting type, slides
		/// the coded stela's lines and sets the choice highlights.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateMessageUI(float gameTime)
        {
            if (!_isMessageVisible)
                return;
            _currentMessageUIFadeInTime += gameTime;
            if (_currentMessageUIFadeOutTime > 0 && (_currentMessageUIFadeOutTime -= gameTime) <= 0)
                _isMessageVisible = false;
            // When the text's fade-out ends, the waiting type is shown and its text fades in over
            // 0.5 s; otherwise that fade-in runs down.
            if (_currentInterMessageUIFadeOutTime > 0 && (_currentInterMessageUIFadeOutTime -= gameTime) <= 0)
            {
                _messageUIType = _nextMessageUIType;
                _currentInterMessageUIFadeInTime = _interMessageUIFadeInTime;
            }
            else
                _currentInterMessageUIFadeInTime = Math.Max(0, _currentInterMessageUIFadeInTime - gameTime);
            // Positions wrap at 288: a line at 280 moving 20 pixels a second for 0.5 s comes to 2.
            for (int i = 0; i < _messageLines; i++)
                _stelaCodedPixels[i] = (_stelaCodedPixels[i] + _stelaCodedSpeed[i] * gameTime) % _messageWidth;

            // The mouse over a choice highlights it
            var mouse = InputManager.Instance.PlayerDevice.MousePosition ?? new Point(-1, -1);
            // The accept choice needs at least two strings and the refuse choice three; with no
            // mouse, the point (−1, −1) is outside both boxes.
            var texts = MessageTexts(_messageUIType);
            _isMessageSelectHighlighted = texts.Length > 1 && MessageChoiceBounds(true).Contains(mouse);
            _isMessageCancelHighlighted = texts.Length > 2 && MessageChoiceBounds(false).Contains(mouse);
        }

		/// <summary>
		/// At 0.36 s after opening the background alpha is min(1, 0.36 / 0.24) = 1 and the text's
		/// (0.36 − 0.24) / 0.24 = 0.5. Both scale by the close fade, and the text also by the
		/// switch fade: remaining / 0.5 while fading out, 1 − remaining / 0.5 while fading in.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawMessageUI(SpriteBatch spriteBatch)
        {
            if (!_isMessageVisible)
                return;
            var texture = TextureManager.Instance[TextureManager.UITextureId, TextureType.Common];
            var language = LanguageManager.Instance;
            float fadeOut = _currentMessageUIFadeOutTime > 0 ? _currentMessageUIFadeOutTime / _messageUIFadeOutTime : 1f;
            float background = Math.Min(1f, _currentMessageUIFadeInTime / _messageUIBackgroundFadeInTime) * fadeOut;
            float text = Math.Clamp((_currentMessageUIFadeInTime - _messageUIBackgroundFadeInTime) / _messageUITextFadeInTime, 0, 1) * fadeOut
                * (_currentInterMessageUIFadeOutTime > 0 ? _currentInterMessageUIFadeOutTime / _interMessageUIFadeOutTime : 1f - _currentInterMessageUIFadeInTime / _interMessageUIFadeInTime);
            int x = (GameMain.SceneWidth - _messageWidth) / 2;
            spriteBatch.Draw(texture, new Rectangle(x - 8, _messageY - 8, _messageWidth + 16, _messageLines * 10 + 48), _fillSource, _lifeBarBgColor * (0.9f * background));
            var texts = MessageTexts(_messageUIType);
            // The coded stela draws six bars of 144 pixels instead of its text, each shifted by
            // half its position (0 to 143) and 10 pixels below the one before.
            if (_messageUIType == MessageUIType.StellaCoded)
                for (int i = 0; i < _messageLines; i++)
                    spriteBatch.Draw(texture, new Rectangle(x + (int)_stelaCodedPixels[i] / 2, _messageY + i * 10 + 2, _messageWidth / 2, 4), _fillSource, _mapFrameColor * text);
            else
                DrawText(spriteBatch, language.Get(texts[0]), new Vector2(GameMain.SceneWidth / 2, _messageY), Color.White * text, TextAlignment.Centered);
            // String 1 is the accept choice and string 2 the refuse one.
            for (int i = 1; i < texts.Length; i++)
            {
                bool select = i == 1, highlighted = select ? _isMessageSelectHighlighted : _isMessageCancelHighlighted;
                var bounds = MessageChoiceBounds(select);
                DrawText(spriteBatch, language.Get(texts[i]), bounds.Center.ToVector2() - new Vector2(0, 4), (highlighted ? _highlightColor : _mapPromptColor) * text, TextAlignment.Centered);
            }
        }

        // Logs UI
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ResetLogsUI()
        {
            // Returns the computer to its menu with no scroll, details or typing, then seeds the
            // hub's key flags through ResetRootUI, which also resets the roots screen.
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
            // Stores the given down states as the previous ones, so DrawHubUI sees no press until
            // each key goes up and down again; the roots screen goes back to its first entry with
            // no cooldown, flash or shake.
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

		/// <summary>
		/// Loads the tutorial arrays on first use, selects the first skill, clears the flash and
		/// shake, and zeroes each skill's tutorial time so each animation fades in again.
		/// </summary>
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
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int SkillBranch(int index, out int depth)
        {
            // The branch is the first of the seven branch sets that holds the skill; the depth is
            // the index minus the index of that branch's first skill in SkillOrder. If branch 2's
            // first skill is at index 5, index 7 has depth 2.
            var settings = GameSettings.Instance;
            var branches = new[] { settings.SkillBranch1, settings.SkillBranch2, settings.SkillBranch3, settings.SkillBranch4, settings.SkillBranch5, settings.SkillBranch6, settings.SkillBranch7 };
            int branch = Array.FindIndex(branches, skills => skills.HasFlag(settings.SkillOrder[index]));
            depth = index - Array.FindIndex(settings.SkillOrder, skill => branches[branch].HasFlag(skill));
            return branch;
        }

        /// <summary>
        /// A branch opens once the boss of the world before it is beaten; the last one is not out
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsSkillBranchOpen(int branch)
        {
            // The count test comes first, so the six-entry array is read only for branches below
            // DefaultUnlockedBranchCount; there, branch 0 is open and branch n needs the n-th boss
            // beaten.
            var states = GameStates.Instance;
            return branch < GameSettings.DefaultUnlockedBranchCount && new[] { true, states.HasBeatFirstBoss, states.HasBeatSecondBoss, states.HasBeatThirdBoss, states.HasBeatFourthBoss, states.HasBeatFifthBoss }[branch];
        }

        /// <summary>
        /// The skill at that index of the tree can be bought: its branch open, the one before it in
        /// the branch owned, itself not yet
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsSkillBuyable(int index)
        {
            // A skill at depth 0 needs only its branch open and itself not owned; a deeper one
            // also needs the skill at the index before it in SkillOrder owned.
            var order = GameSettings.Instance.SkillOrder;
            var skills = GameStates.Instance.Skills;
            return IsSkillBranchOpen(SkillBranch(index, out int depth)) && !skills.HasFlag(order[index]) && (depth == 0 || skills.HasFlag(order[index - 1]));
        }

        /// <summary>
        /// Buys the skill at that index of the tree with its price in skill points; true when bought
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool BuySkill(int index)
        {
            // The buyable test comes before the points test; the points are taken before
            // GiveSkill, so 12 points and a price of 10 leave 2. Saving is left to the caller, and
            // DrawSkillUI saves after a buy.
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
            _previousSelectedRoot = _selectedRoot;
            _selectedRoot = (root + (int)RootElementType.Count) % (int)RootElementType.Count;
            _selectedRootFrame = 0;
            _currentSelectedRootFrameTime = 0f;
            SoundManager.PlayLevelSound(SoundEvent.SkillTreeRootScroll);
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

		/// <summary>
		/// Draws the roots screen and advances its frames from the frame time; DrawHubUI handles
		/// its input.
		/// </summary>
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
                // Both counters run 1 to 7, then wrap to 0 and stay there: 7 frames, 0.35 s.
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
                // The shake is −1 pixel on even frames and +1 on odd ones; the flash draws odd
                // frames in white.
                int shake = selected && _currentRootCantFrame > 0 ? (_currentRootCantFrame % 2 * 2 - 1) : 0;
                var color = i == _acquiredRoot && _currentRootAcquisitionFrame % 2 == 1 ? Color.White : option != PostGameOptionType.Disabled ? Color.LightGreen : Color.Gray;
                // Each root has four strings from PostGameWorld6_NAME: its name at 4 × i, then one
                // description per option, which the description below picks by adding 1 plus the
                // option's value.
                font.DrawString(spriteBatch, (selected ? ">" : " ") + language.Get(SkillsString.PostGameWorld6_NAME + 4 * i), new Vector2(96 + shake + (selected ? _selectedRootFrame / 2 : 0), 32 + i * 16), color);
                font.DrawString(spriteBatch, option.ToString(), new Vector2(320, 32 + i * 16), color);
            }
            var description = SkillsString.PostGameWorld6_NAME + 4 * _selectedRoot + 1 + (int)states.GetPostGameOption((RootElementType)_selectedRoot);
            font.DrawString(spriteBatch, language.Get(description), new Vector2(GameMain.SceneWidth / 2, 216), Color.White, TextAlignment.Centered);
            DrawControlPrompt(spriteBatch, OptionEntry.Jump, 80, GameMain.SceneHeight - 20, TextureManager.Instance.PromptColor, Color.White);
            font.DrawString(spriteBatch, language.Get(GameplayString.Root_SWITCH), new Vector2(100, GameMain.SceneHeight - 20), TextureManager.Instance.PromptColor);
		}

		/// <summary>
		/// Takes the tree's input, advances its frames from the frame time, and draws the nodes,
		/// the skill points, the selected skill's text and its tutorial animation. Input waits for
		/// the cooldown and for a device.
		/// </summary>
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
                // Up and down move along the branch only when the next index is in the same
                // branch; otherwise left and right are tried.
                int step = input.IsActionPressed(OptionEntry.Up) ? -1 : input.IsActionPressed(OptionEntry.Down) ? 1 : 0;
                int side = input.IsActionPressed(OptionEntry.Left) ? -1 : input.IsActionPressed(OptionEntry.Right) ? 1 : 0;
                int target = _selectedSkill + step;
                if (step != 0 && target >= 0 && target < order.Length && SkillBranch(target, out _) == branch)
                    SetSelectedSkill(target);
                else if (side != 0)
                {
                    // The same depth in the next branch, or its last skill
                    int next = (branch + side + 7) % 7, index = _selectedSkill;
                    // next wraps over the seven branches, so left of branch 0 is 6. The scan walks
                    // SkillOrder the way of the move, wrapping, to the first skill of that branch
                    // met; moving right it then steps on while the depth stays at or below the
                    // current one, moving left back while it is deeper. With each branch's skills
                    // together in SkillOrder, leaving depth 2 for a branch of two skills lands on
                    // depth 1.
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
                    // Every jump starts the cooldown, bought or not. ChargingFury, once owned,
                    // switches on and off instead of being bought; a buy flashes the node and
                    // saves, and a refusal shakes it.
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
                // Branch and depth again, for the text drawn below after a move.
                branch = SkillBranch(_selectedSkill, out depth);
            }
            // The flash and shake counters wrap to 0 after 7 frames and stay there.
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
            // Nodes are 24 by 24 at x 96 + 48 × branch and y 24 + 32 × depth: branch 2 at depth 1
            // sits at (192, 56). The selected node grows by 2 or 3 pixels and shakes a pixel
            // either way.
            for (int i = 0; i < order.Length; i++)
            {
                int b = SkillBranch(i, out int d);
                var node = new Rectangle(96 + b * 48, 24 + d * 32, 24, 24);
                if (i == _selectedSkill)
                {
                    node.Inflate(2 + _selectedSkillFrame % 2, 2 + _selectedSkillFrame % 2);
                    node.Offset(_currentSkillCantFrame > 0 ? _currentSkillCantFrame % 2 * 2 - 1 : 0, 0);
                }
                // Colour by priority: owned, then buyable, then gray in an open branch, then dim
                // in a locked one.
                var color = states.Skills.HasFlag(order[i]) ? _skillCompletionColor : IsSkillBuyable(i) ? _skillTextColor : IsSkillBranchOpen(b) ? Color.Gray : Color.DimGray * 0.5f;
                if (i == _acquiredSkill && _currentSkillAcquisitionFrame % 2 == 1)
                    color = Color.White;
                spriteBatch.Draw(texture, node, new Rectangle(64, 48, 16, 16), color);
            }
            var selected = order[_selectedSkill];
            // The name string is the skill's enum name plus _NAME, and the description is the next
            // string value.
            Enum.TryParse<SkillsString>(selected + "_NAME", out var name);
            // A closed branch below the default count shows the lock of the boss before it (branch
            // 1 shows Skill_LOCK_W1), one past it Skill_LOCK_EA. An owned skill shows nothing,
            // except ChargingFury, which shows enable or disable; others show the price.
            string state = !IsSkillBranchOpen(branch) ? language.Get(branch < GameSettings.DefaultUnlockedBranchCount ? GameplayString.Skill_LOCK_W1 + branch - 1 : GameplayString.Skill_LOCK_EA)
                : states.Skills.HasFlag(selected) ? (selected == SkillType.ChargingFury ? language.Get(states.EnabledSkills.HasFlag(selected) ? GameplayString.Skill_DISABLE : GameplayString.Skill_ENABLE) : "")
                : language.Get(GameplayString.Skill_UNLOCK) + " " + settings.SkillPrices[_selectedSkill];
            font.DrawString(spriteBatch, language.Get(name), new Vector2(GameMain.SceneWidth / 2, 190), _skillTextColor, TextAlignment.Centered);
            font.DrawString(spriteBatch, state, new Vector2(GameMain.SceneWidth / 2, 204), _skillCompletionColor, TextAlignment.Centered);
            font.DrawString(spriteBatch, language.Get(name + 1), new Vector2(GameMain.SceneWidth / 2, 218), _skillTextColor, TextAlignment.Centered);

            // After a wait, the selected skill's animation fades in beside the tree
            _skillTutorialTimes[_selectedSkill] += dt;
            // Half shown at 0.625 s: (0.625 − 0.5) / 0.25.
            float shown = Math.Clamp((_skillTutorialTimes[_selectedSkill] - _skillTutorialWaitAppearTime) / _skillTutorialFadeTime, 0f, 1f);
            // Only the selected skill's animation advances: three frames 16 pixels apart from (80,
            // 48), drawn 48 by 64 at (16, 96).
            for (_currentSkillTutorialFrameTime[_selectedSkill] += dt; _currentSkillTutorialFrameTime[_selectedSkill] >= _skillTutorialFrameTime[_selectedSkill]; _currentSkillTutorialFrameTime[_selectedSkill] -= _skillTutorialFrameTime[_selectedSkill])
                _currentSkillTutorialFrames[_selectedSkill] = (_currentSkillTutorialFrames[_selectedSkill] + 1) % 3;
            spriteBatch.Draw(TextureManager.Instance[_skillTutorialTextureId[_selectedSkill], TextureType.Common], new Rectangle(16, 96, 48, 64),
                new Rectangle(80 + _currentSkillTutorialFrames[_selectedSkill] * 16, 48, 16, 16), Color.White * shown);
        }

		/// <summary>
		/// Draws the computer page and advances its timers from the frame time; DrawHubUI handles
		/// the keys and DrawLogOption the mouse. chars counts the characters typed so far: 20 after
		/// 0.5 s.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawLogsUI(SpriteBatch spriteBatch)
		{
            // The page's title and rows typed out, six at a time, each character with its sound
            float dt = GameMain.ElapsedTimeInMilliseconds / 1000f;
            var rows = HubManager.ComputerRows(_logsUIState);
            int chars = (int)((_logsUIPageTime += dt) / _logSoundCharTime);
            // A typing sound per character until 144, six rows of 24.
            if (chars < 24 * _maxLogsPerScreen)
                for (_currentLogSoundCharTime += dt; _currentLogSoundCharTime >= _logSoundCharTime; _currentLogSoundCharTime -= _logSoundCharTime)
                    SoundManager.PlayLevelSound(SoundEvent.ComputerTextAppear);
            if ((_currentHighlightFrameTime += dt) >= _highlightFrameTime)
            {
                _currentHighlightFrameTime = 0f;
                _currentHighlightFrame = (_currentHighlightFrame + 1) % 4;
            }
            // The page bump lasts a single 0.05 s frame.
            if (_xBump != 0 && (_currentBumpFrameTime += dt) >= _bumpFrameTime)
                _xBump = 0;
            var language = LanguageManager.Instance;
            var font = TextureManager.Instance.Font;
            var texture = TextureManager.Instance[DialogManager.TextureId, TextureType.Common];
            var titles = new[] { GameplayString.Computer_ROOT, GameplayString.Computer_EXPEDITIONLOGS_UPPER, GameplayString.Computer_BESTIARY,
                GameplayString.Computer_ACHIEVEMENTS_UPPER, GameplayString.Computer_STATS_UPPER };
            // Titles are picked by the list's enum value, the menu taking the first.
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
            // Only a moving mouse selects: a still one leaves the keys and the pad in charge
            var mouse = InputManager.Instance.PlayerDevice.MousePosition;
            // moved holds the mouse only on a frame it changed; otherwise it is null and rows
            // ignore it.
            Point? moved = mouse != _previousLogsMouse ? _previousLogsMouse = mouse : null;
            for (int i = 0; i < _maxLogsPerScreen && offset + i < rows.Length; i++)
                DrawLogOption(spriteBatch, texture, 96 + _xBump * 2, 288, i, offset + i, moved);
            // Pages are rounded up, 14 rows making 3; the page number is offset / 6 + 1, so offset
            // 6 shows 2/3 and offset 4 still shows 1/3.
            int pages = (rows.Length + _maxLogsPerScreen - 1) / _maxLogsPerScreen;
            if (pages > 1)
                font.DrawString(spriteBatch, language.Get(GameplayString.Computer_PAGE) + " " + (offset / _maxLogsPerScreen + 1) + "/" + pages, new Vector2(96, 200), Color.LightGreen);
            // MORE shows while rows lie below the screen.
            if (offset + _maxLogsPerScreen < rows.Length)
                font.DrawString(spriteBatch, language.Get(GameplayString.Computer_MORE), new Vector2(384, 200), Color.LightGreen, TextAlignment.Right);
		}

		/// <summary>
		/// index is the row on screen and entry the row in the list. A moving mouse over the row
		/// selects it unless a dialog is up. Typing is delayed 4 characters per screen row, so row
		/// 2 starts 8 characters, 0.2 s, after the page.
		/// </summary>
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
            // The clock stands still while paused
            if (!UserPreferences.Instance.IngameTimer)
                return;
            // From an hour on, the hours form is used, which leaves out the hundredths.
            var clock = GameStates.Instance.CurrentGameTime;
            var position = new Vector2(GameMain.SceneWidth - 4, GameMain.SceneHeight - 24);
            if (clock.Hours > 0)
                DrawTimeHours(TextureManager.Instance.Font, spriteBatch, clock, position, paused ? _mapPromptColor : Color.White);
            else
                DrawTime(TextureManager.Instance.Font, spriteBatch, clock, position, paused ? _mapPromptColor : Color.White);
		}

		/// <summary>
		/// Minutes and seconds in two digits, then hundredths: 3 min 7 s 456 ms prints 03:07.45.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawTime(BMFont font, SpriteBatch spriteBatch, ClockState state, Vector2 position, Color color)
        {
            DrawText(spriteBatch, state.Minutes.ToString("00") + ":" + state.Seconds.ToString("00") + "." + (state.Milliseconds / 10).ToString("00"), position, color, TextAlignment.Right, font);
        }

		/// <summary>
		/// Hours unpadded: 1 h 2 min 3 s prints 1:02:03.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawTimeHours(BMFont font, SpriteBatch spriteBatch, ClockState state, Vector2 position, Color color)
        {
            DrawText(spriteBatch, state.Hours + ":" + state.Minutes.ToString("00") + ":" + state.Seconds.ToString("00"), position, color, TextAlignment.Right, font);
        }

        // Map UI
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetMapSelection(int x, int y, bool fromAppear)
        {
            // Any cell of the map; on opening, the room the player is in
            var map = Level.Map;
            // Out-of-range cells are ignored, as is the cell already selected unless the map is
            // opening. Opening records the mouse so DrawFullMap does not take the still pointer's
            // cell over the player's room; a later move plays the scroll sound.
            if (map == null || x < 0 || y < 0 || x >= map.GetLength(0) || y >= map.GetLength(1) || x == _mapSelectX && y == _mapSelectY && !fromAppear)
                return;
            if (fromAppear)
                _previousMapMouse = InputManager.Instance.PlayerDevice.MousePosition;
            else
                SoundManager.PlayLevelSound(SoundEvent.MapScroll);
            _previousMapSelectX = _mapSelectX;
            _previousMapSelectY = _mapSelectY;
            _mapSelectX = x;
            _mapSelectY = y;
            _currentMapSelectFrame = 0;
        }

		/// <summary>
		/// Does nothing unless CanTeleport; otherwise starts frame 1, which UpdateIngameUI runs
		/// through the room change.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartTeleport()
        {
            if (!CanTeleport)
                return;
            SoundManager.PlayLevelSound(SoundEvent.MapTeleport);
            _currentMapTeleportFrame = 1;
            _currentMapTeleportFrameTime = 0;
        }

        /// <summary>
        /// The selection is a visited room other than the player's, and the player's is at peace
        /// </summary>
        public bool CanTeleport { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { var map = Level.Map; return map != null && _currentMapTeleportFrame == 0 && (_mapSelectX != Level.RoomX || _mapSelectY != Level.RoomY)
            && (map[_mapSelectX, _mapSelectY].State & RoomState.Visited) == RoomState.Visited && GameStates.Instance.EquipmentState == EquipmentStateType.Peace; } }

        public Point MapSelection { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return new Point(_mapSelectX, _mapSelectY); } }
        public bool IsMapBackHighlighted { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _isMapBackHighlighted; } }
		
		/// <summary>
		/// Draws the cells from roomX − 1 to roomX + 1 and roomY − 1 to roomY + 1 that lie on the
		/// map; the player's room is the middle one, at (413 + 2 + 21, 14 + 2 + 16) = (436, 32).
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawMiniMap(SpriteBatch spriteBatch, MapRoomState[,] map, Room[,] level, int roomX, int roomY)
        {
            // The rooms around the one the player is in
            var texture = TextureManager.Instance[TextureManager.UITextureId, TextureType.Common];
            for (int x = roomX - 1; x <= roomX + 1; x++)
                for (int y = roomY - 1; y <= roomY + 1; y++)
                    if (x >= 0 && y >= 0 && x < map.GetLength(0) && y < map.GetLength(1))
                        DrawMapRoom(spriteBatch, texture, _mapSources, map, level, x, y, roomX, roomY,
                            _mapX + _mapDoorSize + (x - roomX + 1) * _mapCellWidth, _mapY + _mapDoorSize + (y - roomY + 1) * _mapCellHeight, x == roomX && y == roomY);
        }

        // Bonus UI
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawAllBonus(SpriteBatch spriteBatch, int x, int y)
		{
            // Nonzero bonuses are stacked 10 pixels apart, and each one's place in the array is
            // the icon index it passes to DrawBonus.
            var states = GameStates.Instance;
            int[] bonuses = { states.PlayerDroneDmgBonus, states.PlayerMaxAmmoBonus, states.PlayerSwordDmgBonus, states.PlayerReloadBonus, states.PlayerStunDmgBonus };
            for (int i = 0; i < bonuses.Length; i++)
                if (bonuses[i] != 0)
                {
                    DrawBonus(spriteBatch, x, y, bonuses[i], i);
                    y += 10;
                }
		}

		/// <summary>
		/// The sign: 25 prints +25%, −10 prints -10% and 0 prints 0%. Without the icon the text
		/// starts at x.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawBonus(SpriteBatch spriteBatch, int x, int y, int bonus, int bonusType, bool skipIcon = false)
        {
            // bonusType is a BonusFeedbackType: its icon, then the bonus
            if (!skipIcon)
                spriteBatch.Draw(TextureManager.Instance[TextureManager.UITextureId, TextureType.Common], new Vector2(x, y), new Rectangle(bonusType * 8, 40, 8, 8), Color.White);
            DrawText(spriteBatch, (bonus > 0 ? "+" : "") + bonus + "%", new Vector2(x + (skipIcon ? 0 : 10), y), Color.White);
        }

		/// <summary>
		/// A negative seed prints nothing.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawSeed(SpriteBatch spriteBatch)
        {
            int seed = GameStates.Instance.Seed;
            if (seed >= 0)
                DrawText(spriteBatch, "#" + seed, new Vector2(GameMain.SceneWidth - 4, GameMain.SceneHeight - 12), _mapPromptColor, TextAlignment.Right);
		}

		/// <summary>
		/// Centres the grid: a map 10 cells wide starts at (SceneWidth − 210) / 2. A moved mouse
		/// right of and below the grid's corner picks the cell under it, and SetMapSelection
		/// refuses cells past the grid.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawFullMap(SpriteBatch spriteBatch, MapRoomState[,] map, Room[,] level, int roomX, int roomY, bool canTeleport)
        {
            // The whole map in the middle of the scene; the mouse selects a room or the back prompt
            var texture = TextureManager.Instance[TextureManager.UITextureId, TextureType.Common];
            var language = LanguageManager.Instance;
            spriteBatch.Draw(texture, new Rectangle(0, 0, GameMain.SceneWidth, GameMain.SceneHeight), _fillSource, Color.Black * 0.85f);
            if (map == null)
                return;
            int width = map.GetLength(0), height = map.GetLength(1);
            int left = (GameMain.SceneWidth - width * _mapCellWidth) / 2, top = (GameMain.SceneHeight - height * _mapCellHeight) / 2;
            var mouse = InputManager.Instance.PlayerDevice.MousePosition;
            if (mouse.HasValue && mouse != _previousMapMouse && mouse.Value.X >= left && mouse.Value.Y >= top)
                SetMapSelection((mouse.Value.X - left) / _mapCellWidth, (mouse.Value.Y - top) / _mapCellHeight, false);
            _previousMapMouse = mouse;
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    DrawMapRoom(spriteBatch, texture, _mapSources, map, level, x, y, roomX, roomY, left + _mapDoorSize + x * _mapCellWidth, top + _mapDoorSize + y * _mapCellHeight,
                        x == roomX && y == roomY);
            // A 1-pixel outline around the selected cell, a pixel larger on odd frames, in the
            // highlight colour when a teleport is possible.
            var selection = new Rectangle(left + _mapSelectX * _mapCellWidth, top + _mapSelectY * _mapCellHeight, _mapCellWidth, _mapCellHeight);
            selection.Inflate(_currentMapSelectFrame % 2, _currentMapSelectFrame % 2);
            foreach (var side in new[] { new Rectangle(selection.X, selection.Y, selection.Width, 1), new Rectangle(selection.X, selection.Bottom - 1, selection.Width, 1),
                new Rectangle(selection.X, selection.Y, 1, selection.Height), new Rectangle(selection.Right - 1, selection.Y, 1, selection.Height) })
                spriteBatch.Draw(texture, side, _fillSource, canTeleport ? _highlightColor : _mapFrameColor);

            // The type of the selected room if it has been seen, the prompts
            var type = map[_mapSelectX, _mapSelectY];
            // The legend needs the Visible flag and a type MapLegend names.
            if ((type.State & RoomState.Visible) != 0 && MapLegend(type.RoomType) is GameplayString legend)
                DrawText(spriteBatch, language.Get(legend), new Vector2(GameMain.SceneWidth / 2, 12), Color.White, TextAlignment.Centered);
            if (canTeleport)
                DrawText(spriteBatch, language.Get(GameplayString.Map_TELEPORT), new Vector2(GameMain.SceneWidth / 2, GameMain.SceneHeight - 24), _highlightColor, TextAlignment.Centered);
            var back = language.Get(SettingsString.BACK);
            // The back prompt's mouse box is the text's measured width by 9 pixels;
            // IsMapBackHighlighted reads the result.
            var backBounds = new Rectangle(8, GameMain.SceneHeight - 16, (int)TextureManager.Instance.Font.MeasureString(back).X, 9);
            _isMapBackHighlighted = mouse.HasValue && backBounds.Contains(mouse.Value);
            DrawText(spriteBatch, back, backBounds.Location.ToVector2(), _isMapBackHighlighted ? _highlightColor : _mapPromptColor);
        }

		/// <summary>
		/// (x, y) is the room's top-left inside its cell. Only the bits of RoomState.Visited are
		/// kept from the state: None or Hidden draws nothing, Visited the visited sprite, anything
		/// else the seen frame. The player's room uses sprite 2 and blinks in the highlight colour.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawMapRoom(SpriteBatch spriteBatch, Texture2D texture, Rectangle[] sourceRects, MapRoomState[,] map, Room[,] level, int mapX, int mapY, int roomX,
                                 int roomY, int x, int y, bool currentRoom)
        {
            // A seen room is framed, a visited one filled, the current one blinks; its doors and its type show
            var state = map[mapX, mapY];
            var visibility = state.State & RoomState.Visited;
            if (visibility == RoomState.None || visibility == RoomState.Hidden)
                return;
            spriteBatch.Draw(texture, new Vector2(x, y), sourceRects[currentRoom ? 2 : visibility == RoomState.Visited ? 1 : 0],
                currentRoom && _mapBlink ? _highlightColor : visibility == RoomState.Visited ? Color.White : _mapFrameColor);
            // Door squares are centred on each side in the margin, the west one at (x − 2, y + 5);
            // a null level or room gives no doors.
            var doors = level?[mapX, mapY]?.DoorType ?? DoorType.None;
            var doorColor = currentRoom ? _mapDoorColor : _miniMapDoorColor;
            if (doors.HasFlag(DoorType.West))
                spriteBatch.Draw(texture, new Rectangle(x - _mapDoorSize, y + _mapHeight / 2 - 1, _mapDoorSize, _mapDoorSize), _fillSource, doorColor);
            if (doors.HasFlag(DoorType.East))
                spriteBatch.Draw(texture, new Rectangle(x + _mapWidth, y + _mapHeight / 2 - 1, _mapDoorSize, _mapDoorSize), _fillSource, doorColor);
            if (doors.HasFlag(DoorType.North))
                spriteBatch.Draw(texture, new Rectangle(x + _mapWidth / 2 - 1, y - _mapDoorSize, _mapDoorSize, _mapDoorSize), _fillSource, doorColor);
            if (doors.HasFlag(DoorType.South))
                spriteBatch.Draw(texture, new Rectangle(x + _mapWidth / 2 - 1, y + _mapHeight, _mapDoorSize, _mapDoorSize), _fillSource, doorColor);
            // Icons are 8 by 8, eight to a row: type 10 is read from (80, 24). The icon is centred
            // on the room at (x + 4, y + 2).
            if (state.RoomType != RoomType.Normal && state.RoomType != RoomType.Empty)
                spriteBatch.Draw(texture, new Vector2(x + (_mapWidth - 8) / 2, y + (_mapHeight - 8) / 2), new Rectangle(64 + (int)state.RoomType % 8 * 8, 16 + (int)state.RoomType / 8 * 8, 8, 8), Color.White);
        }

        // Boss UI
        //-------------------------------------------------------------------------------------------------------------------------------------
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddBossLostLife(float life)
        {
            // The life just lost (a share of the bar) shows after the life left, then runs down
            _currentBossLostLife += life;
            // Hits during the hold add up, and each one restarts the 0.8 s hold and sets the drain
            // speed to empty the total in 0.3 s: 0.1 lost drains at about 0.33 a second.
            _currentBossLostLifeTime = _bossLostLifeTime;
            _bossLostLifeSpeed = _currentBossLostLife / _bossLostLifeSpeedTime;
        }

		/// <summary>
		/// Clears the lost-life segment for a new boss.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitBossLife()
        {
            _currentBossLostLife = 0;
            _currentBossLostLifeTime = 0;
            _bossLostLifeSpeed = 0;
        }

		/// <summary>
		/// Positions are in scene space: −scenePosition is the room's corner, and the bar is 40
		/// pixels in from each side and 14 up from the room's bottom. bossTime picks the name's
		/// alpha: frames 0 to 7 fade in by eighths, even frames 8 to 20 are at half, full follows
		/// until 1.4 s, then 0.1 s of fade. The lost-life drain runs here.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawBossUI(SpriteBatch spriteBatch, Vector2 scenePosition, float bossTime, int bossId, bool altPhase, float bossLife, bool superAttacking)
        {
            // At the bottom of the room: the boss's name fades in frame by frame, blinks, then
            // fades out; the bar fills as it appears, red in the alt phase and white during the
            // player's special, the life just lost blinking after it before it runs down
            float gameTime = GameMain.ElapsedTimeInMilliseconds / 1000f;
            if ((_currentBossLostLifeTime -= gameTime) <= 0)
                _currentBossLostLife = Math.Max(0, _currentBossLostLife - _bossLostLifeSpeed * gameTime);
            var texture = TextureManager.Instance[TextureManager.UITextureId, TextureType.Common];
            int width = Room.RoomTileWidth * Room.TileSize - 80, x = (int)-scenePosition.X + 40, y = (int)-scenePosition.Y + Room.RoomTileHeight * Room.TileSize - 14;
            float appearTime = _bossMaxAppearFrame * _bossUIFrameTime;
            int frame = (int)(bossTime / _bossUIFrameTime);
            if (bossTime < appearTime + _bossAfterBlinkTime + _bossAfterFadeTime)
            {
                float alpha = frame < _bossMaxAppearFrame ? (frame + 1f) / _bossMaxAppearFrame
                    : bossTime < appearTime + _bossAfterBlinkTime ? (frame - _bossMaxAppearFrame < _bossMaxAfterBlinkFrame && frame % 2 == 0 ? 0.5f : 1f)
                    : 1f - (bossTime - appearTime - _bossAfterBlinkTime) / _bossAfterFadeTime;
                DrawText(spriteBatch, LanguageManager.Instance.Get(GameplayString.Boss_NAME1 + 4 * bossId), new Vector2(x + width / 2, y - 12), _bossNameColor * alpha, TextAlignment.Centered);
            }
            // The bar fills over the first 0.4 s. With 400 pixels, life 0.5 and 0.1 lost, the lost
            // segment is white from x + 200 and 40 wide, blinking every 0.1 s while held and
            // steady while it drains.
            float life = bossLife * Math.Min(1f, bossTime / _bossLifeBarAppearTime);
            spriteBatch.Draw(texture, new Rectangle(x - 1, y - 1, width + 2, 6), _fillSource, _lifeBarBgColor);
            spriteBatch.Draw(texture, new Rectangle(x, y, (int)(width * life), 4), _fillSource, superAttacking ? Color.White : _lifeBarColors[altPhase ? 0 : 1]);
            if (_currentBossLostLifeTime <= 0 || (int)(_currentBossLostLifeTime / _bossLostLifeBlinkTime) % 2 == 0)
                spriteBatch.Draw(texture, new Rectangle(x + (int)(width * life), y, (int)(width * _currentBossLostLife), 4), _fillSource, Color.White);
        }

		/// <summary>
		/// Chooses by the device's priority: a pad shows the action's mapped button as an 8 by 8
		/// glyph, column by button and row 96 + 8 × the ButtonPrompts preference; a keyboard shows
		/// the key's name on a box of backgroundColor, left out for a menu prompt. Both mappings
		/// are read through SettingsManager.MappingField on InputManager.Instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DrawControlPrompt(SpriteBatch spriteBatch, OptionEntry option, int x, int y,
                                      Color backgroundColor, Color textColor, bool isMenuPrompt = false)
        {
            // The pad's button in the glyphs of the ButtonPrompts preference, or the key's name
            var device = InputManager.Instance.PlayerDevice;
            if (device.HandlerPriority == InputHandlerTypes.GamePad)
            {
                var button = ((GamepadMapping)SettingsManager.MappingField(option, "Button").GetValue(InputManager.Instance)).Button;
                spriteBatch.Draw(TextureManager.Instance[TextureManager.ButtonPromptTextureId, TextureType.Common], new Vector2(x, y),
                    new Rectangle((int)button * 8, 96 + (int)UserPreferences.Instance.ButtonPrompts * 8, 8, 8), textColor);
                return;
            }
            var name = ((KeyboardMapping)SettingsManager.MappingField(option, "Key").GetValue(InputManager.Instance)).Name;
            var size = TextureManager.Instance.Font.MeasureString(name);
            if (!isMenuPrompt)
                spriteBatch.Draw(TextureManager.Instance[TextureManager.UITextureId, TextureType.Common], new Rectangle(x - 2, y - 1, (int)size.X + 4, (int)size.Y + 1), _fillSource, backgroundColor);
            TextureManager.Instance.Font.DrawString(spriteBatch, name, new Vector2(x, y), textColor);
        }

        /// <summary>
        /// Text with its drop shadow
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawText(SpriteBatch spriteBatch, string text, Vector2 position, Color color, TextAlignment alignment = TextAlignment.Left, BMFont font = null)
        {
            // The shadow is one pixel down and right and its alpha follows the text's, so fading
            // text fades its shadow too; it goes first so the text covers it.
            font ??= TextureManager.Instance.Font;
            font.DrawString(spriteBatch, text, position + Vector2.One, _fontShadowColor * (color.A / 255f), alignment);
            font.DrawString(spriteBatch, text, position, color, alignment);
        }

        /// <summary>
        /// Moves an animation on by a frame each time its frame time has passed, back to the first
        /// after its frames
        /// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Animate(float gameTime, float frameTime, ref float currentTime, ref int currentFrame, int frames = int.MaxValue)
        {
            // Loops so a long gameTime advances several frames and keeps the remainder: frameTime
            // 0.05 and 0.12 s move 2 frames and leave 0.02. With the default bound the frame only
            // counts up.
            for (currentTime += gameTime; currentTime >= frameTime; currentTime -= frameTime)
                currentFrame = (currentFrame + 1) % frames;
        }

        /// <summary>
        /// A bumped weapon mod falls back a frame each bump time
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void Bump(float gameTime, ref float currentTime, ref int currentFrame)
        {
            // Unlike Animate, moves at most one frame a call and resets the time to 0, so a long
            // frame does not skip steps.
            if (currentFrame > 0 && (currentTime += gameTime) >= _weaponModBumpTime)
            {
                currentTime = 0;
                currentFrame--;
            }
        }

        /// <summary>
        /// The warning shows at few HP left, both in number and against the maximum
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsLowLife(int hp, int maxHP)
        {
            // 0 HP gives no warning, and both the count and the share must hold.
            return hp > 0 && hp <= _lowLifeWarningThreshold && hp <= maxHP * _lowLifeWarningRatioThreslhold;
        }

        /// <summary>
        /// One of the three weapon mods beside the weapon, raised while bumped
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DrawWeaponMod(SpriteBatch spriteBatch, Texture2D texture, int slot, PlayerWeaponMod mod, int frame)
        {
            // Slots 0 to 2 sit at x 46 and y 102, 111, 120, lifted by the bump frame; mod 9 is
            // read from (72, 8).
            if (mod != PlayerWeaponMod.None)
                spriteBatch.Draw(texture, new Vector2(_weaponX + 34, _weaponY - 6 + slot * 9 - frame), new Rectangle(64 + (int)mod % 8 * 8, (int)mod / 8 * 8, 8, 8), Color.White);
        }

        /// <summary>
        /// A window's text, then its choices: accept and refuse, or one to go on
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static DialogsString[] MessageTexts(MessageUIType type)
        {
            // Index 0 is the text, 1 the accept choice and 2 the refuse one; the length decides
            // which choices exist and where they sit. Types not listed are stela numbers counted
            // from Stella1, each with a continue choice.
            switch (type)
            {
                case MessageUIType.ChallengeRoom: return new[] { DialogsString.Message_Challenge, DialogsString.Message_Challenge_Yes, DialogsString.Message_Challenge_No };
                case MessageUIType.EndMessage: return new[] { DialogsString.Ending_Choice, DialogsString.Ending_Choice1, DialogsString.Ending_Choice2 };
                case MessageUIType.EndMessageChoiceA: return new[] { DialogsString.Message_Judgment_ChoiceA };
                case MessageUIType.EndMessageChoiceB: return new[] { DialogsString.Message_Judgment_ChoiceB };
                case MessageUIType.End2Message: return new[] { DialogsString.Message_Truth1 };
                case MessageUIType.End2MessageBis: return new[] { DialogsString.Message_Truth2, DialogsString.Message_Truth_YES, DialogsString.Message_Truth_NO };
                case MessageUIType.End2MessageChoiceA: return new[] { DialogsString.Message_Truth_ChoiceA };
                case MessageUIType.End2MessageChoiceB: return new[] { DialogsString.Message_Truth_ChoiceB };
                case MessageUIType.StellaCoded: return new[] { DialogsString.Messsage_StelaUnderstand, DialogsString.Message_StelaContinue };
                case MessageUIType.SinkMessage: return new[] { DialogsString.Source_Message, DialogsString.Source_Yes, DialogsString.Source_No };
                case MessageUIType.SinkMessageChoiceA: return new[] { DialogsString.Source_Enough };
                case MessageUIType.SinkMessageChoiceB: return new[] { DialogsString.Source_NotEnough };
                default: return new[] { DialogsString.Message_Stela1 + (type - MessageUIType.Stella1), DialogsString.Message_StelaContinue };
            }
        }

        /// <summary>
        /// Where a choice of the window sits: accept on the left, refuse on the right, a single one in the middle
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Rectangle MessageChoiceBounds(bool select)
        {
            // Two strings put the single choice in the middle, three put accept 60 pixels left and
            // refuse 60 right. Boxes are 80 by 12 at y 150.
            int x = MessageTexts(_messageUIType).Length == 2 ? GameMain.SceneWidth / 2 : GameMain.SceneWidth / 2 + (select ? -60 : 60);
            return new Rectangle(x - 40, _messageY + _messageLines * 10 + 20, 80, 12);
        }

        /// <summary>
        /// The legend of a room type on the full map
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static GameplayString? MapLegend(RoomType type)
        {
            // Null for types with no legend, which DrawFullMap skips; Boss and PreBoss share one.
            switch (type)
            {
                case RoomType.Spawn: return GameplayString.Map_SPAWN;
                case RoomType.Shop: return GameplayString.Map_SHOP;
                case RoomType.ShopWeapon: return GameplayString.Map_SHOP_WEAPON;
                case RoomType.ShopCursed: return GameplayString.Map_SHOP_CURSED;
                case RoomType.MiniBoss: return GameplayString.Map_MINIBOSS;
                case RoomType.Boss: case RoomType.PreBoss: return GameplayString.Map_BOSS;
                case RoomType.Normal: return GameplayString.Map_NORMAL;
                case RoomType.Upgrade: return GameplayString.Map_UPGRADE;
                case RoomType.Challenge: return GameplayString.Map_CHALLENGE;
                case RoomType.Secret: return GameplayString.Map_SECRET;
                default: return null;
            }
        }
    }
}
