/*
 * Models one room of a level: a 21 x 15 tile grid with a finer collider grid, special tiles, up to
 * four doors, four groups of spawn sequences, drops, an upgrade tower, a challenge chest and the
 * hub, shop and boss props. Templates are built by the constructor and filled by Load from a
 * binary stream, and Copy then gives each map cell its own room with its own tiles, colliders,
 * doors, spawners and empty enemy slots. On entry Init either locks the doors and sets _isFighting
 * or opens them. Each frame Update animates the background, updates doors and special tiles, then
 * runs UpdateSpawns, UpdateLoot, UpdateBoss and UpdateProps in that order. Spawn groups are
 * parallel by index across _spawnSequences, _spawners and the four enemy arrays (0 timed, 1 wave,
 * 2 boss phase, 3 reinforcement); once all are done, UpdateSpawns unlocks the doors and gives the
 * rewards, and Draw, DrawOverlay and DrawLevelOverlay render this state offset by the scene
 * position.
 */
using System;
using System.Runtime.CompilerServices;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
    /// <summary>
    /// Positions use three units: tiles of 16 px for doors, computer, stela and chest; collider
    /// cells of 8 px for the collision grid and prop sizes; plain pixels for NPCs, portals, the
    /// sink and spawn positions. Mixing them up shifts a prop by a factor of 2 or 16.
    /// </summary>
    sealed class Room
    {
        #region Constants
        /// <summary>
        /// A room is 21 x 16 = 336 px wide and 15 x 16 = 240 px tall; Draw stretches the background
        /// over exactly that size.
        /// </summary>
        public const int TileSize = 16;
        public const int RoomTileWidth = 21;
        public const int RoomTileHeight = 15;
        /// <summary>
        /// Half a tile, so every tile covers 2 x 2 collider cells.
        /// </summary>
        public const int ColliderSize = 8;
        /// <summary>
        /// One collider cell every ColliderSize pixels: 336 / 8 = 42 cells a row.
        /// </summary>
        public const int RoomColliderWidth = RoomTileWidth * TileSize / ColliderSize;
        /// <summary>
        /// 240 / 8 = 30 rows.
        /// </summary>
        public const int RoomColliderHeight = RoomTileHeight * TileSize / ColliderSize;
        public const int MaxEnemyCountPerWave = 15;
        public const float MaxRoomTraversalLength = 355f;
        #endregion

        #region Fields
        /// <summary>
        /// Index of the room within its tileset, handed in by RoomCatalog.Load.
        /// </summary>
        private int _roomId;
        private int _textureId;
        private int _backgroundId;
        /// <summary>
        /// Tile index per cell, row by row, RoomTileWidth to a row. A negative value draws nothing,
        /// and ClearDoorTiles writes -1 to open a door's gap in the wall.
        /// </summary>
        private short[] _tiles;
        /// <summary>
        /// Row-major grid of RoomColliderWidth x RoomColliderHeight cells. The array itself is
        /// handed to doors, drops and the Collisions property, so all of them work on the same
        /// grid.
        /// </summary>
        private ColliderType[] _collisions;
        private SpecialTileObject[] _specialTiles;

        private RoomType _type;
        private ShopType _shopType;
        private RoomDifficulty _difficulty;

        /// <summary>
        /// Counts down from 2 (set by BlinkBackground), one step per _hitBlinkFrameTime; while it
        /// is above 0 the background is tinted.
        /// </summary>
        private int _currentHitBlinkFrame;
        private const float _hitBlinkFrameTime = 0.075f;
        private float _currentHitBlinkFrameTime;

        // Enemies
        private IEnemy[] _timedSpawnEnemies;
        /// <summary>
        /// Each enemy array is parallel to _spawnSequences[group] and _spawners[group]. Slot i
        /// stays null until Spawn brings sequence i in, then keeps its enemy even after it dies,
        /// which is how Spawn knows not to bring it in again.
        /// </summary>
        private IEnemy[] _waveSpawnEnemies;
        private IEnemy[] _bossPhaseEnemies;
        private IEnemy[] _reinforcementEnemies;

        /// <summary>
        /// Never null: empty from the constructor, grown by one per AddDrop, replaced whole by
        /// RestoreDrops and GenerateShop.
        /// </summary>
        private Drop[] _drops;

        // Doors, one a side, indexed by the side's bit: West, East, North, South
        private Point[] _doorPositions = new Point[4];
        /// <summary>
        /// Bit flags of the sides with a door; bit i is side (DoorType)(1 &lt;&lt; i) and matches
        /// _doorPositions[i].
        /// </summary>
        private DoorType _doorType;
        private DoorType _bossDoorType;
        /// <summary>
        /// Only the sides present, in bit order, so an index into _doors differs from one into
        /// _doorPositions as soon as a side is missing. Templates keep it empty; Copy fills it.
        /// </summary>
        private Door[] _doors = new Door[0];

        // Spawns by group, the groups of the enemy arrays above: timed, wave, boss phase,
        // reinforcement
        private SpawnSequence[][] _spawnSequences = new SpawnSequence[4][];
        /// <summary>
        /// One spawner per spawn sequence, same group and index layout. While a spawner IsAlive its
        /// enemy counts as still coming in, not yet in play.
        /// </summary>
        private Spawner[][] _spawners;
        /// <summary>
        /// Counts up from 0 as waves are beaten; group 1 only brings in sequences whose Wave equals
        /// it.
        /// </summary>
        private int _currentWave;
        /// <summary>
        /// One past the highest wave number in group 1: waves 0, 1 and 2 give 3, and waves are done
        /// once _currentWave reaches 3.
        /// </summary>
        private int _waveCount;
        /// <summary>
        /// Restarts at 0 on each new wave and is compared with each wave sequence's delay.
        /// </summary>
        private float _currentWaveTime;
        /// <summary>
        /// Runs for the whole fight and is compared with each timed sequence's delay.
        /// </summary>
        private float _currentRoomTime;
        /// <summary>
        /// Gates UpdateSpawns: set by Init or StartChallenge, cleared once the room is cleared so
        /// the rewards are given only once.
        /// </summary>
        private bool _isFighting;
        /// <summary>
        /// Set only by ClearRoom; it makes the room and its reinforcements count as cleared
        /// whatever enemies remain.
        /// </summary>
        private bool _isCleared;
        private BackgroundBlinkType _blinkType;

        // Background and forgeground
        private const float _backgroundFrameTime = 0.05f;
        /// <summary>
        /// At 0.05 s a frame over 41 frames the background loops every 2.05 s.
        /// </summary>
        private float _currentBackgroundFrameTime;
        private const int _backgroundFrameCount = 41;
        private int _currentBackgroundFrame;

        // Upgrade tower
        public const int UpgradeTowerX = 140;
        public const int UpgradeTowerY = 128;
        public const int MiniUpgradeTowerX = 60;
        public const int MiniUpgradeTowerY = 200;
        private const float _upgradeFrameTime = 0.08f;

        /// <summary>
        /// None when the room has no tower; Load sets Idle in Upgrade rooms, and SpawnMiniUpgrade
        /// sets Idle in any room.
        /// </summary>
        private UpgradeTowerState _upgradeTowerState = UpgradeTowerState.None;
        private float _currentTowerFrameTime;
        private int _currentTowerFrame;

        /// <summary>
        /// Moves with _upgradeTowerState but reaches Deactivated only once the blood frame has
        /// drained back to 0.
        /// </summary>
        private UpgradeTowerState _upgradeBloodState = UpgradeTowerState.None;
        private float _currentBloodFrameTime;
        /// <summary>
        /// Goes up one per tower frame while the blood is Activating and down one while
        /// Deactivating.
        /// </summary>
        private int _currentBloodFrame;
        /// <summary>
        /// Blood frame from which the blood covers the player; DrawUpgradeBlood grows the blood by
        /// a quarter of the tower's height per frame, so it is full at frame 4.
        /// </summary>
        private const int _upgradeBloodPlayerDisappearFrame = 4;
        /// <summary>
        /// Blood frame at which the choice opens: at 0.08 s per frame, about 0.8 s after
        /// activation.
        /// </summary>
        private const int _upgradeUIStartFrame = 10;

        // The upgrades the tower offers, the one selected, whether they were rerolled, and whether
        // the tower is a mini one
        private UpgradeType[] _upgrades = new UpgradeType[GameSettings.DefaultUpgradeCount];
        /// <summary>
        /// Index into _upgrades; left and right wrap around it.
        /// </summary>
        private int _selectedUpgrade;
        /// <summary>
        /// Allows one reroll per activation; reset when the choice opens.
        /// </summary>
        private bool _upgradeRerolled;
        private bool _isMiniUpgrade;

        // Hub portal
        public const int HubPortalX = 167;
        /// <summary>
        /// Pixel Y read from the room file; the portal's X and size are the constants around it.
        /// </summary>
        private int _hubPortalY;
        public int HubPortalY { [MethodImpl(MethodImplOptions.NoInlining)] get { return _hubPortalY; } }
        public const int HubPortalSize = 14;

        // Hub skillstone
        public const int HubSkillStoneX = 72;
        public const int HubSkillStoneY = 152;
        public const int HubSkillStoneSize = 32;

        // Water
        private const float _waterFrameTime = 0.08f;
        private float _currentWaterFrameTime;
        private int _currentWaterFrame;

        // Sink water
        private const float _sinkWaterFrameTime = 0.08f;
        private float _currentSinkWaterFrameTime;
        private int _currentSinkWaterFrame;

        // Sink meter
        private const float _sinkMeterFrameTime = 0.08f;
        private float _currentSinkMeterFrameTime;
        private int _currentSinkMeterFrame;
        private const float _sinkBoilParticleTime = 0.02f;
        private float _currentSinkBoilParitlceTime;

        // NPCs
        private int _currentNPCFrame;
        private int _currentNPCDroneFrame;
        private const float _NPCFrameTime = 0.1f;
        private float _currentNPCFrameTime;
        private float _currentNPCDroneFrameTime;
        /// <summary>
        /// The prompt's first frame lasts 2 s and the others 0.05 s each, so it rests, then bobs;
        /// DrawProps lifts it one pixel on frames where frame % 4 is 1.
        /// </summary>
        private const float _npcPromptFirstFrameTime = 2f;
        private const float _npcPromptFrameTime = 0.05f;
        private float _currentNPCPromptFrameTime;
        private int _currentNPCPromptFrame;

        // Hub npc 
        public const int HubNPCXPrompt = 24;
        public const int HubNPCYPrompt = -16;
        public const int HubNPCX = 256;
        public const int HubNPCY = 176;
        public const int HubNPCSize = 32;
        // Shop npc
        public const int ShopNPCXPrompt = 8;
        public const int ShopNPCYPrompt = -24;
        public const int ShopNPCX = 240;
        /// <summary>
        /// Pixel Y from the room file; below 0 the shop has no merchant, and GetNPC then skips it.
        /// </summary>
        private int _shopNPCY;
        public int ShopNPCY { [MethodImpl(MethodImplOptions.NoInlining)] get { return _shopNPCY; } }
        public const int ShopNPCSize = 32;
        // Boss npc
        public const int BossNPCXPrompt = 16;
        public const int BossNPCYPrompt = -16;
        public const int BossNPCX = 152;
        /// <summary>
        /// Pixel Y from the room file; below 0 the room before the boss has no NPC.
        /// </summary>
        private int _bossNPCY;
        public int BossNPCY { [MethodImpl(MethodImplOptions.NoInlining)] get { return _bossNPCY; } }
        public const int BossNPCSize = 32;
        // Help npc
        public const int SpawnHelpNPCXPrompt = 16;
        public const int SpawnHelpNPCYPrompt = -4;
        /// <summary>
        /// Help NPC position in pixels, used both for its talk area and as the spot its gift drops
        /// from.
        /// </summary>
        private int _spawnHelpNPCX;
        private int _spawnHelpNPCY;
        public int SpawnHelpNPCX { [MethodImpl(MethodImplOptions.NoInlining)] get { return _spawnHelpNPCX; } }
        public int SpawnHelpNPCY { [MethodImpl(MethodImplOptions.NoInlining)] get { return _spawnHelpNPCY; } }
        public const int SpawnHelpNPCSize = 32;
        /// <summary>
        /// From flag bit 1 of the room file; GetNPC also needs GameStates.ShouldHelpPlayer before
        /// it shows the NPC.
        /// </summary>
        private bool _hasHelpNPC;

        // Computer
        public const int ComputerWidth = 6;
        public const int ComputerHeight = 4;
        /// <summary>
        /// Computer position in tiles; its size is in collider cells. A negative X from the file
        /// means no computer.
        /// </summary>
        private int _computerX;
        private int _computerY;
        /// <summary>
        /// Whether the computer is drawn. Load sets it from the position, the hub recomputes it
        /// every UpdateProps, and DestroyComputer, RemoveComputer and ForceDestoryComputer clear
        /// it.
        /// </summary>
        private bool _isComputerAlive;
        private const float _computerFrameTime = 0.05f;
        private float _currentComputerFrameTime;
        private int _currentComputerFrame;
        /// <summary>
        /// Countdown to the next screen glitch; it starts at 0, so the first glitch plays at once,
        /// then each wait is rolled between the min and max below.
        /// </summary>
        private float _currentComputerTimeBeforeGlitch;
        private const float _minComputerTimeBeforeGlitch = 1.0f;
        private const float _maxComputerTimeBeforeGlitch = 5.0f;

        // Mage stone
        public const int StelaWidth = 6;
        public const int StelaHeight = 6;
        /// <summary>
        /// Stela position in tiles; a negative X from the file means no stela.
        /// </summary>
        private int _stelaX;
        private int _stelaY;
        private bool _hasStela;
        private const float _stelaFrameTime = 0.08f;
        private float _currentStelaFrameTime;
        private int _currentStelaFrame;
        /// <summary>
        /// The Greed boss's steles the level placed in the room, 16 px wide around their positions
        /// </summary>
        private System.Collections.Generic.List<(PickableType Type, Vector2 Position)> _pickables;

        // Chest
        public const int ChestWidth = 3;
        public const int ChestHeight = 2;
        /// <summary>
        /// Chest position in tiles; a negative X means no chest, and Load then leaves _chestState
        /// at None.
        /// </summary>
        private int _chestX;
        private int _chestY;
        /// <summary>
        /// Runs Idle, Activating, Activated, Opening, Opened. From Activating and Opening it steps
        /// with ++, so it goes to whichever ChestState value follows.
        /// </summary>
        private ChestState _chestState = ChestState.None;
        private const float _chestFrameTime = 0.05f;
        private float _currentChestFrameTime;
        private int _currentChestFrame;
        /// <summary>
        /// Money still to pour from the opened chest, set by EndChallenge and lowered coin by coin
        /// in DropMoney.
        /// </summary>
        private int _challengeMoneyToDrop;
        /// <summary>
        /// At most one coin per 0.02 s, so 50 a second.
        /// </summary>
        private const float _challengeMoneyTime = 0.02f;
        private float _currentChallengeMoneyTime;
        /// <summary>
        /// Time spent pouring coins; DropMoney takes its sine to sway the coins' direction.
        /// </summary>
        private float _currentTotalChallengeMoneyTime;

        // Boss beaten
        private const float _timeBeforeEnding = 2f;
        /// <summary>
        /// Counts the 2 s from OpenPortal on the last stage down to the end message.
        /// </summary>
        private float _currentTimeBeforeEnding;
        /// <summary>
        /// Set when the end message pops; while set, UpdateBoss passes input to AnswerEnding.
        /// </summary>
        private bool _hasAskedEnding;
        /// <summary>
        /// The run's last stage (ToNextLevel wraps the stage at 24): its boss ends the game
        /// </summary>
        private const int _lastStage = 23;
        // Time since the boss hid (it comes in hidden) or appeared
        private float _currentBossTime;
        /// <summary>
        /// IsHiding as last seen; when the boss's value differs, _currentBossTime restarts at 0.
        /// </summary>
        private bool _isBossHiding;

        // Portail
        private int _currentPortalFrame;
        /// <summary>
        /// Goes PreAppearing, Appearing, then Idle; the portal is drawn and usable only in the last
        /// two.
        /// </summary>
        private BossPortalState _portalState;
        private const float _portalFrameTime = 0.08f;
        private float _currentPortalFrameTime;
        /// <summary>
        /// The portal sheet (Common 7): a row of frames as it appears, a row as it stays, each frame
        /// stretched over the portal
        /// </summary>
        private const int _portalTextureId = 7;
        private const int _portalFrameCount = 4;
        private const int _portalFrameWidth = 16;
        private const int _portalFrameHeight = 32;
        /// <summary>
        /// OpenPortal puts this in _currentPortalFrameTime as a countdown; once Appearing, the same
        /// field accumulates frame time.
        /// </summary>
        private const float _portalTimeBeforeAppearing = 2.5f;
        /// <summary>
        /// The 16 x 32 frames are stretched 6 times across and 4 times down to 96 x 128.
        /// </summary>
        public const int BossPortalWidth = 96;
        public const int BossPortalHeight = 128;
        public const int BossPortalX = 120;
        private int _bossPortalY;
        public int BossPortalY { [MethodImpl(MethodImplOptions.NoInlining)] get { return _bossPortalY; } }

        // Separated flags
        private bool _dontExport;
        /// <summary>
        /// From flag bit 4 of the room file; handed to every special tile's Update.
        /// </summary>
        private bool _updateTickTock;
        #endregion

        #region Debug
        /// <summary>
        /// Write-only flag; Load sets it from flag bit 2 as well.
        /// </summary>
        public bool DontExport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _dontExport = value; }
        }
        #endregion

        #region Specs
        /// <summary>
        /// An enemy still alive or still to come: a timed spawn not yet due, an alive enemy of any
        /// group, or a wave left
        /// </summary>
        private bool HasUnfinishedEnenmies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A room cleared by ClearRoom is finished whatever it still holds.
                if (_isCleared)
                    return false;
                // A null timed slot is a timed spawn still to come; waves remain until
                // _currentWave reaches _waveCount.
                bool unfinished = Array.Exists(_timedSpawnEnemies, enemy => enemy == null) || _currentWave < _waveCount;
                // Any enemy alive, in play or still in its spawner, keeps the room unfinished. A
                // room with no sequences at all counts as cleared at once.
                ForEachEnemy((enemy, spawner) => unfinished = true, true);
                return unfinished;
            }
        }
        /// <summary>
        /// Centre of a tile of the room, in pixels
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2 TileToPosition(int tileX, int tileY) => new Vector2(tileX * TileSize + TileSize / 2, tileY * TileSize + TileSize / 2);

        /// <summary>
        /// Set from the room file's first byte; many parts (hub, shop, sink, boss, mini boss)
        /// branch on it.
        /// </summary>
        public RoomType Type
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _type; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _type = value; }
        }
        public ShopType ShopType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _shopType = value; }
        }
        public int Id { [MethodImpl(MethodImplOptions.NoInlining)] get { return _roomId; } }
        public RoomDifficulty Difficulty { [MethodImpl(MethodImplOptions.NoInlining)] get { return _difficulty; } }
        public UpgradeTowerState UpgradeState { [MethodImpl(MethodImplOptions.NoInlining)] get { return _upgradeTowerState; } }
        public bool IsMiniUpgrade { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isMiniUpgrade; } }
        #endregion

        #region Upgrading
        /// <summary>
        /// Turns the room's tower on as a mini one at the mini position, ready to activate;
        /// GenerateMiniBossDrops calls it after a mini boss.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SpawnMiniUpgrade()
        {
            _isMiniUpgrade = true;
            _upgradeTowerState = _upgradeBloodState = UpgradeTowerState.Idle;
        }

        /// <summary>
        /// Where the player stands to use the room's tower: under it, down to the floor
        /// </summary>
        public Rectangle UpgradeTowerArea
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var tower = TowerBounds;
                // The full tower spans (124, 112, 32, 64), so the area is 32 wide and 240 - 112 =
                // 128 tall, down to the room's bottom edge; a mini tower (52, 192, 16, 32) gives
                // 48 tall.
                return new Rectangle(tower.X, tower.Y, tower.Width, RoomTileHeight * TileSize - tower.Y);
            }
        }

        /// <summary>
        /// The tower as drawn: a mini one half the size, standing on the floor
        /// </summary>
        Rectangle TowerBounds { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isMiniUpgrade ? new Rectangle(MiniUpgradeTowerX - 8, MiniUpgradeTowerY - 8, 16, 32) : new Rectangle(UpgradeTowerX - 16, UpgradeTowerY - 16, 32, 64); } }

        /// <summary>
        /// All counts as harder waves and as harder enemies; Easier counts only as easier waves;
        /// any other difficulty as none of them.
        /// </summary>
        public bool HasHarderWaves { [MethodImpl(MethodImplOptions.NoInlining)] get { return _difficulty == RoomDifficulty.Harder || _difficulty == RoomDifficulty.All; } }
        public bool HasHarderEnemies { [MethodImpl(MethodImplOptions.NoInlining)] get { return _difficulty == RoomDifficulty.All; } }
        public bool HasEasierWaves { [MethodImpl(MethodImplOptions.NoInlining)] get { return _difficulty == RoomDifficulty.Easier; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitEnemyDifficulty(RoomDifficulty difficulty)
        {
            _difficulty = difficulty;
        }
        #endregion

        #region Drops
        /// <summary>
        /// Takes the saved array itself as the room's drops. Dropped ones come back where they lay
        /// with a zero throw; all others go back to their shop state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestoreDrops(DropRunState state)
        {
            // The shop's offers wait for the player to come in; what lay in the room falls again
            _drops = state.Drops;
            foreach (var drop in _drops)
                if (drop.State == DropState.Dropped)
                    drop.SpawnDrop(drop.Position, Vector2.Zero);
                else
                    drop.SpawnShop();
        }

        /// <summary>
        /// A drop thrown the way given from where it lies, shown after the delay
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AddDrop(Drop drop, Vector2 position, Vector2 direction, float delayTime = 0f)
        {
            // Array.Resize makes a new array one longer, so any reference to the old array held
            // elsewhere no longer sees the new drop.
            Array.Resize(ref _drops, _drops.Length + 1);
            _drops[^1] = drop;
            // The delay lets several drops from one call come out one after the other.
            drop.SpawnDrop(position, direction, delayTime);
        }

        /// <summary>
        /// The middle of the room, where what the room gives falls from
        /// </summary>
        Vector2 RoomCenter { [MethodImpl(MethodImplOptions.NoInlining)] get { return TileToPosition(RoomTileWidth / 2, RoomTileHeight / 2); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateSecret(bool speedrun)
        {
            // A health, a mod and a utility item, each by its chance; a weapon on a speed run
            var random = Randomizer.Instance.Main;
            var settings = GameSettings.Instance;
            // Each roll is independent, so a secret room gives anywhere from none to all three
            // items; the throws -0.3, 0 and 0.3 fan them left, up and right from the centre.
            if (DropItemManager.Chance(GameSettings.SecretHealthChance))
                AddDrop(new Drop(settings.GetDroppableItem(DropItemFamily.Health, false, random), RoomCenter, DropState.NotDropped), RoomCenter, new Vector2(-0.3f, -0.5f));
            if (DropItemManager.Chance(GameSettings.SecretModCheck))
                AddDrop(new Drop(settings.GetDroppableItem(DropItemFamily.Mod, false, random), RoomCenter, DropState.NotDropped), RoomCenter, new Vector2(0f, -0.5f));
            if (DropItemManager.Chance(GameSettings.SecretUtilityCheck))
                AddDrop(new Drop(settings.GetDroppableItem(DropItemFamily.Utility, false, random), RoomCenter, DropState.NotDropped), RoomCenter, new Vector2(0.3f, -0.5f));
            if (speedrun)
                AddDrop(new Drop(settings.GetDroppableWeapon(false, random), RoomCenter, DropState.NotDropped), RoomCenter, new Vector2(0f, -1f));
        }

        /// <summary>
        /// Offers of a shop, side by side left of its merchant
        /// </summary>
        public const int ShopDropCount = 3;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateShop()
        {
            // Often another shop: weapons, or items paid with HP. With Bet each offer has its
            // rotation of others of its kind
            var random = Randomizer.Instance.Main;
            var settings = GameSettings.Instance;
            // The shop type is rolled only here; otherwise _shopType keeps what Load or the
            // ShopType setter gave it.
            if (DropItemManager.Chance(GameSettings.AltShopChance))
                _shopType = DropItemManager.Chance(GameSettings.AltShopTypeChance) ? ShopType.Weapon : ShopType.Cursed;
            // Each slot gets this many offers to rotate between: BetRotationCount with Bet,
            // otherwise one.
            int rotations = GameStates.Instance.HasBet ? GameSettings.BetRotationCount : 1;
            _drops = new Drop[ShopDropCount];
            for (int i = 0; i < _drops.Length; i++)
            {
                // Slot i takes DropItemFamily i, so the three slots hold the first three families.
                var family = (DropItemFamily)i;
                var types = new int[rotations];
                var mods = new PlayerWeaponMod[rotations];
                for (int j = 0; j < rotations; j++)
                {
                    // A weapon shop rolls weapons whatever the slot's family; other shops roll
                    // items of the slot's family.
                    types[j] = _shopType == ShopType.Weapon ? (int)settings.GetDroppableWeapon(true, random) : (int)settings.GetDroppableItem(family, true, random);
                    // random.Next(n) gives 0 to n - 1, so weapon mods fall in Bleeding up to Count
                    // - 1; item offers have no mod.
                    mods[j] = _shopType == ShopType.Weapon ? PlayerWeaponMod.Bleeding + random.Next(PlayerWeaponMod.Count - PlayerWeaponMod.Bleeding) : PlayerWeaponMod.None;
                }
                // Slots stand at x 96, 144 and 192, y 200 px, 48 px apart.
                var position = new Vector2(96 + i * 48, 200);
                // A cursed shop prices in HP, any other in money.
                var priceType = _shopType == ShopType.Cursed ? DropPriceType.HP : DropPriceType.Money;
                _drops[i] = _shopType == ShopType.Weapon ? new Drop((DropWeaponType)types[0], position, DropState.Purchaseable, priceType) : new Drop((DropItemType)types[0], position, DropState.Purchaseable, priceType);
                var none = new PlayerWeaponMod[rotations];
                // Rotation 0 is the current one, the same type the drop was just built with; the
                // other mod arguments stay None.
                _drops[i].RestoreShopState(0, types, 0, mods[0], PlayerWeaponMod.None, PlayerWeaponMod.None, mods, none, none);
                // Each offer is put out at once; InitShop puts out the living ones again,
                // staggered, on every entry.
                _drops[i].SpawnShop();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateHelpDrops()
        {
            // The help NPC's gift: HP and more of it, by the NPC
            var position = new Vector2(_spawnHelpNPCX, _spawnHelpNPCY);
            // Both gifts are thrown up and to the right of the NPC.
            AddDrop(new Drop(DropItemType.Plus3HP, position, DropState.NotDropped), position, new Vector2(0.3f, -0.5f));
            // The second gift comes 0.1 s after the first and is thrown further right.
            AddDrop(new Drop(DropItemType.Max1HP, position, DropState.NotDropped), position, new Vector2(0.5f, -0.5f), 0.1f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateBonusDrops()
        {
            // The computer until one is found, an expedition log by its chance, and after the game
            // is beaten a cucumber by its chance until one is
            var states = GameStates.Instance;
            // The computer comes every time until it is acquired; only after that can the log roll
            // instead.
            if (!states.HasAcquiredComputer)
                AddDrop(new Drop(DropItemType.Computer, RoomCenter, DropState.NotDropped), RoomCenter, new Vector2(-0.5f, -0.5f));
            else if (DropItemManager.Chance(GameSettings.Instance.ComputerLogChance))
                AddDrop(new Drop(DropItemType.ComputerLog, RoomCenter, DropState.NotDropped), RoomCenter, new Vector2(-0.5f, -0.5f));
            // Only after the game is beaten, only until the cucumber is acquired, and then by
            // chance.
            if (states.IsPostGame && !states.HasAcquiredCucumber && DropItemManager.Chance(GameSettings.PostGameChangeOfCucumber))
                AddDrop(new Drop(DropItemType.Cucumber, RoomCenter, DropState.NotDropped), RoomCenter, new Vector2(0.5f, -0.5f));
        }

        /// <summary>
        /// Also reached through GenerateRandomDrops, after that method's own roll, so a cleared
        /// room may give both drops.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateHPAssistDrops()
        {
            if (UserPreferences.Instance.HPAssist == HPAssistType.MoreDrops && DropItemManager.Chance(GameSettings.HPAssistChance))
                AddDrop(new Drop(DropItemType.Plus1HP, RoomCenter, DropState.NotDropped), RoomCenter, new Vector2(0.2f, -0.5f));
        }

        /// <summary>
        /// Used when the challenge ends; UpdateLoot turns the two left into money once one is
        /// taken.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateChallengeDrops()
        {
            // One of each family, out of the chest; the player keeps one
            var chest = ChestArea.Center.ToVector2();
            // Throws (i - 1) * 0.3 give -0.3, 0 and 0.3, fanning left, up and right; delays are 0,
            // 0.1 and 0.2 s.
            for (int i = 0; i < ShopDropCount; i++)
                AddDrop(new Drop(GameSettings.Instance.GetDroppableItem((DropItemFamily)i, true, Randomizer.Instance.Main), chest, DropState.NotDropped, DropPriceType.Money, true),
                    chest, new Vector2((i - 1) * 0.3f, -0.6f), i * 0.1f);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateRandomDrops()
        {
            // At most one random drop, thrown straight up from the centre.
            if (DropItemManager.Chance(GameSettings.RandomDropChance))
                AddDrop(DropItemManager.Instance.RollDrop(false), RoomCenter, new Vector2(0f, -0.5f));
            GenerateHPAssistDrops();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateMiniBossDrops()
        {
            // A weapon, and a mini tower with an upgrade
            AddDrop(new Drop(GameSettings.Instance.GetDroppableWeapon(false, Randomizer.Instance.Main), RoomCenter, DropState.NotDropped), RoomCenter, new Vector2(0f, -0.5f));
            // Makes the tower Idle as a mini one, so the player can activate it right away.
            SpawnMiniUpgrade();
            GameStates.Instance.SetHasBeatMiniBoss();
            // Points go to the pending pool, and ApplyPendingCombo follows at once, as in
            // GenerateBossDrops.
            GameStates.Instance.PlayerPendingSkillPoints += GameSettings.MiniBossSkillPoint;
            UIManager.Instance.ApplyPendingCombo();
        }

        /// <summary>
        /// HP and the bonus drops, and the skill points of the boss of the room
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateBossDrops()
        {
            AddDrop(new Drop(DropItemType.Plus3HP, RoomCenter, DropState.NotDropped), RoomCenter, new Vector2(0.5f, -0.5f));
            GenerateBonusDrops();
            // Indexed by the boss's CatalogID; needs Boss to be out of its spawner, so this
            // belongs to boss rooms.
            GameStates.Instance.PlayerPendingSkillPoints += GameSettings.Instance.BossSkillPoint[Boss.CatalogID];
            UIManager.Instance.ApplyPendingCombo();
        }

        /// <summary>
        /// The drops, the tower and its upgrade UI, and the chest with its challenge
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateLoot(float gameTime)
        {
            foreach (var drop in _drops)
                drop.Update(gameTime, _collisions, _drops);
            // One challenge drop taken, the others break into money
            if (Array.Exists(_drops, drop => drop.IsChallengeDrop && drop.IsAcquired))
                foreach (var drop in _drops)
                    if (drop.IsChallengeDrop && drop.IsAlive && drop.State == DropState.Dropped)
                        drop.DropMoney(GameSettings.Instance.GetPrice(drop.Type, drop.IsWeapon, DropPriceType.Money) / 2, -Vector2.UnitY);

            // Set only when at least one tower frame passed this update, so the choice opens on a
            // frame step.
            bool towerFrame = false;
            // Catch-up loop: a long update steps several frames, e.g. 0.2 s gives two steps with
            // 0.04 s carried over.
            for (_currentTowerFrameTime += gameTime; _currentTowerFrameTime >= _upgradeFrameTime; _currentTowerFrameTime -= _upgradeFrameTime)
            {
                towerFrame = true;
                // Four tower frames loop.
                _currentTowerFrame = (_currentTowerFrame + 1) % 4;
                // The blood state stays Activating while the tower is Activated, so the blood
                // frame keeps counting up; DrawUpgradeBlood caps the height and DeactivateUpgrade
                // brings the frame back to at most 10.
                if (_upgradeBloodState == UpgradeTowerState.Activating || _upgradeBloodState == UpgradeTowerState.Deactivating)
                    _currentBloodFrame += _upgradeBloodState == UpgradeTowerState.Activating ? 1 : -1;
            }
            // At blood frame 10 the choice opens: the selection and reroll are reset, a new set of
            // upgrades is rolled into _upgrades, and the UI pops up.
            if (towerFrame && _upgradeTowerState == UpgradeTowerState.Activating && _currentBloodFrame >= _upgradeUIStartFrame)
            {
                _upgradeTowerState = UpgradeTowerState.Activated;
                _selectedUpgrade = 0;
                _upgradeRerolled = false;
                GameSettings.Instance.GetDroppableUpgrades(_upgrades, false, !_isMiniUpgrade);
                UIManager.Instance.PopUpgradeUI();
            }
            else if (_upgradeTowerState == UpgradeTowerState.Activated)
                UpdateUpgradeChoice(gameTime);
            else if (_upgradeBloodState == UpgradeTowerState.Deactivating && _currentBloodFrame <= 0)
                _upgradeTowerState = _upgradeBloodState = UpgradeTowerState.Deactivated;

            // Four chest frames of 0.05 s; a state step waits for frame 0, so Activating and
            // Opening each last one full 0.2 s cycle from frame 0.
            for (_currentChestFrameTime += gameTime; _currentChestFrameTime >= _chestFrameTime; _currentChestFrameTime -= _chestFrameTime)
            {
                _currentChestFrame = (_currentChestFrame + 1) % 4;
                if (_currentChestFrame == 0 && (_chestState == ChestState.Activating || _chestState == ChestState.Opening))
                    _chestState++;
            }
            // The challenge ends when the room clears while the chest is Activated.
            if (_chestState == ChestState.Activated && IsRoomCleared)
                EndChallenge();
            // One coin per 0.02 s step, only while money is left and the chest is Opened.
            for (_currentChallengeMoneyTime += gameTime; _challengeMoneyToDrop > 0 && _chestState == ChestState.Opened && _currentChallengeMoneyTime >= _challengeMoneyTime; _currentChallengeMoneyTime -= _challengeMoneyTime)
            {
                _currentTotalChallengeMoneyTime += _challengeMoneyTime;
                DropMoney();
            }
            // While no coins are due, time still builds up; the clamp stops that from coming out
            // as a burst of coins when the chest opens.
            _currentChallengeMoneyTime = Math.Min(_currentChallengeMoneyTime, _challengeMoneyTime);
        }

        /// <summary>
        /// The upgrade UI's choice: left and right select, jump (or a click on a button) takes the
        /// selected upgrade or, once, rerolls them
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateUpgradeChoice(float gameTime)
        {
            var ui = UIManager.Instance;
            var input = InputManager.Instance.PlayerDevice;
            // The UI updates before the device check, so it animates even without an input device.
            ui.UpdateUpgradeUI(gameTime, _upgrades, false);
            if (input == null)
                return;
            // Left wins when both sides are pressed.
            int side = input.IsActionPressed(OptionEntry.Left) ? -1 : input.IsActionPressed(OptionEntry.Right) ? 1 : 0;
            // A side press takes precedence; otherwise Dash, or Jump on the highlighted reroll
            // button, rerolls if not done yet, and Jump takes the selected upgrade when it is not
            // None.
            if (side != 0)
            {
                // Length is added before the modulo so left from 0 wraps to the last; with 3
                // upgrades, (0 - 1 + 3) % 3 = 2.
                _selectedUpgrade = (_selectedUpgrade + side + _upgrades.Length) % _upgrades.Length;
                ui.SetSelectedUpgrade(_selectedUpgrade);
            }
            else if (!_upgradeRerolled && (input.IsActionPressed(OptionEntry.Dash) || (ui.IsUpgradeRerollHighlighted && input.IsActionPressed(OptionEntry.Jump))))
                RerollUpgrades();
            else if (input.IsActionPressed(OptionEntry.Jump) && _upgrades[_selectedUpgrade] != UpgradeType.None)
                SelectUpgrade();
        }

        /// <summary>
        /// Other upgrades, once
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RerollUpgrades()
        {
            _upgradeRerolled = true;
            // The second argument is false for the first roll in UpdateLoot and true here, and
            // !_isMiniUpgrade tells a full tower from a mini one, as in SelectUpgrade.
            GameSettings.Instance.GetDroppableUpgrades(_upgrades, true, !_isMiniUpgrade);
            UIManager.Instance.PopUpgradeUI(true);
        }

        /// <summary>
        /// The selected upgrade goes to the player, and the tower closes
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectUpgrade()
        {
            SoundManager.PlayLevelSound(SoundEvent.AltarMenuSelect);
            GameStates.Instance.GiveUpgrade(_upgrades[_selectedUpgrade], Level.Rooms, Level.Map, Player.Instance, !_isMiniUpgrade);
            // The tower closes right after the upgrade is given, so each tower gives one upgrade.
            DeactivateUpgrade();
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Builds an empty template: every tile 0, every collider cell defaultCollider, and empty
        /// arrays everywhere, so loops and Copy never meet null before Load.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Room(int textureId = 0, int backgroundId = 0, ColliderType defaultCollider = ColliderType.Empty)
        {
            _textureId = textureId;
            _backgroundId = backgroundId;
            _tiles = new short[RoomTileWidth * RoomTileHeight];
            _collisions = new ColliderType[RoomColliderWidth * RoomColliderHeight];
            Array.Fill(_collisions, defaultCollider);
            _specialTiles = new SpecialTileObject[0];
            _drops = new Drop[0];
            // _spawnSequences already has its 4 groups here, since field initializers run before
            // the constructor body.
            _spawners = new Spawner[_spawnSequences.Length][];
            for (int i = 0; i < _spawnSequences.Length; i++)
            {
                _spawnSequences[i] = new SpawnSequence[0];
                _spawners[i] = new Spawner[0];
            }
            // All four fields share one empty array here; Copy gives each its own, sized to its
            // group.
            _timedSpawnEnemies = _waveSpawnEnemies = _bossPhaseEnemies = _reinforcementEnemies = new IEnemy[0];
        }

        /// <summary>
        /// A room of its own for one map cell, from this catalogue template: the doors the map
        /// gives it (those the template has), sealed where sealedDoors says
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Room Copy(DoorType doors, DoorType sealedDoors)
        {
            // MemberwiseClone copies fields shallowly, so arrays not replaced below, such as
            // _spawnSequences, _doorPositions and _drops, are still the template's until something
            // reassigns them.
            var room = (Room)MemberwiseClone();
            // Tiles and colliders are cloned because doors and ClearDoorTiles change them in
            // place.
            room._tiles = (short[])_tiles.Clone();
            room._collisions = (ColliderType[])_collisions.Clone();
            // Only sides both the map asks for and the template has survive: the map's West and
            // North on a template with West and East give West alone.
            room._doorType = doors & _doorType;
            // One Door per set bit.
            room._doors = new Door[System.Numerics.BitOperations.PopCount((uint)room._doorType)];
            // Bits are walked in the order West, East, North, South, so _doors keeps that order
            // with missing sides skipped.
            for (int i = 0, count = 0; i < _doorPositions.Length; i++)
            {
                var side = (DoorType)(1 << i);
                if ((room._doorType & side) == 0)
                    continue;
                room._doors[count] = new Door(side, _doorPositions[i]);
                // A sealed door keeps its wall tiles; any other has them cleared to -1.
                if ((sealedDoors & side) != 0)
                    room._doors[count].Seal();
                else
                    room.ClearDoorTiles(room._doors[count]);
                count++;
            }
            // The copy gets its own special tile array through SpecialTileObject.Copy.
            room._specialTiles = SpecialTileObject.Copy(_specialTiles);
            room._spawners = new Spawner[_spawnSequences.Length][];
            for (int i = 0; i < _spawnSequences.Length; i++)
            {
                // Fresh spawners and null enemy slots, one per sequence, so every copy starts with
                // nothing spawned.
                room._spawners[i] = new Spawner[_spawnSequences[i].Length];
                for (int j = 0; j < room._spawners[i].Length; j++)
                    room._spawners[i][j] = new Spawner();
            }
            // Group order 0 to 3 matches GroupEnemies.
            room._timedSpawnEnemies = new IEnemy[_spawnSequences[0].Length];
            room._waveSpawnEnemies = new IEnemy[_spawnSequences[1].Length];
            room._bossPhaseEnemies = new IEnemy[_spawnSequences[2].Length];
            room._reinforcementEnemies = new IEnemy[_spawnSequences[3].Length];
            return room;
        }

        /// <summary>
        /// The wall tiles under an open-able door go, so the door shows in their place
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ClearDoorTiles(Door door)
        {
            // A north or south door runs along a row, a west or east door down a column.
            bool across = door.Type == DoorType.North || door.Type == DoorType.South;
            // Door.Length tiles from the door's position become -1: with a length of 3, a west
            // door at (0, 5) clears rows 5, 6 and 7 of column 0.
            for (int i = 0; i < Door.Length; i++)
                _tiles[(door.Position.Y + (across ? 0 : i)) * RoomTileWidth + door.Position.X + (across ? i : 0)] = -1;
        }

        /// <summary>
        /// A one-bit side to its bit index, the _doorPositions index: (DoorType)(1 &lt;&lt; i)
        /// gives back i. It expects exactly one bit set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static int Side(DoorType side) => MathHelper.Log2((int)side);
        #endregion

        #region Properties
        /// <summary>
        /// Each door setter records the tile position and also adds the side to _doorType.
        /// </summary>
        public Point NorthDoorPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _doorPositions[Side(DoorType.North)] = value; _doorType |= DoorType.North; }
        }

        public Point SouthDoorPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _doorPositions[Side(DoorType.South)] = value; _doorType |= DoorType.South; }
        }

        public Point EastDoorPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _doorPositions[Side(DoorType.East)] = value; _doorType |= DoorType.East; }
        }

        public Point WestDoorPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _doorPositions[Side(DoorType.West)] = value; _doorType |= DoorType.West; }
        }

        public int TextureId { [MethodImpl(MethodImplOptions.NoInlining)] get { return _textureId; } }

        public int BackgroundId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _backgroundId = value; }
        }

        /// <summary>
        /// The sides the room has; Copy intersects it with the map's wish.
        /// </summary>
        public DoorType DoorType { [MethodImpl(MethodImplOptions.NoInlining)] get { return _doorType; } }

        /// <summary>
        /// Where the player stands on entering through a door: inside it, on the floor of a side
        /// door, on the floor door it jumped through, or under the ceiling door it dropped through
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector2 GetEntryPosition(DoorType side)
        {
            // Door tile position in pixels: a door at tile (0, 6) is at (0, 96).
            var door = new Vector2(_doorPositions[Side(side)].X, _doorPositions[Side(side)].Y) * TileSize;
            // South and any other value take the default branch.
            switch (side)
            {
                // West: two tiles right of the door's top-left and Door.Length tiles down, at its
                // bottom edge.
                case DoorType.West: return door + new Vector2(2 * TileSize, Door.Length * TileSize);
                // East: one tile left of the door, same height as the west case.
                case DoorType.East: return door + new Vector2(-TileSize, Door.Length * TileSize);
                // North: centred across the door and two tiles below it.
                case DoorType.North: return door + new Vector2(Door.Length * TileSize / 2, 2 * TileSize);
                default: return door + new Vector2(Door.Length * TileSize / 2, -TileSize / 2);
            }
        }

        public BossPortalState PortalState { [MethodImpl(MethodImplOptions.NoInlining)] get { return _portalState; } }

        /// <summary>
        /// The array itself, so callers share and may change the room's grid.
        /// </summary>
        public ColliderType[] Collisions { [MethodImpl(MethodImplOptions.NoInlining)] get { return _collisions; } }

        public SpecialTileObject[] SpecialTiles { [MethodImpl(MethodImplOptions.NoInlining)] get { return _specialTiles; } }

        /// <summary>
        /// The live array; it is replaced whenever a drop is added, so a held reference can go
        /// stale.
        /// </summary>
        public Drop[] Drops { [MethodImpl(MethodImplOptions.NoInlining)] get { return _drops; } }

        /// <summary>
        /// Null slots are skipped; dead drops do not count.
        /// </summary>
        public bool HasDrops { [MethodImpl(MethodImplOptions.NoInlining)] get { return Array.Exists(_drops, drop => drop != null && drop.IsAlive); } }

        /// <summary>
        /// The room's enemies in play: out of their spawners and alive
        /// </summary>
        public System.Collections.Generic.List<IEnemy> Enemies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A new list each call, so changing it does not affect the room.
                var enemies = new System.Collections.Generic.List<IEnemy>();
                ForEachEnemy((enemy, spawner) => enemies.Add(enemy));
                return enemies;
            }
        }
        #endregion

        #region Loading
        /// <summary>
        /// The tileset and the door sheet use the same texture id; the background has its own. Draw
        /// needs all three loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadAssets()
        {
            TextureManager.Instance.LoadTexture(_textureId, TextureType.Tileset);
            TextureManager.Instance.LoadTexture(_backgroundId, TextureType.Background);
            TextureManager.Instance.LoadTexture(_textureId, TextureType.Doors);
        }

        /// <summary>
        /// nonFreezedGameTime drives only the background and its blink, so they keep moving while
        /// gameTime is frozen; everything else uses gameTime.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime, float nonFreezedGameTime,
            int miniBossCount = 1, int beatenMiniBoss = 0)
        {
            _currentBackgroundFrameTime += nonFreezedGameTime;
            for (; _currentBackgroundFrameTime >= _backgroundFrameTime; _currentBackgroundFrameTime -= _backgroundFrameTime)
                _currentBackgroundFrame = (_currentBackgroundFrame + 1) % _backgroundFrameCount;
            // Blink time keeps adding up after the blink ends; BlinkBackground resets it.
            _currentHitBlinkFrameTime += nonFreezedGameTime;
            for (; _currentHitBlinkFrame > 0 && _currentHitBlinkFrameTime >= _hitBlinkFrameTime; _currentHitBlinkFrameTime -= _hitBlinkFrameTime)
                _currentHitBlinkFrame--;

            // Each door gets the mini boss counts and this room.
            for (int i = 0; i < _doors.Length; i++)
                _doors[i].Update(gameTime, _collisions, miniBossCount, beatenMiniBoss, this);
            // Special tiles learn whether the room is cleared, and get the tick-tock flag.
            foreach (var tile in _specialTiles)
                tile.Properties.Update(gameTime, IsRoomCleared, tile.Center, _updateTickTock);
            // Touching needs a player; without one the tiles just animate.
            if (Player.Instance != null)
                TouchSpecialTiles(Player.Instance);
            // Spawning runs before loot, so drops given when the room clears are updated in the
            // same frame.
            UpdateSpawns(gameTime);
            UpdateLoot(gameTime);
            UpdateBoss(gameTime);
            UpdateProps(gameTime);
        }

        /// <summary>
        /// The tiles the player's collider is on react, and traps hurt
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void TouchSpecialTiles(Player player)
        {
            foreach (var tile in _specialTiles)
            {
                var properties = tile.Properties;
                // The box is the tile object's own width and height from its properties, from its
                // top-left (X, Y) in pixels.
                if (!new Rectangle(tile.X, tile.Y, properties.ObjectWidth, properties.ObjectHeight).Intersects(player.Collider.Bounds))
                    continue;
                if (properties.IsTouchable)
                    properties.Touch(tile.Center);
                // A trap hits on every update the player overlaps it, pushed from the tile's
                // centre towards the player.
                if (properties.IsTrap)
                    player.Hit(new HitSource(HitSourceType.SpecialTile, properties.ID, null), Vector2.Normalize(player.Position - tile.Center));
            }
        }
        #endregion

        #region UpgradeUI
        /// <summary>
        /// Works only from Idle, so a tower in use or spent ignores it; the new _upgrades array is
        /// filled when the choice opens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivateUpgrade()
        {
            // The blood rises over the player, then the choice comes
            if (_upgradeTowerState != UpgradeTowerState.Idle)
                return;
            _upgrades = new UpgradeType[GameSettings.DefaultUpgradeCount];
            _upgradeTowerState = _upgradeBloodState = UpgradeTowerState.Activating;
            _currentBloodFrame = 0;
            SoundManager.PlayLevelSound(SoundEvent.AltarActivate);
        }

        /// <summary>
        /// Draining starts from at most frame 10, so however long the choice stayed open, the blood
        /// takes at most 10 tower frames (0.8 s) to drain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeactivateUpgrade()
        {
            _upgradeTowerState = _upgradeBloodState = UpgradeTowerState.Deactivating;
            _currentBloodFrame = Math.Min(_currentBloodFrame, _upgradeUIStartFrame);
        }
        #endregion

        #region Hub
        // Sink, in a sink room
        public const int SinkX = 152;
        public const int SinkY = 192;
        public const int SinkSize = 32;
        /// <summary>
        /// The meter is 8 px wide and SinkSize tall when full.
        /// </summary>
        public const int SinkMeterWidth = 8;

        /// <summary>
        /// Common texture of the props, each a row of _propFrames frames: NPC 32 x 32 at y 0, 32 and
        /// 64 (the NPCPartType rows: body, drone, asleep), computer 48 x 32 at y 96, stela 48 x 48 at
        /// y 128, sink 32 x 32 at y 176 with the skill stone at x 64; at y 208 the sink meter 8 x 32
        /// and the hub portal 16 x 16 at x 16
        /// </summary>
        public const int HubTextureId = 8;
        /// <summary>
        /// Most props loop 2 frames; the computer's glitch counts to a third step, which
        /// UpdateProps turns back to 0.
        /// </summary>
        private const int _propFrames = 2;
        private const int _npcPromptFrames = 8;
        /// <summary>
        /// Indexed by (int)NPCType, so the NPC types drawn must map to 0 to 4.
        /// </summary>
        private static readonly Color[] _npcColors = { Color.Gold, Color.LightGreen, Color.Pink, Color.Orange, Color.Violet };
        /// <summary>
        /// A Random of its own rather than Randomizer.Instance.Main, so these visual rolls leave
        /// the main random sequence untouched; all rooms share it.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// The sound each special tile rings, None where it is no bell; the bells the player is in
        /// </summary>
        private SoundEvent[] _hubBells = new SoundEvent[0];
        /// <summary>
        /// Bit i is set while the player overlaps special tile i, so a bell rings once on entering,
        /// not on every update.
        /// </summary>
        private int _touchedBells;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitHubBells()
        {
            // The hub's bells ring HubBell1 to HubBell26 in order, any bell beyond the blood bell
            _hubBells = new SoundEvent[_specialTiles.Length];
            // Only bell tiles count: tiles [bell, plain, bell] get HubBell1, None, HubBell2; the
            // 27th bell and any later one get HubBloodBell.
            for (int i = 0, bell = 0; i < _specialTiles.Length; i++)
                _hubBells[i] = !_specialTiles[i].Properties.IsBell ? SoundEvent.None : bell < 26 ? SoundEvent.HubBell1 + bell++ : SoundEvent.HubBloodBell;
            // A fresh start, so the first overlap rings.
            _touchedBells = 0;
        }

        /// <summary>
        /// The room's NPC and the area the player talks to it in: the hub's, the shop's merchant,
        /// the one before the boss, the one helping in a spawn room; None when it has none
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NPCType GetNPC(out Rectangle area)
        {
            var states = GameStates.Instance;
            // Left empty when the room has no NPC.
            area = Rectangle.Empty;
            // Checked in this order, the first match wins: hub, shop with a merchant Y of 0 or
            // more, the room before the boss with an NPC Y of 0 or more, then the help NPC.
            if (_type == RoomType.Hub)
                area = new Rectangle(HubNPCX, HubNPCY, HubNPCSize, HubNPCSize);
            else if (_type == RoomType.Shop && _shopNPCY >= 0)
                area = new Rectangle(ShopNPCX, _shopNPCY, ShopNPCSize, ShopNPCSize);
            else if (_type == RoomType.PreBoss && _bossNPCY >= 0)
                area = new Rectangle(BossNPCX, _bossNPCY, BossNPCSize, BossNPCSize);
            else if (_hasHelpNPC && states.ShouldHelpPlayer)
                area = new Rectangle(_spawnHelpNPCX, _spawnHelpNPCY, SpawnHelpNPCSize, SpawnHelpNPCSize);
            else
                return NPCType.None;
            // Any non-shop room with an NPC reports Help in a Spawn room and Hub otherwise, so the
            // NPC before the boss is typed Hub.
            if (_type != RoomType.Shop)
                return _type == RoomType.Spawn ? NPCType.Help : NPCType.Hub;
            // Merchant3 comes before Merchant2, and Merchant2 before the plain merchant.
            return states.CanMerchant3NPCTalk ? NPCType.Merchant3 : states.CanMerchant2NPCTalk ? NPCType.Merchant2 : NPCType.Merchant;
        }

        /// <summary>
        /// Where the computer, the stela and the sink stand, in pixels
        /// </summary>
        public Rectangle ComputerArea { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Rectangle(_computerX * TileSize, _computerY * TileSize, ComputerWidth * ColliderSize, ComputerHeight * ColliderSize); } }
        /// <summary>
        /// Position in tiles times 16, size in collider cells times 8: a stela is 48 x 48 px, a
        /// computer 48 x 32.
        /// </summary>
        public Rectangle StelaArea { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Rectangle(_stelaX * TileSize, _stelaY * TileSize, StelaWidth * ColliderSize, StelaHeight * ColliderSize); } }
        public Rectangle SinkArea { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Rectangle(SinkX, SinkY, SinkSize, SinkSize); } }

        /// <summary>
        /// The stela of the room: one for each world, the fifth for the last ones
        /// </summary>
        public MessageUIType StelaType { [MethodImpl(MethodImplOptions.NoInlining)] get { return MessageUIType.Stella1 + Math.Clamp(GameStates.Instance.Tileset / Level.StagesPerWorld, 0, 4); } }

        /// <summary>
        /// The props' animations, the computer's glitches, the sink's boiling, the bells the player
        /// walks into and the boss portal appearing
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateProps(float gameTime)
        {
            var states = GameStates.Instance;
            // Body and drone share a frame time but keep separate clocks.
            UIManager.Animate(gameTime, _NPCFrameTime, ref _currentNPCFrameTime, ref _currentNPCFrame, _propFrames);
            UIManager.Animate(gameTime, _NPCFrameTime, ref _currentNPCDroneFrameTime, ref _currentNPCDroneFrame, _propFrames);
            UIManager.Animate(gameTime, _currentNPCPromptFrame == 0 ? _npcPromptFirstFrameTime : _npcPromptFrameTime, ref _currentNPCPromptFrameTime, ref _currentNPCPromptFrame, _npcPromptFrames);
            UIManager.Animate(gameTime, _stelaFrameTime, ref _currentStelaFrameTime, ref _currentStelaFrame, _propFrames);
            UIManager.Animate(gameTime, _waterFrameTime, ref _currentWaterFrameTime, ref _currentWaterFrame, _propFrames);
            UIManager.Animate(gameTime, _sinkWaterFrameTime, ref _currentSinkWaterFrameTime, ref _currentSinkWaterFrame, _propFrames);
            UIManager.Animate(gameTime, _sinkMeterFrameTime, ref _currentSinkMeterFrameTime, ref _currentSinkMeterFrame, _propFrames);
            // The hub's computer is there once installed
            if (_type == RoomType.Hub)
                _isComputerAlive = _computerX >= 0 && states.HasInstalledComputer;
            // The countdown drops every update; at or below 0 the computer animates until its
            // frame reaches 2, which resets it to 0 and rolls a new wait.
            if ((_currentComputerTimeBeforeGlitch -= gameTime) <= 0f)
            {
                UIManager.Animate(gameTime, _computerFrameTime, ref _currentComputerFrameTime, ref _currentComputerFrame, _propFrames + 1);
                if (_currentComputerFrame == _propFrames)
                {
                    _currentComputerFrame = 0;
                    // A roll of 0.5 gives a 3 s wait; every wait falls between 1 and 5 s.
                    _currentComputerTimeBeforeGlitch = MathHelper.Lerp(_minComputerTimeBeforeGlitch, _maxComputerTimeBeforeGlitch, _random.NextFloat());
                }
            }
            // The fuller the sink, the more it boils
            if (_type == RoomType.Sink)
                for (_currentSinkBoilParitlceTime += gameTime; _currentSinkBoilParitlceTime >= _sinkBoilParticleTime; _currentSinkBoilParitlceTime -= _sinkBoilParticleTime)
                    if (_random.NextFloat() * states.SinkRequirement < states.CurrentSinkValue)
                        Level.SpawnParticle((int)ParticleType.Blood, new Vector2(SinkX + _random.NextFloat() * SinkSize, SinkY), -MathHelper.PiOver2);
            var player = Player.Instance;
            // Only tiles InitHubBells knows are checked, and none without a player.
            for (int i = 0; i < _hubBells.Length && player != null; i++)
            {
                var tile = _specialTiles[i];
                bool touching = _hubBells[i] != SoundEvent.None && new Rectangle(tile.X, tile.Y, tile.Properties.ObjectWidth, tile.Properties.ObjectHeight).Intersects(player.Collider.Bounds);
                // Rings only on the update the player enters the bell.
                if (touching && (_touchedBells & 1 << i) == 0)
                    SoundManager.PlayLevelSound(_hubBells[i]);
                _touchedBells = touching ? _touchedBells | 1 << i : _touchedBells & ~(1 << i);
            }
            // A Greed boss's stele touched is taken: the merchant reveals who he is, once
            for (int i = (_pickables?.Count ?? 0) - 1; i >= 0 && player != null; i--)
                if (PickableArea(_pickables[i].Position).Intersects(player.Collider.Bounds))
                {
                    // The loop runs backwards so RemoveAt does not skip the next item.
                    _pickables.RemoveAt(i);
                    SoundManager.PlayLevelSound(SoundEvent.SteleAccept);
                    if (!states.HasMetGreedBoss)
                        DialogManager.Instance.Open(DialogConversation.MerchantRevelation);
                }
            // Through the hub's portal to the first level
            if (_type == RoomType.Hub && player != null && player.Collider.Bounds.Intersects(new Rectangle(HubPortalX, _hubPortalY, HubPortalSize, HubPortalSize)))
            {
                SoundManager.PlayLevelSound(SoundEvent.HubPortalActivate);
                GameStates.Instance.ToNextLevel(false);
                Level.EnterLevel();
            }
        }

        /// <summary>
        /// Frames lie side by side, so the source moves right by frame times its width: frame 1 of
        /// a 32 px NPC starts at x 32. The area is in room pixels and is made screen-relative here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DrawProp(SpriteBatch spriteBatch, Texture2D texture, Rectangle area, Rectangle source, int frame, Vector2 scenePosition, Color color)
        {
            source.X += frame * source.Width;
            spriteBatch.Draw(texture, new Rectangle(area.X - (int)scenePosition.X, area.Y - (int)scenePosition.Y, area.Width, area.Height), source, color);
        }

        /// <summary>
        /// The NPC with its drone and, while the player stands by, its prompt; the computer, the
        /// stela (golden once found), the sink with its meter, the skill stone and the portals
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrawProps(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            var texture = TextureManager.Instance[HubTextureId, TextureType.Common];
            var states = GameStates.Instance;
            // GetNPC picks what to draw and gives the area used both for drawing and for the
            // prompt's overlap test.
            var npc = GetNPC(out var area);
            if (npc != NPCType.None)
            {
                // A hub NPC that cannot talk yet is drawn asleep.
                var part = npc == NPCType.Hub && !states.CanHubNPCTalk ? NPCPartType.Sleeping : NPCPartType.NPC;
                // The NPCPartType value picks the 32 px row; the colour comes from the NPC type.
                DrawProp(spriteBatch, texture, area, new Rectangle(0, (int)part * 32, 32, 32), _currentNPCFrame, scenePosition, _npcColors[(int)npc]);
                // The drone is drawn 16 px left and 24 px up of the NPC; the next offset moves the
                // area back before the overlap test.
                area.Offset(-16, -24);
                DrawProp(spriteBatch, texture, area, new Rectangle(0, (int)NPCPartType.Drone * 32, 32, 32), _currentNPCDroneFrame, scenePosition, Color.White);
                area.Offset(16, 24);
                if (Player.Instance != null && area.Intersects(Player.Instance.Collider.Bounds))
                {
                    // Hub and help prompts go by NPC type, then the pre-boss room by room type;
                    // anything else uses the shop's offsets.
                    var prompt = npc == NPCType.Hub ? new Point(HubNPCXPrompt, HubNPCYPrompt) : npc == NPCType.Help ? new Point(SpawnHelpNPCXPrompt, SpawnHelpNPCYPrompt)
                        : _type == RoomType.PreBoss ? new Point(BossNPCXPrompt, BossNPCYPrompt) : new Point(ShopNPCXPrompt, ShopNPCYPrompt);
                    // The prompt rises a pixel on frames where frame % 4 is 1, that is frames 1
                    // and 5 of 8.
                    UIManager.Instance.DrawControlPrompt(spriteBatch, OptionEntry.Up, area.X + prompt.X - (int)scenePosition.X, area.Y + prompt.Y - (_currentNPCPromptFrame % 4 == 1 ? 1 : 0) - (int)scenePosition.Y,
                        TextureManager.Instance.PromptColor, Color.White);
                }
            }
            if (_isComputerAlive)
                DrawProp(spriteBatch, texture, ComputerArea, new Rectangle(0, 96, 48, 32), _currentComputerFrame % _propFrames, scenePosition, Color.LightSkyBlue);
            if (_hasStela)
                DrawProp(spriteBatch, texture, StelaArea, new Rectangle(0, 128, 48, 48), _currentStelaFrame, scenePosition, states.IsStelaFound(StelaType) ? Color.Gold : Color.LightGray);
            for (int i = 0; i < (_pickables?.Count ?? 0); i++)
                DrawProp(spriteBatch, texture, PickableArea(_pickables[i].Position), new Rectangle(0, 128, 48, 48), _currentStelaFrame, scenePosition, Color.Gold);
            if (_type == RoomType.Sink)
            {
                DrawProp(spriteBatch, texture, SinkArea, new Rectangle(0, 176, 32, 32), _currentSinkWaterFrame, scenePosition, Color.IndianRed);
                // Fill in pixels, capped at full: 30 of 60 gives 32 * 30 / 60 = 16. Math.Max(1,
                // ...) keeps a requirement of 0 from dividing by zero.
                int fill = SinkSize * Math.Min(states.CurrentSinkValue, states.SinkRequirement) / Math.Max(1, states.SinkRequirement);
                // The bar sits 4 px right of the sink and grows up from its bottom, drawn from the
                // top fill rows of the meter frame.
                DrawProp(spriteBatch, texture, new Rectangle(SinkX + SinkSize + 4, SinkY + SinkSize - fill, SinkMeterWidth, fill), new Rectangle(0, 208, SinkMeterWidth, fill), 0, scenePosition, Color.Red);
            }
            if (_type == RoomType.Hub)
            {
                DrawProp(spriteBatch, texture, new Rectangle(HubSkillStoneX, HubSkillStoneY, HubSkillStoneSize, HubSkillStoneSize), new Rectangle(64, 176, 32, 32), 0, scenePosition, Color.MediumPurple);
                // The hub portal shares the water's frame counter.
                DrawProp(spriteBatch, texture, new Rectangle(HubPortalX, _hubPortalY, HubPortalSize, HubPortalSize), new Rectangle(16, 208, 16, 16), _currentWaterFrame, scenePosition, Color.Cyan);
            }
        }
        #endregion

        #region Drawings
        /// <summary>
        /// Two blink frames of 0.075 s tint the background for about 0.15 s: Hit light grey, LowHP
        /// red, any other gold.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BlinkBackground(BackgroundBlinkType blink = BackgroundBlinkType.Hit)
        {
            _blinkType = blink;
            _currentHitBlinkFrame = 2;
            _currentHitBlinkFrameTime = 0f;
        }

        /// <summary>
        /// What shows over the level's actors: the spawners about to bring enemies in
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawLevelOverlay(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            // Every spawner of every group is drawn, whether the room is fighting or not.
            foreach (var group in _spawners)
                foreach (var spawner in group)
                    spawner.Draw(spriteBatch, scenePosition);
        }

        /// <summary>
        /// Drawn after Draw: door overlays, drop tooltips, the upgrade choice while it is open, and
        /// the boss bar while the boss is out, alive and not hiding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawOverlay(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            for (int i = 0; i < _doors.Length; i++)
                _doors[i].DrawOverlay(spriteBatch, scenePosition, _textureId);
            foreach (var drop in _drops)
                drop.DrawTooltip(spriteBatch, scenePosition);
            if (_upgradeTowerState == UpgradeTowerState.Activated)
                UIManager.Instance.DrawUpgradeUI(spriteBatch, _upgrades, _selectedUpgrade, !_isMiniUpgrade);
            var boss = Boss;
            if (boss != null && boss.IsAlive && !boss.IsHiding)
                UIManager.Instance.DrawBossUI(spriteBatch, scenePosition, _currentBossTime, boss.CatalogID, boss.IsAltPhase, boss.Life / boss.InitialLife,
                    Player.Instance.SpecialSlashRemaining > 0);
        }

        /// <summary>
        /// The tower's blood: idle under the player, rising over the player while the tower works
        /// </summary>
        public bool ShouldDrawUpgradeBloodIdle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _upgradeBloodState == UpgradeTowerState.Idle; }
        }

        /// <summary>
        /// Deactivated and None draw no blood at all.
        /// </summary>
        public bool ShouldDrawUpgradeBloodActivating
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _upgradeBloodState == UpgradeTowerState.Activating || _upgradeBloodState == UpgradeTowerState.Activated || _upgradeBloodState == UpgradeTowerState.Deactivating; }
        }

        /// <summary>
        /// A pool at the tower's foot, rising frame by frame up the tower (over the player from
        /// _upgradeBloodPlayerDisappearFrame); loot sheet frames of 16 x 8 at (64, 40)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawUpgradeBlood(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            var tower = TowerBounds;
            // Height grows by a quarter of the tower per blood frame, at least one step, capped at
            // the tower's height, and is a quarter of that while idle. Full tower: 64 / 4 = 16 px
            // a frame, so frame 2 gives 32 px and frame 4 on gives 64; idle gives 16 / 4 = 4 px.
            int height = Math.Min(tower.Height, tower.Height / _upgradeBloodPlayerDisappearFrame * Math.Max(1, _currentBloodFrame)) / (ShouldDrawUpgradeBloodIdle ? 4 : 1);
            // The pool is 4 px wider than the tower on each side, bottom-aligned, and animates on
            // the tower's frame counter.
            spriteBatch.Draw(TextureManager.Instance[TextureManager.DropTextureId, TextureType.Common],
                new Rectangle(tower.X - 4 - (int)scenePosition.X, tower.Bottom - height - (int)scenePosition.Y, tower.Width + 8, height), new Rectangle(64 + _currentTowerFrame * 16, 40, 16, 8), Color.DarkRed * 0.9f);
        }

        /// <summary>
        /// The tower, the chest and the drops; loot sheet tower frames of 16 x 32 at (64, 0), chest
        /// frames of 12 x 8 at (64, 32)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawLoot(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            var texture = TextureManager.Instance[TextureManager.DropTextureId, TextureType.Common];
            var offset = new Point(-(int)scenePosition.X, -(int)scenePosition.Y);
            // The tower is drawn whenever one exists, grey once spent.
            if (_upgradeTowerState != UpgradeTowerState.None)
            {
                var tower = TowerBounds;
                tower.Offset(offset);
                spriteBatch.Draw(texture, tower, new Rectangle(64 + _currentTowerFrame * 16, 0, 16, 32), _upgradeTowerState == UpgradeTowerState.Deactivated ? Color.DimGray : Color.IndianRed);
            }
            if (_chestState != ChestState.None)
            {
                var chest = ChestArea;
                chest.Offset(offset);
                // Idle is gold, Opened dark gold, the rest orange-red; every state but Idle and
                // Opened steps through the frames.
                var color = _chestState == ChestState.Idle ? Color.Goldenrod : _chestState == ChestState.Opened ? Color.DarkGoldenrod : Color.OrangeRed;
                spriteBatch.Draw(texture, chest, new Rectangle(64 + (_chestState == ChestState.Idle || _chestState == ChestState.Opened ? 0 : _currentChestFrame) * 12, 32, 12, 8), color);
            }
            // Drops are drawn last, over the tower and chest.
            foreach (var drop in _drops)
                drop.Draw(spriteBatch, scenePosition);
        }

        /// <summary>
        /// drawTiles false leaves out tiles and special tiles; drawDoors defaults to true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition, bool drawTiles, bool drawDoors = true)
        {
            // The background sheet holds its frames side by side, each stretched over the room.
            var background = TextureManager.Instance[_backgroundId, TextureType.Background];
            // A sheet 41 x 336 = 13776 px wide gives frames of 336 px.
            int frameWidth = background.Width / _backgroundFrameCount;
            // The colour comes from the last BlinkBackground call and shows only while blink
            // frames remain.
            var blink = _blinkType == BackgroundBlinkType.Hit ? Color.LightGray : _blinkType == BackgroundBlinkType.LowHP ? Color.Red : Color.Gold;
            spriteBatch.Draw(background, new Rectangle((int)-scenePosition.X, (int)-scenePosition.Y, RoomTileWidth * TileSize, RoomTileHeight * TileSize),
                new Rectangle(_currentBackgroundFrame * frameWidth, 0, frameWidth, background.Height), _currentHitBlinkFrame > 0 ? blink : Color.White);
            if (drawTiles)
            {
                // Tile i sits at column i % 21, row i / 21: tile 44 is at (2, 2), that is (32, 32)
                // px.
                for (int i = 0; i < _tiles.Length; i++)
                    DrawTile(spriteBatch, _tiles[i], new Vector2(i % RoomTileWidth, i / RoomTileWidth) * TileSize - scenePosition);
                // Special tiles draw their current frame counted from StartTile, moved 1 px right
                // while shaking.
                foreach (var tile in _specialTiles)
                    DrawTile(spriteBatch, tile.StartTile + tile.Frame, new Vector2(tile.X + (tile.Properties.IsShaking ? 1 : 0), tile.Y) - scenePosition);
            }
            if (drawDoors)
                for (int i = 0; i < _doors.Length; i++)
                    _doors[i].Draw(spriteBatch, scenePosition, _textureId);
            DrawLoot(spriteBatch, scenePosition);
            // Frames of row 0 while Appearing, of row 1 (y 32) once Idle.
            if (_portalState == BossPortalState.Appearing || _portalState == BossPortalState.Idle)
                spriteBatch.Draw(TextureManager.Instance[_portalTextureId, TextureType.Common], new Rectangle(BossPortalX - (int)scenePosition.X, _bossPortalY - (int)scenePosition.Y, BossPortalWidth, BossPortalHeight),
                    new Rectangle(_currentPortalFrame * _portalFrameWidth, _portalState == BossPortalState.Idle ? _portalFrameHeight : 0, _portalFrameWidth, _portalFrameHeight), Color.White);
            // Props, then enemies, so enemies show over the room.
            DrawProps(spriteBatch, scenePosition);
            ForEachEnemy((enemy, spawner) => enemy.Draw(spriteBatch, scenePosition));
        }

        /// <summary>
        /// A tile of the room's tileset, whose sheet holds 16 x 16 tiles row by row; below 0, none
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawTile(SpriteBatch spriteBatch, int tile, Vector2 position)
        {
            var tileset = TextureManager.Instance[_textureId, TextureType.Tileset];
            // Columns come from the sheet's width: a 256 px sheet holds 16, so tile 35 is at
            // column 3, row 2.
            int columns = tileset.Width / TileSize;
            // A negative tile, such as a cleared door gap, draws nothing.
            if (tile >= 0)
                spriteBatch.Draw(tileset, position, new Rectangle(tile % columns * TileSize, tile / columns * TileSize, TileSize, TileSize), Color.White);
        }
        #endregion

        #region Input/Output
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(System.IO.BinaryReader reader, int id)
        {
            // Layout (little-endian): u8 RoomType, u8 ShopType, i32 texture id, i32 background id;
            // 4 x (i16 x, i16 y) door tiles West, East, North, South (x -1: no door there);
            // RoomTileWidth x RoomTileHeight i16 tiles, row by row (-1: none); RoomColliderWidth x
            // RoomColliderHeight i8 ColliderType, row by row; u8 special tile properties count, each
            // as SpecialTileProperties.Load reads; u8 special tile count, each u8 properties index,
            // i16 start tile, then as SpecialTileObject.Load reads; for each group (timed, wave,
            // boss phase, reinforcement) u8 count, each u8 EnemySize, u8 id, i16 x, i16 y px, u8
            // wave, f32 seconds before spawn; i16 hub portal Y, shop NPC Y, boss NPC Y, help NPC X,
            // help NPC Y, computer X, computer Y, stela X, stela Y, chest X, chest Y, boss portal Y
            // (px; -1: none); u8 flags: 1 help NPC, 2 don't export, 4 tick-tock.
            _roomId = id;
            _type = (RoomType)reader.ReadByte();
            _shopType = (ShopType)reader.ReadByte();
            _textureId = reader.ReadInt32();
            _backgroundId = reader.ReadInt32();
            // Side bit i follows the read order West, East, North, South.
            for (int i = 0; i < _doorPositions.Length; i++)
            {
                var position = new Point(reader.ReadInt16(), reader.ReadInt16());
                // A side is kept only when its X is not negative.
                if (position.X >= 0)
                {
                    _doorPositions[i] = position;
                    _doorType |= (DoorType)(1 << i);
                }
            }
            // Row by row, RoomTileWidth to a row.
            for (int i = 0; i < _tiles.Length; i++)
                _tiles[i] = reader.ReadInt16();
            for (int i = 0; i < _collisions.Length; i++)
                _collisions[i] = (ColliderType)reader.ReadSByte();
            // Properties are read first and shared: several special tiles can point at the same
            // properties object, and so share its state.
            var properties = new SpecialTileProperties[reader.ReadByte()];
            for (int i = 0; i < properties.Length; i++)
            {
                properties[i] = new SpecialTileProperties();
                properties[i].Load(reader);
            }
            _specialTiles = new SpecialTileObject[reader.ReadByte()];
            for (int i = 0; i < _specialTiles.Length; i++)
            {
                // The index must be below the properties count read above, or the lookup throws.
                var shared = properties[reader.ReadByte()];
                _specialTiles[i] = new SpecialTileObject { StartTile = reader.ReadInt16() };
                _specialTiles[i].Load(reader, shared);
            }
            for (int i = 0; i < _spawnSequences.Length; i++)
            {
                _spawnSequences[i] = new SpawnSequence[reader.ReadByte()];
                for (int j = 0; j < _spawnSequences[i].Length; j++)
                {
                    _spawnSequences[i][j] = new SpawnSequence((EnemySize)reader.ReadByte(), reader.ReadByte(),
                        new Vector2(reader.ReadInt16(), reader.ReadInt16()), reader.ReadByte(), reader.ReadSingle());
                    // Only group 1 sets _waveCount: waves 0 and 3 give 4, and the empty waves 1
                    // and 2 pass at once in UpdateSpawns.
                    if (i == 1)
                        _waveCount = Math.Max(_waveCount, _spawnSequences[i][j].Wave + 1);
                }
            }
            // Pixel values, -1 where the room has none.
            _hubPortalY = reader.ReadInt16();
            _shopNPCY = reader.ReadInt16();
            _bossNPCY = reader.ReadInt16();
            _spawnHelpNPCX = reader.ReadInt16();
            _spawnHelpNPCY = reader.ReadInt16();
            _computerX = reader.ReadInt16();
            _computerY = reader.ReadInt16();
            _stelaX = reader.ReadInt16();
            _stelaY = reader.ReadInt16();
            _chestX = reader.ReadInt16();
            _chestY = reader.ReadInt16();
            _bossPortalY = reader.ReadInt16();
            // A computer or stela exists when its X is not negative.
            _isComputerAlive = _computerX >= 0;
            _hasStela = _stelaX >= 0;
            int flags = reader.ReadByte();
            _hasHelpNPC = (flags & 1) != 0;
            _dontExport = (flags & 2) != 0;
            _updateTickTock = (flags & 4) != 0;
            // The tower is Idle only in Upgrade rooms; the chest is Idle only where a chest X was
            // given.
            _upgradeTowerState = _upgradeBloodState = _type == RoomType.Upgrade ? UpgradeTowerState.Idle : UpgradeTowerState.None;
            _chestState = _chestX >= 0 ? ChestState.Idle : ChestState.None;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetStats(ref int slash, ref float fury, ref int money)
        {
            // What the room's enemies give: one slash, their fury and their money each
            foreach (var group in _spawnSequences)
                foreach (var sequence in group)
                {
                    // Adds to what the caller passed in, so totals can span several rooms; every
                    // sequence of all four groups counts, spawned or not.
                    var enemy = EnemyCatalog.Instance[sequence.Size, sequence.Id];
                    slash++;
                    fury += enemy.Fury;
                    money += enemy.Money;
                }
        }
        #endregion

        /// <summary>
        /// Group 3, only sequences of the given wave (all of them for a negative wave), with an
        /// infinite time so every delay is met at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitReinforcementsWave(int wave, Vector2 playerPosition)
        {
            Spawn(3, wave, float.MaxValue, playerPosition);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearRoom()
        {
            // Sounds stop before the enemies go, spawners included.
            StopSounds();
            // The enemies left (the boss's reinforcements) blow up and go, unrewarded
            ForEachEnemy((enemy, spawner) =>
            {
                Level.SpawnParticle((int)ParticleType.EnemyExplosion, enemy.Position);
                // Still-spawning enemies are caught too, since the loop includes them; each
                // spawner is interrupted.
                enemy.InitGameplay(false, this, false);
                spawner.Interupt();
            }, true);
            // From here IsRoomCleared and AreReinforcementsCleared are true whatever remains.
            _isCleared = true;
        }

        public bool IsRoomCleared { [MethodImpl(MethodImplOptions.NoInlining)] get { return !HasUnfinishedEnenmies; } }

        public bool AreReinforcementsCleared
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isCleared || !Array.Exists(_reinforcementEnemies, enemy => enemy != null && enemy.IsAlive); }
        }

        /// <summary>
        /// Brings in, through their spawners, the group's enemies of the wave (any wave below 0)
        /// whose time has come
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Spawn(int group, int wave, float time, Vector2 playerPosition)
        {
            // A filled slot is never brought in again, so each sequence spawns once per room.
            var enemies = GroupEnemies(group);
            for (int i = 0; i < enemies.Length; i++)
            {
                var sequence = _spawnSequences[group][i];
                // Skipped when already filled, in another wave, or not yet due: a 3 s sequence
                // comes on the first call with a time of 3 or more.
                if (enemies[i] != null || (wave >= 0 && sequence.Wave != wave) || time < sequence.TimeBeforeSpawn)
                    continue;
                // Bosses come from BossCatalog as they are; other enemies are copies of the
                // catalogue entry.
                enemies[i] = sequence.Size == EnemySize.Boss ? BossCatalog.Instance[sequence.Id] : EnemyCatalog.Instance[sequence.Size, sequence.Id].Copy();
                // A boss loads its own assets; any other enemy in a MiniBoss room is reported to
                // GameStates.
                if (enemies[i].IsBoss)
                    enemies[i].LoadAssets();
                else if (_type == RoomType.MiniBoss)
                    GameStates.Instance.SpawnMiniBoss(sequence.Id);
                // Position in pixels from the room file, then gameplay init, then the spawner,
                // which holds the enemy until it is out.
                enemies[i].Position = sequence.Position;
                enemies[i].InitGameplay(true, this, true);
                _spawners[group][i].Init(enemies[i], playerPosition);
            }
        }

        /// <summary>
        /// 0 timed, 1 wave, 2 boss phase, any other value reinforcement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnemy[] GroupEnemies(int group) => group == 0 ? _timedSpawnEnemies : group == 1 ? _waveSpawnEnemies : group == 2 ? _bossPhaseEnemies : _reinforcementEnemies;

        /// <summary>
        /// Each enemy brought in and alive, with its spawner; those still in their spawner too
        /// when withSpawning
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ForEachEnemy(Action<IEnemy, Spawner> action, bool withSpawning = false)
        {
            // Null slots and dead enemies are always skipped; withSpawning decides only about
            // those still in their spawner.
            for (int group = 0; group < _spawnSequences.Length; group++)
            {
                var enemies = GroupEnemies(group);
                for (int i = 0; i < enemies.Length; i++)
                    if (enemies[i] != null && enemies[i].IsAlive && (withSpawning || !_spawners[group][i].IsAlive))
                        action(enemies[i], _spawners[group][i]);
            }
        }

        /// <summary>
        /// Timed spawns come with the time in the room; each wave comes once the one before is
        /// beaten; the doors open once all are
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateSpawns(float gameTime)
        {
            if (!_isFighting)
                return;
            // Handled once: _isFighting goes false, so these rewards are not given again.
            if (IsRoomCleared)
            {
                _isFighting = false;
                UnlockDoors();
                GameStates.Instance.VisitRoom();
                // A mini boss room gives its weapon and mini tower; a boss room waits for
                // OpenPortal.
                if (_type == RoomType.MiniBoss)
                    GenerateMiniBossDrops();
                // A room may give a drop; a boss room gives its own, a challenge room pays out of its chest
                else if (_type != RoomType.Boss && _chestState == ChestState.None)
                    GenerateRandomDrops();
                return;
            }
            // A fighting room expects a player to exist.
            var playerPosition = Player.Instance.Position;
            _currentRoomTime += gameTime;
            _currentWaveTime += gameTime;
            // Timed spawns ignore waves (-1); wave spawns take only the current wave.
            Spawn(0, -1, _currentRoomTime, playerPosition);
            Spawn(1, _currentWave, _currentWaveTime, playerPosition);
            foreach (var group in _spawners)
                foreach (var spawner in group)
                    spawner.Update(gameTime, playerPosition);
            // Only enemies out of their spawners are updated.
            ForEachEnemy((enemy, spawner) => enemy.Update(gameTime, Player.Instance, this));
            // Starts as beaten while waves remain; any sequence of the current wave not yet
            // spawned or still alive cancels it. Wave 1 with three enemies, two dead and one
            // alive, is not beaten.
            bool waveBeaten = _currentWave < _waveCount;
            for (int i = 0; i < _waveSpawnEnemies.Length; i++)
                if (_spawnSequences[1][i].Wave == _currentWave && (_waveSpawnEnemies[i] == null || _waveSpawnEnemies[i].IsAlive))
                    waveBeaten = false;
            if (waveBeaten)
            {
                // The tutorial hears which wave finished; the next wave's clock restarts at 0.
                TutorialManager.Instance.FinishWave(_currentWave);
                _currentWave++;
                _currentWaveTime = 0f;
            }
        }

        /// <summary>
        /// Only the door on _bossDoorType's side gets the boss lock, with the mini boss count and
        /// the colliders.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitBossDoor(int miniBossCount)
        {
            for (int i = 0; i < _doors.Length; i++)
                if (_doors[i].Type == _bossDoorType)
                    _doors[i].SetBossLock(miniBossCount, _collisions);
        }

        /// <summary>
        /// The door to the boss room; the level sets it on the room before the boss
        /// </summary>
        public DoorType BossDoorType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _bossDoorType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _bossDoorType = value; }
        }

        /// <summary>
        /// Sealed doors are left as they are; Close gets true as its second argument for every door
        /// but the entrance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseDoors(DoorType entrance, bool locked)
        {
            // The door the player came through closes behind them; the others are shut already.
            for (int i = 0; i < _doors.Length; i++)
                if (!_doors[i].IsSealed)
                    _doors[i].Close(locked, _doors[i].Type != entrance, _collisions);
        }

        /// <summary>
        /// Called on entering: unseals the doors named in unsealedDoors and clears their wall
        /// tiles, resets special tile animations, then either locks the doors to fight or opens
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(DoorType entrance, DoorType unsealedDoors, bool hasClearedLevel)
        {
            for (int i = 0; i < _doors.Length; i++)
                if (_doors[i].IsSealed && (unsealedDoors & _doors[i].Type) != 0)
                {
                    _doors[i].Unseal();
                    ClearDoorTiles(_doors[i]);
                }
            foreach (var tile in _specialTiles)
                tile.Properties.ResetAnimation();
            // A challenge room fights once its chest's challenge is taken
            _isFighting = !hasClearedLevel && !IsRoomCleared && _chestState != ChestState.Idle;
            // Shop offers are put out again on every entry, fought or not.
            if (_type == RoomType.Shop)
                InitShop();
            if (_isFighting)
                CloseDoors(entrance, true);
            // In the tutorial, the way on stays shut until the room's lesson is done
            else
                for (int i = 0; i < _doors.Length; i++)
                    if (TutorialManager.Instance.RoomFinished || _doors[i].Type != DoorType.East)
                        _doors[i].Open(true);
                    else
                        _doors[i].Close(false, true, _collisions);
        }

        /// <summary>
        /// Offers come 0.1 s apart, 0, 0.1 and 0.2 s for three; taken ones are skipped but keep
        /// their slot's delay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitShop()
        {
            // The offers left appear one after the other
            for (int i = 0; i < _drops.Length; i++)
                if (_drops[i].IsAlive)
                    _drops[i].SpawnShop(i * 0.1f);
        }

        /// <summary>
        /// Tile coordinates, as ComputerArea multiplies them by TileSize; the computer shows at
        /// once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetComputerPosition(int x, int y)
        {
            _computerX = x;
            _computerY = y;
            _isComputerAlive = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveComputer()
        {
            _isComputerAlive = false;
        }

        /// <summary>
        /// Tile coordinates, as StelaArea multiplies them by TileSize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStelaPosition(int x, int y)
        {
            _stelaX = x;
            _stelaY = y;
            _hasStela = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveStela()
        {
            _hasStela = false;
        }

        /// <summary>
        /// A pickable placed in the room, taken on touch
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPickable(PickableType type, Vector2 position) => (_pickables ??= new System.Collections.Generic.List<(PickableType, Vector2)>()).Add((type, position));

        /// <summary>
        /// A 16 x 16 box centred on the position: (100, 50) gives (92, 42, 16, 16).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Rectangle PickableArea(Vector2 position) => new Rectangle((int)position.X - 8, (int)position.Y - 8, 16, 16);

        public bool HasStela { [MethodImpl(MethodImplOptions.NoInlining)] get { return _hasStela; } }

        public int StelaX { [MethodImpl(MethodImplOptions.NoInlining)] get { return _stelaX; } }

        public int StelaY { [MethodImpl(MethodImplOptions.NoInlining)] get { return _stelaY; } }

        public bool HasComputer { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isComputerAlive; } }

        public int ComputerX { [MethodImpl(MethodImplOptions.NoInlining)] get { return _computerX; } }

        public int ComputerY { [MethodImpl(MethodImplOptions.NoInlining)] get { return _computerY; } }

        /// <summary>
        /// Removes the computer with no sound or particles, unlike DestroyComputer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ForceDestoryComputer()
        {
            _isComputerAlive = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DestroyComputer(Vector2 attackDirection)
        {
            // The screen bursts in pieces along the attack
            if (!_isComputerAlive)
                return;
            _isComputerAlive = false;
            SoundManager.PlayLevelSound(SoundEvent.ComputerError);
            // Centre in pixels, the tile origin plus half of 48 x 32: a computer at tile (2, 3)
            // gives (32 + 24, 48 + 16) = (56, 64).
            var center = new Vector2(_computerX * TileSize + ComputerWidth * ColliderSize / 2, _computerY * TileSize + ComputerHeight * ColliderSize / 2);
            // The burst points along the attack direction's angle, in radians.
            Level.SpawnParticle((int)ParticleType.SmashThrough, center, (float)Math.Atan2(attackDirection.Y, attackDirection.X));
        }

        public int ChestX { [MethodImpl(MethodImplOptions.NoInlining)] get { return _chestX; } }

        public int ChestY { [MethodImpl(MethodImplOptions.NoInlining)] get { return _chestY; } }

        /// <summary>
        /// An Idle chest that exists; after StartChallenge this is false, so the challenge starts
        /// once.
        /// </summary>
        public bool HasActivableChest { [MethodImpl(MethodImplOptions.NoInlining)] get { return _chestX >= 0 && _chestState == ChestState.Idle; } }

        /// <summary>
        /// The chest, in pixels
        /// </summary>
        public Rectangle ChestArea { [MethodImpl(MethodImplOptions.NoInlining)] get { return new Rectangle(_chestX * TileSize, _chestY * TileSize, ChestWidth * TileSize, ChestHeight * TileSize); } }

        /// <summary>
        /// The player takes the chest's challenge: the doors lock and the room's waves come
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartChallenge()
        {
            if (!HasActivableChest)
                return;
            _chestState = ChestState.Activating;
            _currentChestFrame = 0;
            GameStates.Instance.SetHasEnteredAChallenge();
            SoundManager.PlayLevelSound(SoundEvent.ChallengeAccept);
            _isFighting = true;
            // DoorType.None as the entrance, so no door counts as the one entered by.
            CloseDoors(DoorType.None, true);
        }

        /// <summary>
        /// The challenge met, the chest opens: the money of the room's enemies, and items to pick
        /// one from
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndChallenge()
        {
            _chestState = ChestState.Opening;
            _currentChestFrame = 0;
            int slash = 0, money = 0;
            float fury = 0f;
            // The money of every spawn sequence in the room becomes the chest's payout, poured out
            // coin by coin by UpdateLoot.
            GetStats(ref slash, ref fury, ref money);
            _challengeMoneyToDrop = money;
            _currentTotalChallengeMoneyTime = 0f;
            SoundManager.PlayLevelSound(SoundEvent.ChallengeComplete);
            Level.SpawnParticle((int)ParticleType.ChestOpen, ChestArea.Center.ToVector2());
            // The items come out with the opening, before the money.
            GenerateChallengeDrops();
        }

        /// <summary>
        /// A coin out of the chest, the biggest the money left to give allows (that much at once
        /// when given)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DropMoney(int moneyAmount = 0)
        {
            int[] values = MoneyManager.Instance.MoneyValue;
            int amount = moneyAmount > 0 ? moneyAmount : _challengeMoneyToDrop;
            // Takes the highest coin value not above the amount, scanning down from the last
            // index, with ascending values: with [1, 5, 10] and 12 left it drops a 10 and leaves
            // 2, then a 1.
            int type = values.Length - 1;
            while (type > 0 && values[type] > amount)
                type--;
            // Below the smallest value it still drops the smallest coin, and the clamp keeps what
            // is left from going under 0.
            _challengeMoneyToDrop = Math.Max(0, _challengeMoneyToDrop - values[type]);
            // Sways up to 0.6 rad either side of straight up, 20 rad a second of total time, so
            // coins fan from side to side.
            float angle = -MathHelper.PiOver2 + (float)Math.Sin(_currentTotalChallengeMoneyTime * 20f) * 0.6f;
            MoneyManager.Instance.Pool.Add(type, ChestArea.Center.ToVector2(), new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)));
        }

        public bool HasHelpNPC { [MethodImpl(MethodImplOptions.NoInlining)] get { return _hasHelpNPC; } }

        /// <summary>
        /// Silences every spawner, every enemy including those still spawning, and every special
        /// tile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopSounds()
        {
            foreach (var group in _spawners)
                foreach (var spawner in group)
                    spawner.StopSounds();
            ForEachEnemy((enemy, spawner) => enemy.StopSounds(), true);
            foreach (var tile in _specialTiles)
                tile.Properties.StopSounds();
        }

        /// <summary>
        /// Called when the room clears; opens every door with false where Init passes true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnlockDoors()
        {
            for (int i = 0; i < _doors.Length; i++)
                _doors[i].Open(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenPortal()
        {
            // After the last boss the end message comes instead; the tutorial's portal comes with nothing
            if (Level.Tileset != GameSettings.TutorialTileset)
                GenerateBossDrops();
            // Stage 23 is the last: the end message comes 2 s later instead of a portal; any other
            // stage gets the portal 2.5 s later.
            if (GameStates.Instance.Tileset == _lastStage)
                _currentTimeBeforeEnding = _timeBeforeEnding;
            else
            {
                _portalState = BossPortalState.PreAppearing;
                _currentPortalFrameTime = _portalTimeBeforeAppearing;
            }
        }

        /// <summary>
        /// The room's boss, out of its spawner: a timed spawn of the boss room
        /// </summary>
        public Boss Boss
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The boss is a timed spawn; null while its slot is empty or its spawner still
                // holds it.
                int i = Array.FindIndex(_timedSpawnEnemies, enemy => enemy is Boss);
                return i < 0 || _spawners[0][i].IsAlive ? null : (Boss)_timedSpawnEnemies[i];
            }
        }

        /// <summary>
        /// The boss, hidden, gets its music and shows up at its times; beaten, the portal appears
        /// and takes the player to the next level, or after the last boss the end message asks
        /// for the ending and its outro plays
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateBoss(float gameTime)
        {
            var boss = Boss;
            if (boss != null && boss.IsAlive)
            {
                // The clock restarts at 0 whenever IsHiding changes, so it times how long the boss
                // has been hidden or shown.
                _currentBossTime = boss.IsHiding == _isBossHiding ? _currentBossTime + gameTime : 0f;
                _isBossHiding = boss.IsHiding;
                var music = GameSettings.Instance.BossMusic[boss.CatalogID];
                // Music starts after MusicStartTime of hiding, unless it already plays.
                if (_isBossHiding && _currentBossTime >= boss.MusicStartTime && Level.CurrentMusic != music)
                    Level.PlayMusic(music);
                // After TimeBeforeBossUIAppears of hiding the boss is made to appear.
                if (_isBossHiding && _currentBossTime >= boss.TimeBeforeBossUIAppears)
                    boss.ForceAppear();
            }

            // PreAppearing counts 2.5 s down; Appearing plays 4 frames of 0.08 s, then the portal
            // loops them as Idle.
            if (_portalState == BossPortalState.PreAppearing && (_currentPortalFrameTime -= gameTime) <= 0f)
                _portalState = BossPortalState.Appearing;
            else if (_portalState == BossPortalState.Appearing || _portalState == BossPortalState.Idle)
                for (_currentPortalFrameTime += gameTime; _currentPortalFrameTime >= _portalFrameTime; _currentPortalFrameTime -= _portalFrameTime)
                    if (++_currentPortalFrame == _portalFrameCount)
                    {
                        _currentPortalFrame = 0;
                        _portalState = BossPortalState.Idle;
                    }
            // The tutorial's portal once the way out is taught: the game starts
            if (_portalState == BossPortalState.Idle && TutorialManager.Instance.CanExit && Player.Instance.Collider.Bounds.Intersects(new Rectangle(BossPortalX, _bossPortalY, BossPortalWidth, BossPortalHeight)))
            {
                // Taking the tutorial's portal marks the game as started; any portal leads on to
                // the next level.
                if (Level.Tileset == GameSettings.TutorialTileset)
                    GameStates.Instance.SetHasStartedGame();
                GameStates.Instance.ToNextLevel(false);
                Level.EnterLevel();
            }

            // Counts 2 s down; at 0 the message pops once, End2Message with five stelae or more
            // found, and input is read on later updates.
            if (_currentTimeBeforeEnding > 0f && (_currentTimeBeforeEnding -= gameTime) <= 0f)
            {
                UIManager.Instance.PopMessageUI(GameStates.Instance.StelaFound >= 5 ? MessageUIType.End2Message : MessageUIType.EndMessage);
                _hasAskedEnding = true;
            }
            else if (_hasAskedEnding)
                AnswerEnding();
        }

        /// <summary>
        /// Left takes the first choice and Right the second, as a click (slash) on a lit choice
        /// does; a slash goes on from a message with none. The truth refused, the judgement
        /// comes; its choices are the endings A and B, the truth's is C.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void AnswerEnding()
        {
            var ui = UIManager.Instance;
            var input = InputManager.Instance.PlayerDevice;
            // A slash on a highlighted choice counts as that choice.
            bool next = input.IsActionPressed(OptionEntry.Slash);
            bool first = input.IsActionPressed(OptionEntry.Left) || next && ui.IsMessageSelectHighlighted;
            bool second = input.IsActionPressed(OptionEntry.Right) || next && ui.IsMessageCancelHighlighted;
            // Input is ignored while no message shows or while it fades out.
            if (!ui.IsMessageVisible || ui.IsMessageUIFadingOut)
                return;
            switch (ui.MessageUIType)
            {
                case MessageUIType.EndMessage:
                    if (first || second)
                        ui.PopMessageUI(first ? MessageUIType.EndMessageChoiceA : MessageUIType.EndMessageChoiceB);
                    break;
                case MessageUIType.End2MessageBis:
                    if (first || second)
                        ui.PopMessageUI(first ? MessageUIType.End2MessageChoiceA : MessageUIType.End2MessageChoiceB);
                    break;
                // End2Message goes on to End2MessageBis; End2MessageChoiceB goes back to
                // EndMessage, whose choices lead to A or B.
                case MessageUIType.End2Message:
                case MessageUIType.End2MessageChoiceB:
                    if (next)
                        ui.PopMessageUI(ui.MessageUIType == MessageUIType.End2Message ? MessageUIType.End2MessageBis : MessageUIType.EndMessage);
                    break;
                default:
                    if (!next)
                        break;
                    // EndMessageChoiceB gives ending B, End2MessageChoiceA gives C, any other
                    // message reaching here gives A.
                    var ending = ui.MessageUIType == MessageUIType.EndMessageChoiceB ? EndingType.B : ui.MessageUIType == MessageUIType.End2MessageChoiceA ? EndingType.C : EndingType.A;
                    GameStates.Instance.SetEnding(ending);
                    ui.ForceUnavailable();
                    // Cleared so UpdateBoss stops passing input here once the outro is asked for.
                    _hasAskedEnding = false;
                    OutroManager.Instance.Reset(ending);
                    GameMain.Instance.RequestScreen(ScreenType.Outro);
                    break;
            }
        }

        /// <summary>
        /// Locked means a door shows red, closed or closing.
        /// </summary>
        public bool IsLocked { [MethodImpl(MethodImplOptions.NoInlining)] get { return Array.Exists(_doors, door => door.State == DoorState.ClosedRed || door.State == DoorState.ClosingBlinkingRed); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShakeDoorSeal()
        {
            for (int i = 0; i < _doors.Length; i++)
                if (_doors[i].IsSealed)
                    _doors[i].ShakeSeal();
        }

        /// <summary>
        /// A player attack reaching a sealed or locked door hits it
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckDoorCollision(Vector2 position, float radius, PlayerAttackType attack, float damage)
        {
            for (int i = 0; i < _doors.Length; i++)
            {
                bool across = _doors[i].Type == DoorType.North || _doors[i].Type == DoorType.South;
                // The door's box in pixels: one tile thick and Door.Length tiles long, along a row
                // for north and south doors.
                var size = new Vector2(across ? Door.Length : 1, across ? 1 : Door.Length) * TileSize;
                var door = new Vector2(_doors[i].Position.X, _doors[i].Position.Y) * TileSize;
                // Distance from the attack centre to the nearest point of the box, a circle
                // against box test; a centre inside the box gives 0.
                if (Vector2.Distance(position, Vector2.Clamp(position, door, door + size)) > radius)
                    continue;
                // Read before Hit, which may change it; a sealed door that is hit gets its wall
                // tiles cleared.
                bool wasSealed = _doors[i].IsSealed;
                _doors[i].Hit();
                if (wasSealed)
                    ClearDoorTiles(_doors[i]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TouchAllSpecialTiles()
        {
            foreach (var tile in _specialTiles)
                tile.Properties.Touch(tile.Center);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Room()
        {
        }
    }
}
