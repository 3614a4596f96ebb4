using System;
using System.Runtime.CompilerServices;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
    /// <summary>
    /// One room: tile and collision layout, enemy groups, drops, doors and the animated props it
    /// may hold. The public constants are shared by every room.
    /// </summary>
    sealed class Room
    {
        #region Constants
        /// <summary>
        /// At 16 per tile a room spans 21 * 16 = 336 by 15 * 16 = 240.
        /// </summary>
        public const int TileSize = 16;
        public const int RoomTileWidth = 21;
        public const int RoomTileHeight = 15;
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
        private int _roomId;
        private int _textureId;
        private int _backgroundId;
        private short[] _tiles;
        private ColliderType[] _collisions;
        private SpecialTileObject[] _specialTiles;

        private RoomType _type;
        private ShopType _shopType;
        private RoomDifficulty _difficulty;

        private int _currentHitBlinkFrame;
        /// <summary>
        /// At 0.075 s per frame the hit blink runs at about 13 frames a second.
        /// </summary>
        private const float _hitBlinkFrameTime = 0.075f;
        private float _currentHitBlinkFrameTime;

        // Enemies
        private IEnemy[] _timedSpawnEnemies;
        private IEnemy[] _waveSpawnEnemies;
        private IEnemy[] _bossPhaseEnemies;
        private IEnemy[] _reinforcementEnemies;

        private Drop[] _drops;

        // Background and forgeground
        private const float _backgroundFrameTime = 0.05f;
        private float _currentBackgroundFrameTime;
        /// <summary>
        /// 41 frames at 0.05 s each loop the background every 41 * 0.05 = 2.05 s.
        /// </summary>
        private const int _backgroundFrameCount = 41;
        private int _currentBackgroundFrame;

        // Upgrade tower
        public const int UpgradeTowerX = 140;
        public const int UpgradeTowerY = 128;
        public const int MiniUpgradeTowerX = 60;
        public const int MiniUpgradeTowerY = 200;
        private const float _upgradeFrameTime = 0.08f;

        private UpgradeTowerState _upgradeTowerState;
        private float _currentTowerFrameTime;
        private int _currentTowerFrame;

        private UpgradeTowerState _upgradeBloodState;
        private float _currentBloodFrameTime;
        private int _currentBloodFrame;
        /// <summary>
        /// These are frame indices in the blood animation, not times. The player disappears at
        /// frame 4, six frames before the upgrade UI starts at frame 10.
        /// </summary>
        private const int _upgradeBloodPlayerDisappearFrame = 4;
        private const int _upgradeUIStartFrame = 10;

        // Hub portal
        public const int HubPortalX = 167;
        private int _hubPortalY;
        public int HubPortalY { [MethodImpl(MethodImplOptions.NoInlining)] get; }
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
        /// <summary>
        /// One boil particle every 0.02 s, so at most 50 a second.
        /// </summary>
        private const float _sinkBoilParticleTime = 0.02f;
        private float _currentSinkBoilParitlceTime;

        // NPCs
        private int _currentNPCFrame;
        private int _currentNPCDroneFrame;
        private const float _NPCFrameTime = 0.1f;
        private float _currentNPCFrameTime;
        private float _currentNPCDroneFrameTime;
        /// <summary>
        /// The prompt holds its first frame for 2 s, then advances every 0.05 s, so the first frame
        /// lasts 40 times as long as the others.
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
        public int ShopNPCY { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public const int ShopNPCSize = 32;
        // Boss npc
        public const int BossNPCXPrompt = 16;
        public const int BossNPCYPrompt = -16;
        /// <summary>
        /// Same check for the boss NPC: 152 + 32 / 2 = 168, the room's horizontal middle.
        /// </summary>
        public const int BossNPCX = 152;
        public int BossNPCY { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public const int BossNPCSize = 32;
        // Help npc
        public const int SpawnHelpNPCXPrompt = 16;
        public const int SpawnHelpNPCYPrompt = -4;
        public int SpawnHelpNPCX { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public int SpawnHelpNPCY { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public const int SpawnHelpNPCSize = 32;
        private bool _hasHelpNPC;

        // Computer
        public const int ComputerWidth = 6;
        public const int ComputerHeight = 4;
        private int _computerX;
        private int _computerY;
        private bool _isComputerAlive;
        private const float _computerFrameTime = 0.05f;
        private float _currentComputerFrameTime;
        private int _currentComputerFrame;
        private float _currentComputerTimeBeforeGlitch;
        /// <summary>
        /// Bounds, in seconds, on the wait before the computer's next glitch: never under 1 s nor
        /// over 5 s.
        /// </summary>
        private const float _minComputerTimeBeforeGlitch = 1.0f;
        private const float _maxComputerTimeBeforeGlitch = 5.0f;

        // Mage stone
        public const int StelaWidth = 6;
        public const int StelaHeight = 6;
        private int _stelaX;
        private int _stelaY;
        private const float _stelaFrameTime = 0.08f;
        private float _currentStelaFrameTime;
        private int _currentStelaFrame;

        // Chest
        public const int ChestWidth = 3;
        public const int ChestHeight = 2;
        private int _chestX;
        private int _chestY;
        private ChestState _chestState;
        private const float _chestFrameTime = 0.05f;
        private float _currentChestFrameTime;
        private int _currentChestFrame;
        private int _challengeMoneyToDrop;
        /// <summary>
        /// Challenge money is released one step every 0.02 s, 50 steps a second, until
        /// _challengeMoneyToDrop is used up.
        /// </summary>
        private const float _challengeMoneyTime = 0.02f;
        private float _currentChallengeMoneyTime;
        private float _currentTotalChallengeMoneyTime;

        // Boss beaten
        private const float _timeBeforeEnding = 2f;
        private float _currentTimeBeforeEnding;
        private bool _hasAskedEnding;

        // Portail
        private int _currentPortalFrame;
        private BossPortalState _portalState;
        private const float _portalFrameTime = 0.08f;
        private float _currentPortalFrameTime;
        /// <summary>
        /// The portal waits 2.5 s before it starts to appear, then animates at 0.08 s per frame.
        /// </summary>
        private const float _portalTimeBeforeAppearing = 2.5f;
        /// <summary>
        /// If X is the left edge, 120 + 96 / 2 = 168 puts the portal's centre in the middle of the
        /// 336-wide room.
        /// </summary>
        public const int BossPortalWidth = 96;
        public const int BossPortalHeight = 128;
        public const int BossPortalX = 120;
        private int _bossPortalY;
        public int BossPortalY { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        // Separated flags
        private bool _dontExport;
        private bool _updateTickTock;
        #endregion

        #region Debug
        public bool DontExport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }
        #endregion

        #region Specs
        private bool HasUnfinishedEnenmies { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        /// <summary>
        /// Centre of a tile of the room, in pixels
        /// </summary>
        public Vector2 TileToPosition(int tileX, int tileY) => new Vector2(tileX * TileSize + TileSize / 2, tileY * TileSize + TileSize / 2);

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
            set { }
        }
        public int Id { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public RoomDifficulty Difficulty { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public UpgradeTowerState UpgradeState { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        #endregion

        #region Upgrading
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SpawnMiniUpgrade()
        {
        }

        public bool HasHarderWaves { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool HasHarderEnemies { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        public bool HasEasierWaves { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitEnemyDifficulty(RoomDifficulty difficulty)
        {
        }
        #endregion

        #region Drops
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RestoreDrops(DropRunState state)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateSecret(bool speedrun)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateShop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateHelpDrops()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateBonusDrops()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateHPAssistDrops()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateChallengeDrops()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateRandomDrops()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateMiniBossDrops()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GenerateBossDrops()
        {
        }
        #endregion

        #region Constructors
        /// <summary>
        /// With no arguments the room uses texture 0, background 0 and ColliderType.Empty as the
        /// default collider.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Room(int textureId = 0, int backgroundId = 0, ColliderType defaultCollider = ColliderType.Empty)
        {
        }
        #endregion

        #region Properties
        public Point NorthDoorPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public Point SouthDoorPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public Point EastDoorPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public Point WestDoorPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public int TextureId { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public int BackgroundId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { }
        }

        public DoorType DoorType { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public BossPortalState PortalState { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public ColliderType[] Collisions { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public SpecialTileObject[] SpecialTiles { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public Drop[] Drops { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool HasDrops { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// The enemies in the room not yet done with
        /// </summary>
        public System.Collections.Generic.IEnumerable<IEnemy> Enemies
        {
            get
            {
                foreach (IEnemy[] enemies in new[] { _timedSpawnEnemies, _waveSpawnEnemies, _bossPhaseEnemies, _reinforcementEnemies })
                    if (enemies != null)
                        foreach (IEnemy enemy in enemies)
                            if (enemy != null && !enemy.IsDisposed)
                                yield return enemy;
            }
        }
        #endregion

        #region Loading
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadAssets()
        {
        }

        /// <summary>
        /// With no counts passed, Update assumes one mini-boss and none beaten.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime, float nonFreezedGameTime,
            int miniBossCount = 1, int beatenMiniBoss = 0)
        {
        }
        #endregion

        #region UpgradeUI
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivateUpgrade()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeactivateUpgrade()
        {
        }
        #endregion

        #region Hub
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitHubBells()
        {
        }
        #endregion

        #region Drawings
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BlinkBackground(BackgroundBlinkType blink = BackgroundBlinkType.Hit)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawLevelOverlay(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawOverlay(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
        }

        public bool ShouldDrawUpgradeBloodIdle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool ShouldDrawUpgradeBloodActivating
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DrawUpgradeBlood(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition, bool drawTiles, bool drawDoors = true)
        {
        }
        #endregion

        #region Input/Output
        /// <summary>
        /// BinaryReader reads from its current position, so the stream must sit at the start of
        /// this room's data; the next room's data follows wherever this call stops reading.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(System.IO.BinaryReader reader, int id)
        {
        }

        /// <summary>
        /// ref arguments must be assigned before the call, and the method may read them as well as
        /// write them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetStats(ref int slash, ref float fury, ref int money)
        {
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitReinforcementsWave(int wave, Vector2 playerPosition)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearRoom()
        {
        }

        public bool IsRoomCleared { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool AreReinforcementsCleared { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitBossDoor(int miniBossCount)
        {
        }

        public DoorType BossDoorType { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void CloseDoors(DoorType entrance, bool locked)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(DoorType entrance, DoorType unsealedDoors, bool hasClearedLevel)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitShop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetComputerPosition(int x, int y)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveComputer()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStelaPosition(int x, int y)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveStela()
        {
        }

        public bool HasStela { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public int StelaX { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public int StelaY { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool HasComputer { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public int ComputerX { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public int ComputerY { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ForceDestoryComputer()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DestroyComputer(Vector2 attackDirection)
        {
        }

        public int ChestX { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public int ChestY { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public bool HasActivableChest { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartChallenge()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndChallenge()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void DropMoney(int moneyAmount = 0)
        {
        }

        public bool HasHelpNPC { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopSounds()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnlockDoors()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenPortal()
        {
        }

        public bool IsLocked { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShakeDoorSeal()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckDoorCollision(Vector2 position, float radius, PlayerAttackType attack, float damage)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TouchAllSpecialTiles()
        {
        }

        /// <summary>
        /// Runs once, before the first instance or static member access. The const fields are
        /// compile-time values and do not trigger it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Room()
        {
        }
    }
}
