/*
 * Keeps one shared GameStates object, reached through Instance, that holds both the lasting
 * profile (achievements, bestiary, logs, dialogue flags, lifetime stats, per-world difficulty) and
 * the current run (HP, money, weapon mods, upgrades, skills, stage and timers). Gameplay calls
 * small mutators such as EntersRoom, RegisterHit, GiveUpgrade, GiveSkill and ToNextLevel; these
 * update counters, unlock achievements and, for some of them, save at once. SaveStates re-checks
 * achievements, can pack RunState into bytes, serializes the whole object with protobuf and writes
 * it through WEncryptionManager, and LoadStates reads the file back. Reset(true), WipeSave and
 * LoadStates replace the static instance, so a reference taken from Instance before them points to
 * a different object afterwards. Stage numbers and world difficulties feed the boss-beaten, tips
 * and easing checks, and ToNextLevel moves the stage and calls BeatBoss.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace ScourgeBringer {
    /// <summary>
    /// Saved whole by protobuf: every field but those marked ProtoIgnore, numbered in the order of their names, so a field
    /// added or renamed asks for a new _fileFormatVersion. A loaded object skips the constructor: fields at zero stay zero.
    /// </summary>
    [ProtoBuf.ProtoContract(SkipConstructor = true, ImplicitFields = ProtoBuf.ImplicitFields.AllFields)]
    internal sealed partial class GameStates {
        /// <summary>
        /// Static, so it is not part of the saved object. SetNewGame starts one below it and
        /// ToNextLevel adds one, so a run begins on exactly this stage; with -1, C# keeps -1 % 24
        /// at -1, so the wrap in ToNextLevel leaves it there.
        /// </summary>
        public static int DebugStartingTileset = -1;
        /// <summary>
        /// Built on the first read of Instance and replaced by Reset(true), WipeSave and
        /// LoadStates; being static, the serializer does not write it.
        /// </summary>
        private static GameStates _instance = null;
        /// <summary>
        /// Main save name, resolved under SaveDirectoryHelper's invariant user directory for every
        /// existence check, read and write in this class.
        /// </summary>
        private const string _statesFile = "0.sav"; // Doesn't look it, but this is an arbitrary obfuscation on top of using protobuf to prevent easy tampering.
        /// <summary>
        /// Passed to WEncryptionManager.Save and Load and to RunState.Load, so the file and the
        /// packed run bytes are written and read against the same number.
        /// </summary>
        private const byte _fileFormatVersion = 31; // This is tied to prototypes. If Prototypes are modified, this should be incremented.
        private const byte _outdatedFormatVersion = 19;
        /// <summary>
        /// While true, SaveStates returns before writing anything. It is set by a true result from
        /// WEncryptionManager.Save, or on the Instance that LoadStates creates when the file could
        /// not be read.
        /// </summary>
        private bool _isOutdated = false;
        /// <summary>
        /// Marks a run that can be resumed. StoreRunState sets it for a run on stage 0 or above
        /// that did not end in game over; SetNewGame, RestoreRunState, RemoveRunStateHP and
        /// SetRunStateRestored clear it.
        /// </summary>
        private bool _hasRunState = false;
        /// <summary>
        /// Stays -1 until SetNewGame draws a seed for the run.
        /// </summary>
        private int _seed = -1;
        private int _playerHP;
        private int _playerMaxHP;
        private int _playerShield;
        private int _playerMaxShield;
        /// <summary>
        /// Read by StoreRunState to decide on easy rooms and to restart the help counter;
        /// SetHasReceivedHelp turns it off together with the back-from-game-over flag.
        /// </summary>
        private bool _shouldHelpPlayer = false;
        /// <summary>
        /// Recomputed by every StoreRunState that gets past the game-over check: true only when
        /// help is due and at least _minGamesBetweenHelp stored runs have passed since the last
        /// help.
        /// </summary>
        private bool _shouldSpawnEasyRooms = false;
        /// <summary>
        /// ApplyMoneyCombo caps this at GameSettings.MaxMoney; the plain PlayerMoney setter writes
        /// without a cap.
        /// </summary>
        private int _playerMoney;
        /// <summary>
        /// Money picked up but not yet banked; ApplyMoneyCombo multiplies it by PlayerIndexedCombo,
        /// moves it into the wallet and the stats, and zeroes it.
        /// </summary>
        private int _playerPendingMoney;
        /// <summary>
        /// Same scheme as pending money, banked by ApplySkillPointsCombo.
        /// </summary>
        private int _playerPendingSkillPoints;
        /// <summary>
        /// With _playerLowCombo it gives PlayerIndexedCombo: high times three, plus low, plus one.
        /// </summary>
        private int _playerHighCombo;
        private int _playerLowCombo;
        private const float _playerSpecialFull = 100.0f;
        /// <summary>
        /// IsPlayerSpecialFull compares it with 100, or 50 with Second Wind; weapon changes empty
        /// it under Second Wind and fill it under Super Dragon Punch.
        /// </summary>
        private float _playerSpecialProgress;
        private int _playerSpecialSlash = 0;
        /// <summary>
        /// AddFury keeps it at or below 100, but the PlayerFury setter does not. BeatBoss,
        /// NumbingField and the three fury-based modifiers read it as a 0 to 100 value.
        /// </summary>
        private float _playerFury;
        private int _playerAmmo;
        /// <summary>
        /// Stays Uninitialized until SetPlayerWeapon stores a weapon.
        /// </summary>
        private DropWeaponType _playerWeapon = DropWeaponType.Uninitialized;
        /// <summary>
        /// Six entries. ResetUnsettling swaps in a new all-None array, while Accursed clears the
        /// current array in place, so a reference taken earlier from PlayerUnsettlingStates sees
        /// only the second kind of reset.
        /// </summary>
        private UnsettlingState[] _playerUnsettlingStates = new UnsettlingState[6] { UnsettlingState.None, UnsettlingState.None,UnsettlingState.None,UnsettlingState.None,UnsettlingState.None,UnsettlingState.None };
        private int _playerMaxAmmoBonus = 0;
        private int _playerReloadBonus = 0;
        private int _playerSwordDmgBonus = 0;
        private int _playerDroneDmgBonus = 0;
        private int _playerStunDmgBonus = 0;
        private int _playerSpecialCooldownBonus = 0;
        /// <summary>
        /// Three mod slots: AddWeaponMod fills the first empty one, overwrites the third when all
        /// are full, and shifts them left for Bleeding.
        /// </summary>
        private PlayerWeaponMod _playerWeaponMod1 = PlayerWeaponMod.None;
        private PlayerWeaponMod _playerWeaponMod2 = PlayerWeaponMod.None;
        private PlayerWeaponMod _playerWeaponMod3 = PlayerWeaponMod.None;
        /// <summary>
        /// A set of flag bits: GiveUpgrade ORs each pick in and the Has properties test single
        /// flags; DoubleEdge and ResetUpgrades replace the whole set.
        /// </summary>
        private UpgradeType _upgrades = UpgradeType.None;
        /// <summary>
        /// Pick order in three slots, -1 meaning free; GiveUpgrade fills the first -1, DoubleEdge
        /// rewrites it with itself first, and ResetUpgrades clears it.
        /// </summary>
        private long[] _upgradesOrder = new long[3] { -1, -1, -1 };
        /// <summary>
        /// While it is non-zero, GiveUpgrade records nothing in the pick order; the
        /// UpgradeJugglerCount setter is what changes it.
        /// </summary>
        private int _upgradeJugglerCount = 0;
        /// <summary>
        /// Used as bits: InitBestiary adds 1, 2 and 4 for the Collector, BestiaryCollector and
        /// LogCollector achievements, and CheckAchievements grants DivineIntervention when bits 0,
        /// 1 and 2 are all on. Vampire sets it back to 0.
        /// </summary>
        private int _crystallizedSkillPoints;
        /// <summary>
        /// Vampire stores the current money here, Gamble subtracts the money it takes, and Accursed
        /// zeroes it.
        /// </summary>
        private int _vampireMoney;
        /// <summary>
        /// Grows by 0.25 per Gamble pick; Vampire and Accursed set it back to 0.
        /// </summary>
        private float _gambleChance;
        /// <summary>
        /// Vampire and Accursed both set it to 24.
        /// </summary>
        private int _cursedUpgradeTileset = -1; // if set to -1, then there is no cursed upgrades in this run.
        private int _highConfidenceCombo = 1;
        /// <summary>
        /// Stage index. ToNextLevel raises it and wraps it modulo 24, or modulo 12 once the sixth
        /// boss is beaten, and the boss-beaten, merchant and tips properties compare it with fixed
        /// stage numbers.
        /// </summary>
        private int _currentTileset = 0;
        /// <summary>
        /// Game time in milliseconds, as the ClockState properties read it, with paused spans taken
        /// off; UpdateTime and UpdateUptime move it forward, and UpdateTime also takes a finished
        /// pause off it.
        /// </summary>
        private float _currentGameTime = 0.0f;
        /// <summary>
        /// The gameTime at which the current pause began; 0 while no pause is being tracked.
        /// </summary>
        private float _currentPausedGameTime = 0.0f;
        /// <summary>
        /// The paused spans taken off the game time given to UpdateTime since the run started
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        private float _totalPausedGameTime = 0.0f;
        /// <summary>
        /// Milliseconds on the current stage: UpdateTime adds GameMain.ElapsedTimeInMilliseconds on
        /// each forward update, and ToNextLevel resets it to 0.
        /// </summary>
        private float _currentTilesetTime = 0.0f;
        private bool _isPostGame = false;
        /// <summary>
        /// One flag per mini-boss kind, set by SpawnMiniBoss. MinibossTracer clears index 0 for
        /// McGuffin, 1 for ItemRandomGift, 2 for ItemLargeRandomGift and 3 for ItemSmallRandomGift
        /// rooms.
        /// </summary>
        private bool[] _generatedMiniBoss = new bool[4] { false, false, false, false };

        /// <summary>
        /// Judges killed this run. RegisterToBestiary raises it on every boss registration in the
        /// Full state, and SetPostGameScore keeps the best value reached.
        /// </summary>
        private int _currentStatsJudges = 0;
        private int _currentStatsMoney = 0;
        private int _currentStatsSkillPoints = 0;
        /// <summary>
        /// Rooms entered on the current level: EntersRoom raises it, and EntersLevel reads it for
        /// easing and then zeroes it.
        /// </summary>
        private int _currentStatsExploredRooms = 0;
        /// <summary>
        /// Rooms counted this run; EntersRoom, VisitRoom and AddTotalRooms all add to it.
        /// </summary>
        private int _currentStatsTotalRooms = 0;
        /// <summary>
        /// Kills in the current room. BeatRoom moves them into _enemiesKO and RegisterHit drops
        /// them.
        /// </summary>
        private int _currentEnemyKO = 0;
        /// <summary>
        /// Damage since the last hit, counted at half once any upgrade was used; RegisterHit zeroes
        /// it.
        /// </summary>
        private float _currentDamageDealt = 0;
        /// <summary>
        /// Set by RegisterHit and cleared by EntersLevel after its easing check, so it covers the
        /// level in progress.
        /// </summary>
        private bool _hasBeenHitLevel = false;
        /// <summary>
        /// Set by RegisterHit; RealGamers needs it still false once the sixth boss is beaten.
        /// </summary>
        private bool _hasBeenHitBoss = false;
        /// <summary>
        /// Kills from cleared rooms since the last hit, exposed as EnemyBeaten.
        /// </summary>
        private int _enemiesKO = 0;
        private bool _hasUsedHPItem = false;
        /// <summary>
        /// Once set, DealDamage counts half. Vampire and Accursed keep it only if an HP item was
        /// also used.
        /// </summary>
        private bool _hasUsedUpgrade = false;
        /// <summary>
        /// Owned skills as flags. Some GiveSkill picks also add the skill they depend on, and
        /// RemoveSkill takes those back.
        /// </summary>
        private SkillType _skills = SkillType.None;
        /// <summary>
        /// Counts skill picks, with SuperFury and ChargingFury together counting once.
        /// </summary>
        private int _unlockedSkillBranches = 0;
        private int _playerSkillPoints;
        /// <summary>
        /// Which switchable skills are on. SwitchSkill flips Fury and ChargingFury and sets
        /// ManualOverride whenever one of them is turned off.
        /// </summary>
        private SkillType _enabledSkills;
        [ProtoBuf.ProtoIgnore]
        private UpgradeType _persistantUpgrade = UpgradeType.PermaSkillBranch; // Is permantent, is not saved in local file.
        /// <summary>
        /// Each one-way progress flag from here on is switched on by its matching Set method and
        /// read through its property; no method in this file turns one back off.
        /// </summary>
        private bool _hasReachedTheHub = false;
        private bool _hasFreeSkillPoint = false;
        private bool _hasStartedGame = false;
        private bool _hasReachedBossDoor = false;
        private bool _hasBeatMiniBoss = false;
        private bool _hasClearedALevel = false;
        private bool _hasEnteredAChallenge = false;
        private bool _hasAcquiredCucumber = false;
        private bool _hasFirstTalkedToMerchant = false;
        private bool _hasFirstTalkedToHub = false;
        private bool _hasReadTreeExplaination = false;
        private bool _hasTalkedToHubAboutMerchant = false;
        private bool _hasFirstRevived = false;
        private bool _hasReadBoss1Tips = false;
        private bool _hasReadBoss2Tips = false;
        private bool _hasReadBoss3Tips = false;
        private bool _hasReadBoss4Tips = false;
        private bool _hasReadBoss5Tips = false;
        private bool _hasFirstTalkedToHelp = false;
        private bool _hasFirstTalkedToHelpSpeedrun = false;
        private bool _hasFirstTalkedToHelpStart = false;
        private bool _hasTalkedToHubAboutHelp = false;
        private bool _hasTalkedToMerchantAboutHelp = false;
        private bool _hasTalkedToHubAboutNoGreed = false;
        private bool _hasTalkedToHelpAboutNoGreed = false;
        private bool _hasTalkedToMerchant2AboutNoGreed = false;
        private bool _hasTalkedToMerchant3AboutNoGreed = false;
        private bool _hasTalkedToHubAboutEnding = false;
        private bool _hasTalkedToMerchantAboutEnding = false;
        private bool _hasTalkedToHubAboutWorld2 = false;
        private bool _hasTalkedToHubAboutWorld3 = false;
        private bool _hasTalkedToHubAboutWorld4 = false;
        private bool _hasTalkedToHubAboutWorld5 = false;
        private bool _hasTalkedToHubAboutWorld6 = false;
        private bool _hasFirstTalkedToMerchant2 = false;
        private bool _hasFirstTalkedToMerchant3 = false;
        private bool _hasTalkedToHelpAboutGreed2 = false;
        /// <summary>
        /// SetStelaFound reads stelae 1 to 4 to decide when to spawn a stele pickable; the fifth
        /// counts in StelaFound only without touch input.
        /// </summary>
        private bool _stela1Found = false;
        private bool _stela2Found = false;
        private bool _stela3Found = false;
        private bool _stela4Found = false;
        private bool _stela5Found = false;
        /// <summary>
        /// Raised by IncreaseStelaTalked on Instance rather than on the calling object.
        /// </summary>
        private int _stelaTalked = 0;
        private bool _hasMetGreedBoss = false;
        /// <summary>
        /// Fixed at 50 here, while AddToSink raises _currentSinkValue and ResetSink zeroes it.
        /// </summary>
        private int _sinkRequirement = 50;
        private int _currentSinkValue = 0;
        /// <summary>
        /// One flag per Achievement value, sized by Achievement.COUNT; SetAchievement writes it and
        /// CheckAchievements copies it into the catalog.
        /// </summary>
        private bool[] _acquiredAchievements;
        /// <summary>
        /// One flag per PlayerWeaponMod value, set by SetReadWeaponMod; the Collector check and
        /// Super Hot read it.
        /// </summary>
        private bool[] _readWeaponMods;
        private bool _hasTalkedAboutCancel = false;
        private bool _hasAcquiredComputer = false;
        private bool _hasInstalledComputer = false;
        private bool _hasReadComputerInstruction = false;
        private bool _hasUsedComputer = false;

        /// <summary>
        /// Consumed by a StoreRunState that passes its game-over check: World6, Difficulty, Enemy,
        /// MaxHP and HP act there, and those plus Money and Rooms go back to Disabled, while the
        /// four challenge options below are left as they are.
        /// </summary>
        private PostGameOptionType _postGameWorld6;
        private PostGameOptionType _postGameDifficulty;
        private PostGameOptionType _postGameMoney;
        private PostGameOptionType _postGameEnemy;
        private PostGameOptionType _postGameRooms;
        private PostGameOptionType _postGameMaxHP;
        private PostGameOptionType _postGameHP;

        private PostGameOptionType _postGameDamageChallenge;
        private PostGameOptionType _postGameWaveChallenge;
        private PostGameOptionType _postGameTrapChallenge;
        private PostGameOptionType _postGameFloorChallenge;
        /// <summary>
        /// Highest judge count of a run, kept by SetPostGameScore.
        /// </summary>
        private int _postGameBestScore;

        /// <summary>
        /// A flag set of read logs; GiveLog adds entries and recounts them.
        /// </summary>
        private LogEntry _logs;

        /// <summary>
        /// Indexed by catalog id, one entry per enemy kind; RegisterToBestiary never replaces an
        /// entry that is already Full.
        /// </summary>
        private BestiaryState[] _bestiarySmallEnemies;
        private BestiaryState[] _bestiaryMediumEnemies;
        private BestiaryState[] _bestiaryLargeEnemies;
        private BestiaryState[] _bestiaryBosses;
        /// <summary>
        /// InitBestiary writes the first MaxEnemy entries of each order array, so each length here
        /// must be at least its enum's MaxEnemy.
        /// </summary>
        private int[] _bestiarySmallOrder = new int[11];
        private int[] _bestiaryMediumOrder = new int[6];
        private int[] _bestiaryLargeOrder = new int[7];
        private int[] _bestiaryBossOrder = new int[7];

        // Stats related
        private uint _statsAttempts = 0;
        private double _statsPlayTime = 0.0f;
        /// <summary>
        /// Total time in milliseconds: VisitRoom moves it toward the current game time, and
        /// TotalTime reads it.
        /// </summary>
        private double _statsTotalTime = 0.0f;
        /// <summary>
        /// Lifetime counters; the Total properties cast them to int.
        /// </summary>
        private uint _statsJudges = 0;
        private uint _statsMoney = 0;
        private uint _statsSkillPoints = 0;
        private uint _statsExploredRooms = 0;
        private uint _statsEnemyKO = 0;
        // Dynamic Conf related
        private const float _statsProgressThreshold = 0.2f; // Threshold of progress
        /// <summary>
        /// One damage-history slot per boss; BeatBoss writes indexes 0 to 5.
        /// </summary>
        private const int _statsHistoryCount = 6;
        /// <summary>
        /// Sized _statsHistoryCount by the constructor and by Reset(false); BeatBoss writes one
        /// slot per boss.
        /// </summary>
        private float[] _statsDealtDamageHistory;

        /// <summary>
        /// At -1 the counter is off: StoreRunState counts up only from 0 or above and sets it to 0
        /// when help is given. Example: after help it is 0, three stored runs without help bring it
        /// to 3, and the next help then sets _shouldSpawnEasyRooms since 3 &gt;= 3; a first help
        /// from -1 gives no easy rooms.
        /// </summary>
        private int _gamesSinceLastHelp = -1;
        private const int _minGamesBetweenHelp = 3;

        /// <summary>
        /// Lowest value the world 1 easing in EntersLevel reaches.
        /// </summary>
        private const int _minWorldDifficulty = -4;
        /// <summary>
        /// Where a world starts, its boss not beaten; BeatBoss brings it to 0.
        /// </summary>
        private const int _maxWorldDifficulty = 1;
        /// <summary>
        /// 1 means the world's boss is not beaten, 0 beaten, below 0 eased; BeatBoss brings a world
        /// down to at most 0, and the post-game Difficulty option sets every world back to 1. In
        /// this file only world 1 goes below 0.
        /// </summary>
        private int _world1difficulty = GameStates._maxWorldDifficulty;
        private int _world2difficulty = GameStates._maxWorldDifficulty;
        private int _world3difficulty = GameStates._maxWorldDifficulty;
        private int _world4difficulty = GameStates._maxWorldDifficulty;
        private int _world5difficulty = GameStates._maxWorldDifficulty;
        private bool _hasReadDifficultyNotice = false;
        private bool _hasMobileReviewed = false;

        /// <summary>
        /// Set by SetGameover. SetNewGame copies it into _isBackFromGameover and clears it,
        /// StoreRunState stores nothing while it is set, and CheckAchievements grants Bit from it.
        /// </summary>
        private bool _gameover = false;
        private HubNPCState _hubNPCState = HubNPCState.Awake;

        /// <summary>
        /// SetEnding keeps only the first ending it is given.
        /// </summary>
        private EndingType _currentEnding = EndingType.None;

        private bool _hasPizzaCode = false;
        private int _pizzaCodeState = 0;
        [ProtoBuf.ProtoIgnore]
        private HitSource _lastHit = new HitSource();

        /// <summary>
        /// Copied from _gameover by SetNewGame and cleared by SetHasReceivedHelp.
        /// </summary>
        private bool _isBackFromGameover = false;

        /// <summary>
        /// StoreRunState sets it to -1, and RestoreRunState sets it to the restored stage.
        /// </summary>
        private int _lastTilesetVisited = 0;

        /// <summary>
        /// "count/total" texts: the logs one is built by GiveLog, bestiary by RegisterToBestiary,
        /// achievements by CheckAchievements.
        /// </summary>
        private string _logProgressStr;
        private string _bestiaryProgressStr;
        private string _achievementsProgressStr;
        private string _computerProgressStr;

        /// <summary>
        /// Allocates the damage history, the achievement and weapon-mod flag arrays and the bestiary arrays.
        /// </summary>
        private GameStates() {
            // Generate Dynamic Hit Catalog
            this._statsDealtDamageHistory = new float[GameStates._statsHistoryCount];
            for (int i = 0; i < GameStates._statsHistoryCount; i++) {
                this._statsDealtDamageHistory[i] = 0;
            }
            // Both flag arrays are sized from their enums' count members, so every enum value
            // below that count has a slot.
            this._acquiredAchievements = new bool[(int)Achievement.COUNT];
            this._readWeaponMods = new bool[(int)PlayerWeaponMod.Count];
            // Reset(false) allocates the bestiary arrays and logs for this new object and leaves
            // the static instance alone.
            this.Reset(false);
    }

    /// <summary>
    /// Empties this object's bestiary and logs, then swaps in a brand-new default Instance; any
    /// other field of this object keeps its value, and nothing is written to disk here.
    /// </summary>
    public void WipeSave() {
            _logs = new LogEntry();
            _bestiarySmallEnemies = new BestiaryState[(int)SmallEnemyType.MaxEnemy];
            _bestiaryMediumEnemies = new BestiaryState[(int)MediumEnemyType.MaxEnemy];
            _bestiaryLargeEnemies = new BestiaryState[(int)LargeEnemyType.MaxEnemy];
            _bestiaryBosses = new BestiaryState[(int)BossEnemyType.MaxEnemy];

            GameStates.Instance.Reset(true);
    }

        /// <summary>
        /// The first read builds a default object; later reads return whatever Reset(true) or
        /// LoadStates last stored.
        /// </summary>
        public static GameStates Instance {
            get {
                if (null == _instance)
                    _instance = new GameStates();
                return _instance;
            }
        }

        /// <summary>
        /// With newGame set, only the static instance is replaced and this object is left as it
        /// was. Without it, this object's bestiary, logs and damage history are cleared.
        /// </summary>
        public void Reset(bool newGame) {
            if (newGame) {
                // The new object's constructor runs Reset(false) on itself, so the nesting stops
                // after one level.
                GameStates._instance = new GameStates();
            } else {
                // Fresh arrays of default BestiaryState, one per enemy kind.
                this._bestiarySmallEnemies = new BestiaryState[(int)SmallEnemyType.MaxEnemy];
                this._bestiaryMediumEnemies = new BestiaryState[(int)MediumEnemyType.MaxEnemy];
                this._bestiaryLargeEnemies = new BestiaryState[(int)LargeEnemyType.MaxEnemy];
                this._bestiaryBosses = new BestiaryState[(int)BossEnemyType.MaxEnemy];
                this._logs = new LogEntry();
                // Generate Dynamic Hit Catalog
                this._statsDealtDamageHistory = new float[GameStates._statsHistoryCount];
                for (int i = 0; i < GameStates._statsHistoryCount; i++) {
                    this._statsDealtDamageHistory[i] = 0;
                }
            }
        }

        public bool IsOutdated => this._isOutdated;
        public bool ShouldHelpPlayer => this._shouldHelpPlayer;
        public bool ShouldSpawnEasyRooms => this._shouldSpawnEasyRooms;
        public int World1Difficulty => this._world1difficulty;
        public int World2Difficulty => this._world2difficulty;
        public int World3Difficulty => this._world3difficulty;
        public int World4Difficulty => this._world4difficulty;
        public int World5Difficulty => this._world5difficulty;
        public bool HasReadDifficultyNotice => this._hasReadDifficultyNotice;
        public void SetHasReadDifficultyNotice() { this._hasReadDifficultyNotice = true; }
        public bool HasMobileReviewed => this._hasMobileReviewed;
        public void SetHasMobileReviewed() { this._hasMobileReviewed = true; }

        /// <summary>
        /// Keep Track of current stats.
        /// Must be called when entering a room.
        /// </summary>
        public void EntersRoom() {
            // One room entered counts in three places: the per-level count that EntersLevel
            // resets, the run's total and the lifetime stat.
            this._currentStatsExploredRooms++;
            this._currentStatsTotalRooms++;
            this._statsExploredRooms++;
        }

        /// <summary>
        /// Keep Track of current stats.
        /// Must be called when entering a level. Will reset explored room counter.
        /// </summary>
        public void EntersLevel() {
            // Lowers world 1 difficulty by one when the previous level was explored without a hit.
            // With roomPerLevel at 7, this needs 8 or more explored rooms, a tileset below 4
            // (below 6 until the boss door is reached) and world 1 beaten, at 0 or lower but above -4.
            // Example: starting from 0, four such levels reach -4, and the difficulty stays there.
            bool shouldSave = false;

            // If we are in your first few levels, and we have not yet reached difficulty 12.
            //  But we have not hit the player since... 7 explored room minimum. Decrease difficulty level.
            int levelTarget = 4;
            // In DEBUG_MODE the threshold is 3000 rooms, so the easing below needs more than 3000
            // explored rooms on one level.
            int roomPerLevel = DataManager.Instance.DEBUG_MODE ? 3000 : 7; // Always true during DEBUG
            if (!this._hasReachedBossDoor) {
                levelTarget = 6;
            }

            // Example: on stage 2 before the boss door, with 9 rooms explored, no hit on the level
            // and world 1 at 0, every check passes and world 1 drops to -1.
            if (this._currentStatsExploredRooms > roomPerLevel && !this._hasBeenHitLevel && (this._currentTileset < levelTarget) && this.World1Difficulty <= 0 && this.World1Difficulty > GameStates._minWorldDifficulty) {
                this._world1difficulty--;
                shouldSave = true;
            }

            // Cleared only after the check, so the check reads the level that just ended; the new
            // level starts with no hit and no rooms.
            this._hasBeenHitLevel = false;
            this._currentStatsExploredRooms = 0;

            if (shouldSave) {
                // Saves only when the difficulty changed, with no run bytes and the storage not
                // left mounted.
                this.SaveStates(false, DataManager.Instance.CanBackupGameState, false);
            }
        }

        /// <summary>
        /// Keep Track of current stats.
        /// Must be called when clearing rooms.
        /// </summary>
        public void VisitRoom() {
            this._currentStatsTotalRooms++;
            // Moves the lifetime total toward the current game time by at most SPEED_RUN_TIME + 1
            // per cleared room. When the total is ahead of the game time, the difference is
            // negative and the total drops back to it. Example: a total of 1000 and a game time of
            // 1500 give 1500 when the cap is above 500.
            this._statsTotalTime += Math.Min(Player.SPEED_RUN_TIME + 1, this._currentGameTime - this._statsTotalTime);
        }

        public void SetEnding(EndingType ending) {
            // Keeps the first ending; later calls still mark world 6 beaten and save.
            if (this._currentEnding == EndingType.None) {
                this._currentEnding = ending;
            }
            // An ending comes after the last boss: the game is beaten, and written, as nothing saves
            // after the outro.
            this._world6Beaten = true;
            this.SaveStates(false, DataManager.Instance.CanBackupGameState);
        }

        public EndingType Ending => this._currentEnding;

        public void SetHasUsedHPItem() {
            this._hasUsedHPItem = true;
            // FullRandom unlocks on an HP item once the sixth boss is beaten; an existing catalog
            // step that is already acquired skips it.
            var step = AchievementCatalog.GetAchievement(Achievement.FullRandom);
            if (step != null && !step.Acquired && this.HasBeatSixthBoss) {
                this.SetAchievement(Achievement.FullRandom);
            }
        }

        public void AddTotalRooms(int rooms) {
            // Adds rooms to the run total without touching the explored or lifetime counts.
            this._currentStatsTotalRooms += rooms;
        }

        /// <summary>
        /// Called when enemy is beaten. Increase controlled counter.
        /// </summary>
        public void BeatEnemy() {
            this._currentEnemyKO++;
            // Counted for the current room and for the lifetime total; the room's count reaches
            // EnemyBeaten only through BeatRoom.
            this._statsEnemyKO++;
        }

        /// <summary>
        /// Called when enemies in combat room are beaten to a reward. Increase controlled counter.
        /// </summary>
        public void BeatRoom() {
            // A hit between the kills and this call zeroes both counts, so that room's kills never
            // reach the streak.
            this._enemiesKO += this._currentEnemyKO;
            this._currentEnemyKO = 0;
        }

        public int HighConfidenceCombo => this._highConfidenceCombo;

        public void DealDamage(float damage) {
            // Example: with an upgrade used, four calls of 50 add 25 each and reach 100 on the
            // fourth.
            this._currentDamageDealt += this._hasUsedUpgrade ? damage / 2.0f : damage;

            // Every call at or above 100 calls SetAchievement again, which tells AchievementHelper
            // only the first time.
            if (this._currentDamageDealt >= 100.0f) {
                this.SetAchievement(Achievement.Continue);
                this.SetAchievement(Achievement.PlayerStyle);
            }
        }

        /// <summary>
        /// Records the hit rate for the beaten boss and recalculates the dynamic hit window.
        /// </summary>
        /// <param name="roomID">The index of the beaten boss.</param>
        public void BeatBoss(int roomID) {
            // Increase Dynamic Hit Windows
            double hitRate = GameStates._statsProgressThreshold - (this._playerFury / 100.0f);
            // Fury is not full yet. Maybe should not increase. 
            if (this._playerFury > 0 && hitRate < 0.0f) {
                // The rate is 0.2 minus fury/100, floored at 0: fury 10 gives 0.1, fury 50 gives
                // -0.3, which becomes 0, so with fury from 0 to 100 the stored value lies between
                // 0 and 0.2.
                hitRate = 0;
            }

            // The slot is roomID minus four times the value of World1. It must land in 0 to 5, the
            // history length.
            this._statsDealtDamageHistory[roomID - (4 * GameSettings.FirstTileset)] = (float)hitRate;
            // roomID 1 to 5 is the world of the stage left: its boss is beaten, the world down to 0
            // (an eased world 1 stays lower)
            switch (roomID) {
                // Math.Min keeps a world already below 0 where it is: world 1 at -2 stays -2, at 1
                // it becomes 0. roomID 0 and any value above 5 change no world.
                case 1: this._world1difficulty = Math.Min(this._world1difficulty, 0); break;
                case 2: this._world2difficulty = Math.Min(this._world2difficulty, 0); break;
                case 3: this._world3difficulty = Math.Min(this._world3difficulty, 0); break;
                case 4: this._world4difficulty = Math.Min(this._world4difficulty, 0); break;
                case 5: this._world5difficulty = Math.Min(this._world5difficulty, 0); break;
            }
            this.RecalculateDynamicHitWindow(true);
        }

        /// <summary>
        /// Called when player is registering being hit.
        /// </summary>
        /// <param name="source">The source of the damage </param>
        public void RegisterHit(HitSource source) {
            // The last hit replaces the previous one, and every streak and damage counter below
            // restarts from zero.
            this._lastHit = source;
            this._hasBeenHitLevel = true;
            this._hasBeenHitBoss = true;
            this._enemiesKO = 0;
            this._currentEnemyKO = 0;
            this._currentDamageDealt = 0;

            // Same FullRandom unlock as for an HP item, once the sixth boss is beaten.
            var step = AchievementCatalog.GetAchievement(Achievement.FullRandom);
            if (step != null && !step.Acquired && this.HasBeatSixthBoss) {
                this.SetAchievement(Achievement.FullRandom);
            }
        }

        public int EnemyBeaten => this._enemiesKO;

        public HitSource LastHit => this._lastHit;

        /// <summary>
        /// Writes the whole object to the main save, first to a backup copy when asked;
        /// saveRunState also packs the current RunState into the saved bytes, and leaveMounted is
        /// passed on to WEncryptionManager.
        /// </summary>
        public void SaveStates(bool saveRunState, bool backup, bool leaveMounted = false) {
            // An outdated state writes nothing, so the file on disk stays as it is.
            if (this._isOutdated) {
                return;
            }

            byte[] byteStates;

            // Runs on Instance before serializing, so achievements unlocked by its checks are set
            // before the bytes are taken.
            GameStates.Instance.CheckAchievements();

            // A stored run keeps its random sequences with it.
            if (saveRunState) {
                // The RunState bytes are kept in _runState, which the protobuf step below writes
                // along with every other field; RestoreRunState reads them back.
                using (var ms = new MemoryStream()) {
                    using (var writer = new BinaryWriter(ms)) {
                        new RunState().Save(writer);
                    }
                    this._runState = ms.ToArray();
                }
            }

            // Serialize
            using (var ms = new MemoryStream()) {
                // Serializes every field not marked ProtoIgnore, profile included, so a save
                // during a run also rewrites the whole profile.
                ProtoBuf.Serializer.Serialize(ms, this);
                byteStates = ms.ToArray();
            }

            // The backup is a copy in a separate file with a "backup-" prefix. LoadStates only ever
            // reads the main file.
            if (backup) {
                // The backup is written first, with the same bytes and version as the main file.
                WEncryptionManager.Save(SaveDirectoryHelper.Instance.GetInvariantUserDirectoryPath("backup-" + GameStates._statesFile), byteStates, GameStates._fileFormatVersion, leaveMounted);
            }
            var path = SaveDirectoryHelper.Instance.GetInvariantUserDirectoryPath(GameStates._statesFile);
            // A true result from WEncryptionManager.Save is taken as outdated: the state is wiped
            // and IsFirstRun is set. The flag stays on this object, while WipeSave makes Instance
            // a new object.
            this._isOutdated = WEncryptionManager.Save(path, byteStates, GameStates._fileFormatVersion, leaveMounted);
            if (this._isOutdated) {
                this.WipeSave();
                DataManager.Instance.IsFirstRun = true;
            }
        }

        // We passed it to public to call from boss door.
        public void LoadStates(bool leaveMounted) {
            // Replaces the static instance rather than filling this object, so after a successful
            // load or a missing file, this object and GameStates.Instance are different objects. A
            // missing file gives a fresh default instance. A file of another format version or any
            // deserialization exception counts as outdated: the progress starts fresh, marked
            // outdated, and writes nothing until the title's prompt replaces the file.
            if (WEncryptionManager.Exists(SaveDirectoryHelper.Instance.GetInvariantUserDirectoryPath(GameStates._statesFile))) {
                // A null result skips deserialization and is treated as outdated, like a failed
                // parse.
                var byteStates = WEncryptionManager.Load(SaveDirectoryHelper.Instance.GetInvariantUserDirectoryPath(GameStates._statesFile), GameStates._fileFormatVersion, leaveMounted);

                // Starts true so that only a completed Deserialize clears it.
                var isOutdated = true;
                // Deserialize
                if (byteStates != null) {
                    try {
                        using (var ms = new MemoryStream(byteStates)) {
                            // The deserialized object becomes Instance directly, so the object
                            // this method runs on is no longer the instance.
                            GameStates._instance = ProtoBuf.Serializer.Deserialize<GameStates>(ms);
                        }
                        isOutdated = false;
                    }
                    catch (Exception) {
                        // No worries, we'll replace it.
                    }
                }

                if (isOutdated) {
                    // WipeSave runs on this object, and its Reset(true) puts a fresh Instance in
                    // place; the outdated mark is then set on that new Instance.
                    this.WipeSave();
                    GameStates.Instance._isOutdated = true;
                    DataManager.Instance.IsFirstRun = true;
                }
            } else {
                GameStates._instance = new GameStates();
                // IsFirstRun is set for a missing file just as for an outdated one.
                DataManager.Instance.IsFirstRun = true;
            }

            // Writes a file straight after loading, so a missing save is written within the same
            // call.
            GameStates.Instance.SaveStates(false, DataManager.Instance.CanBackupGameState);
        }

        /// <summary>
        /// Syncs the catalog with the saved flags, then tests every achievement condition against
        /// the current state. SaveStates runs it before each write, and GiveLog and
        /// RegisterToBestiary call it when they record something new.
        /// </summary>
        private void CheckAchievements() {
            // Convert Achievement
            for (int i = 0; i < this._acquiredAchievements.Length; i++) {
                // The catalog's Acquired is overwritten with the saved flag, in both directions,
                // for each achievement that has a step.
                var step = AchievementCatalog.GetAchievement((Achievement)i);
                if (step != null) {
                    step.Acquired = this._acquiredAchievements[i];
                }
                if (this._acquiredAchievements[i]) {
                    // Each acquired achievement is passed to AchievementHelper.InitAchivement on
                    // every call.
                    AchievementHelper.Instance.InitAchivement((Achievement)i);
                }
            }

            // Cheapiest follows from the hub's world 2 talk flag.
            if (this._hasTalkedToHubAboutWorld2) {
                this.SetAchievement(Achievement.Cheapiest);
            }

            // Counted before the checks below, so achievements granted further down show in this
            // text only at the next call.
            this._achievementsProgressStr = Array.FindAll(this._acquiredAchievements, acquired => acquired).Length + "/" + (int)Achievement.COUNT;
            // The logs count, as GiveLog makes it: giving None adds nothing
            this.GiveLog(LogEntry.None);
            if (AchievementCatalog.AchievementAcquired >= 10) {
                this.SetAchievement(Achievement.AllAchievements);
            }

            // Stages 0 to 5 each grant their own achievement once the boss door flag is set; the
            // stage holds one value at a time, so at most one of these six fires per call.
            if (this._hasReachedBossDoor && this._currentTileset == 0) {
                this.SetAchievement(Achievement.Shambair);
            }

            if (this._hasReachedBossDoor && this._currentTileset == 1) {
                this.SetAchievement(Achievement.Gavroche);
            }

            if (this._hasReachedBossDoor && this._currentTileset == 2) {
                this.SetAchievement(Achievement.BrianJohn);
            }

            if (this._hasReachedBossDoor && this._currentTileset == 3) {
                this.SetAchievement(Achievement.AhriTheDog);
            }

            if (this._hasReachedBossDoor && this._currentTileset == 4) {
                this.SetAchievement(Achievement.WakeWakeAndAi);
            }

            if (this._hasReachedBossDoor && this._currentTileset == 5) {
                this.SetAchievement(Achievement.CoucouBetty);
            }

            if (this._investgatedBestiary && this._investgatedLogs) {
                this.SetAchievement(Achievement.WasteBasket);
            }

            // WorldPerfection needs world 1 still at _maxWorldDifficulty, neither beaten through
            // BeatBoss nor eased, or set back there by the post-game Difficulty option, together
            // with the sixth boss.
            if (this._world1difficulty == GameStates._maxWorldDifficulty && this.HasBeatSixthBoss) {
                this.SetAchievement(Achievement.WorldPerfection);
            }

            if (this.HasBeatSixthBoss) {
                this.SetAchievement(Achievement.BinarySouls);
            }

            // Example: with all three collector achievements InitBestiary adds 1 + 2 + 4 = 7 here,
            // all three bits count, and DivineIntervention is granted.
            int divineIntervention = 0;
            if (this._crystallizedSkillPoints.GetBit(0) == 1) {
                divineIntervention++;
            }

            if (this._crystallizedSkillPoints.GetBit(1) == 1) {
                divineIntervention++;
            }

            if (this._crystallizedSkillPoints.GetBit(2) == 1) {
                divineIntervention++;
            }

            if (divineIntervention >= 3) {
                this.SetAchievement(Achievement.DivineIntervention);
            }

            // Handicap needs the sixth boss plus either an upgrade used or four or more skill
            // points.
            if ((this._hasUsedUpgrade || this._playerSkillPoints >= 4) && this.HasBeatSixthBoss) {
                this.SetAchievement(Achievement.Handicap);
            }

            // ClearFragile reads the per-level hit flag, which EntersLevel clears, so only the
            // level in progress when this runs must be hit-free.
            if (this._hasBeenHitLevel == false && this._hasUsedHPItem && this.HasBeatSixthBoss) {
                this.SetAchievement(Achievement.ClearFragile);
            }

            if (this._gameover) {
                this.SetAchievement(Achievement.Bit);
            }

            if (this._currentEnding == EndingType.Secret) {
                this.SetAchievement(Achievement.Secret);
            }

            if (!this._hasBeenHitBoss && this.HasBeatSixthBoss) {
                this.SetAchievement(Achievement.RealGamers);
            }

            // FullSkillTree needs Combo and all nine skills tested below at the same time.
            if (this._skills.HasFlag(SkillType.Combo)) {
                bool hasDeadlyCombo = this._skills.HasFlag(SkillType.DeadlyCombo);
                bool hasFury = this._skills.HasFlag(SkillType.Fury);
                bool hasSuperFury = this._skills.HasFlag(SkillType.SuperFury);
                bool hasLivingBoomerang = this._skills.HasFlag(SkillType.LivingBoomerang);
                bool hasBlast = this._skills.HasFlag(SkillType.Blast);
                bool hasLongBlast = this._skills.HasFlag(SkillType.LongBlast);
                bool hasLethalBlast = this._skills.HasFlag(SkillType.LethalBlast);
                bool hasDeepBreath = this._skills.HasFlag(SkillType.DeepBreath);
                bool hasLignningTravel = this._skills.HasFlag(SkillType.LightningTravel);
                if (hasDeadlyCombo && hasFury && hasSuperFury && hasLivingBoomerang && hasBlast && hasLongBlast && hasLethalBlast && hasDeepBreath && hasLignningTravel) {
                    this.SetAchievement(Achievement.FullSkillTree);
                }
            }

            // Exedore also unlocks from ToNextLevel on stages 9 to 22.
            if (this._playerSkillPoints >= 4) {
                this.SetAchievement(Achievement.Exedore);
            }
        }

        /// <summary>
        /// Rebuilds the catalog's bestiary with a step for every achievement, grants rewards for
        /// some acquired achievements and blanks the bestiary order; SetNewGame calls it at the
        /// start of each run.
        /// </summary>
        public void InitBestiary() {
            AchievementCatalog.Bestiary = new Bestiary();
            for (int i = 0; i < (int)Achievement.COUNT; i++) {
                AchievementCatalog.Bestiary.AddStep((Achievement)i);
            }
            // The BinarySouls reward is 3000 money and 6 skill points, each times
            // PlayerIndexedCombo. With both combos at 0 the multiplier is 1: 3000 money, up to
            // MaxMoney, and 6 points; a multiplier of 2 gives 6000 money and 12 points, cut to 7.
            if (AchievementCatalog.GetAchievement(Achievement.BinarySouls).Acquired) {
                this._playerPendingMoney += 3000;
                this._playerPendingSkillPoints += 6;
                this.ApplyMoneyCombo();
                this.ApplySkillPointsCombo();
            }
            if (AchievementCatalog.GetAchievement(Achievement.Collector).Acquired) {
                // Adds 1, 2 and 4 for the three collector achievements; CheckAchievements reads
                // these as bits 0 to 2.
                this._crystallizedSkillPoints += 1 << 0;
            }
            if (AchievementCatalog.GetAchievement(Achievement.BestiaryCollector).Acquired) {
                this._crystallizedSkillPoints += 1 << 1;
            }
            if (AchievementCatalog.GetAchievement(Achievement.LogCollector).Acquired) {
                this._crystallizedSkillPoints += 1 << 2;
            }

            // Each order slot gets MaxEnemy, one past the last enemy index of its kind.
            for (int i = 0; i < (int)SmallEnemyType.MaxEnemy; i++) {
                this._bestiarySmallOrder[i] = (int)SmallEnemyType.MaxEnemy;
            }
            for (int i = 0; i < (int)MediumEnemyType.MaxEnemy; i++) {
                this._bestiaryMediumOrder[i] = (int)MediumEnemyType.MaxEnemy;
            }
            for (int i = 0; i < (int)LargeEnemyType.MaxEnemy; i++) {
                this._bestiaryLargeOrder[i] = (int)LargeEnemyType.MaxEnemy;
            }
            for (int i = 0; i < (int)BossEnemyType.MaxEnemy; i++) {
                this._bestiaryBossOrder[i] = (int)BossEnemyType.MaxEnemy;
            }
        }

        public void SetStelaFound(MessageUIType stela) {
            // A stela already found spawns nothing. For stelae 1 to 3 the two checks together
            // spawn that stela's GreedBossStele pickable when the other two of the first three are
            // already found, whatever stela 4's state; stela 4 spawns its pickable only after all
            // of 1 to 3.
            switch (stela) {
                case MessageUIType.Stella1:
                    if (this._stela1Found == false && this._stela2Found && this._stela3Found && this._stela4Found == false) {
                        // Room and tile coordinates are fixed per stela and handed to
                        // Level.GetBestRoomFrom and TileToPosition.
                        Vector2 position = Level.GetBestRoomFrom(3, 3).TileToPosition(9, 7);
                        Level.CreatePickable(PickableType.GreedBossStele1, position);
                    }
                    if (this._stela1Found == false && this._stela2Found && this._stela3Found && this._stela4Found) {
                        Vector2 position = Level.GetBestRoomFrom(3, 3).TileToPosition(9, 7);
                        Level.CreatePickable(PickableType.GreedBossStele1, position);
                    }
                    this._stela1Found = true;
                    break;
                case MessageUIType.Stella2:
                    if (this._stela2Found == false && this._stela1Found && this._stela3Found && this._stela4Found == false) {
                        Vector2 position = Level.GetBestRoomFrom(7, 3).TileToPosition(8, 5);
                        Level.CreatePickable(PickableType.GreedBossStele2, position);
                    }
                    if (this._stela2Found == false && this._stela1Found && this._stela3Found && this._stela4Found) {
                        Vector2 position = Level.GetBestRoomFrom(7, 3).TileToPosition(8, 5);
                        Level.CreatePickable(PickableType.GreedBossStele2, position);
                    }
                    this._stela2Found = true;
                    break;
                case MessageUIType.Stella3:
                    if (this._stela3Found == false && this._stela1Found && this._stela2Found && this._stela4Found == false) {
                        Vector2 position = Level.GetBestRoomFrom(7, 6).TileToPosition(8, 5);
                        Level.CreatePickable(PickableType.GreedBossStele3, position);
                    }
                    if (this._stela3Found == false && this._stela1Found && this._stela2Found && this._stela4Found) {
                        Vector2 position = Level.GetBestRoomFrom(7, 6).TileToPosition(8, 5);
                        Level.CreatePickable(PickableType.GreedBossStele3, position);
                    }
                    this._stela3Found = true;
                    break;
                case MessageUIType.Stella4:
                    if (this._stela4Found == false && this._stela1Found && this._stela2Found && this._stela3Found) {
                        Vector2 position = Level.GetBestRoomFrom(3, 6).TileToPosition(4, 8);
                        Level.CreatePickable(PickableType.GreedBossStele4, position);
                    }
                    this._stela4Found = true;
                    break;
                case MessageUIType.Stella5:
                    // Stela 5 only sets its flag and spawns nothing.
                    this._stela5Found = true;
                    break;
            }
        }

        public int StelaFound {
            get {
                int value = 0;
                if (this._stela1Found) { value++; }
                if (this._stela2Found) { value++; }
                if (this._stela3Found) { value++; }
                if (this._stela4Found) { value++; }
                // Example: all five found gives 5 without touch input and 4 with it.
                if (this._stela5Found && InputManager.Instance.IsTouch == false) { value++; }
                return value;
            }
        }

        public void IncreaseStelaTalked() {
            // Works on Instance, so the count lands on the shared object whichever object calls
            // it.
            GameStates.Instance._stelaTalked++;
        }

        public int StelaTalked => GameStates.Instance._stelaTalked;

        public bool HasMetGreedBoss => this._hasMetGreedBoss;
        public void SetHasMetGreedBoss() { this._hasMetGreedBoss = true; }
        public bool HasReachedHub => this._hasReachedTheHub;
        public void SetHasReachedTheHub() { this._hasReachedTheHub = true; }
        public bool HasFirstTalkedToHelp => this._hasFirstTalkedToHelp;
        public void SetHasFirstTalkedToHelp() { this._hasFirstTalkedToHelp = true; }
        public bool HasFirstTalkedToHelpSpeedrun => this._hasFirstTalkedToHelpSpeedrun;
        public void SetHasFirstTalkedToHelpSpeedrun() { this._hasFirstTalkedToHelpSpeedrun = true; }
        public bool HasFirstTalkedToHelpStart => this._hasFirstTalkedToHelpStart;
        public void SetHasFirstTalkedToHelpStart() { this._hasFirstTalkedToHelpStart = true; }
        public bool HasFirstTalkedToMerchant => this._hasFirstTalkedToMerchant;
        public void SetHasFirstTalkedToMerchant() { this._hasFirstTalkedToMerchant = true; }
        public bool HasTalkedToHubAboutNoGreed => this._hasTalkedToHubAboutNoGreed;
        public void SetHasTalkedToHubAboutNoGreed() { this._hasTalkedToHubAboutNoGreed = true; }
        public bool HasTalkedToHelpAboutNoGreed => this._hasTalkedToHelpAboutNoGreed;
        public void SetHasTalkedToHelpAboutNoGreed() { this._hasTalkedToHelpAboutNoGreed = true; }
        public bool HasTalkedToMerchant2AboutNoGreed => this._hasTalkedToMerchant2AboutNoGreed;
        public void SetHasTalkedToMerchant2AboutNoGreed() { this._hasTalkedToMerchant2AboutNoGreed = true; }
        public bool HasTalkedToMerchant3AboutNoGreed => this._hasTalkedToMerchant3AboutNoGreed;
        public void SetHasTalkedToMerchant3AboutNoGreed() { this._hasTalkedToMerchant3AboutNoGreed = true; }
        public bool HasTalkedToHubAboutMerchant => this._hasTalkedToHubAboutMerchant;
        public void SetHasTalkedToHubAboutMerchant() { this._hasTalkedToHubAboutMerchant = true; }
        public bool HasTalkedToMerchantAboutHelp => this._hasTalkedToMerchantAboutHelp;
        public void SetHasTalkedToMerchantAboutHelp() { this._hasTalkedToMerchantAboutHelp = true; }
        public bool HasTalkedToHubAboutHelp => this._hasTalkedToHubAboutHelp;
        public void SetHasTalkedToHubAboutHelp() { this._hasTalkedToHubAboutHelp = true; }
        public bool HasTalkedToHubAboutEnding => this._hasTalkedToHubAboutEnding;
        public void SetHasTalkedToHubAboutEnding() { this._hasTalkedToHubAboutEnding = true; }
        public bool HasTalkedToMerchantAboutEnding => this._hasTalkedToMerchantAboutEnding;
        public void SetHasTalkedToMerchantAboutEnding() { this._hasTalkedToMerchantAboutEnding = true; }
        public bool HasFirstTalkedToMerchant2 => this._hasFirstTalkedToMerchant2;
        public void SetHasFirstTalkedToMerchant2() { this._hasFirstTalkedToMerchant2 = true; }
        public bool HasFirstTalkedToMerchant3 => this._hasFirstTalkedToMerchant3;
        public void SetHasFirstTalkedToMerchant3() { this._hasFirstTalkedToMerchant3 = true; }
        public bool HasTalkedToHelpAboutGreed2 => this._hasTalkedToHelpAboutGreed2;
        public void SetHasTalkedToHelpAboutGreed2() { this._hasTalkedToHelpAboutGreed2 = true; }
        public bool HasTalkedToHubAboutWorld2 => this._hasTalkedToHubAboutWorld2;
        public void SetHasTalkedToHubAboutWorld2() { this._hasTalkedToHubAboutWorld2 = true; }
        public bool HasTalkedToHubAboutWorld3 => this._hasTalkedToHubAboutWorld3; 
        public void SetHasTalkedToHubAboutWorld3() { this._hasTalkedToHubAboutWorld3 = true; }
        public bool HasTalkedToHubAboutWorld4 => this._hasTalkedToHubAboutWorld4; 
        public void SetHasTalkedToHubAboutWorld4() { this._hasTalkedToHubAboutWorld4 = true; }
        public bool HasTalkedToHubAboutWorld5 => this._hasTalkedToHubAboutWorld5;
        public void SetHasTalkedToHubAboutWorld5() { this._hasTalkedToHubAboutWorld5 = true; }
        public bool HasTalkedToHubAboutWorld6 => this._hasTalkedToHubAboutWorld6;
        public void SetHasTalkedToHubAboutWorld6() { this._hasTalkedToHubAboutWorld6 = true; }
        public bool HasFirstTalkedToHub => this._hasFirstTalkedToHub;
        public void SetHasFirstTalkedToHub() { this._hasFirstTalkedToHub = true; }
        public bool HasReadTreeExplaination => this._hasReadTreeExplaination;
        public void SetHasReadTreeExplaination() { this._hasReadTreeExplaination = true; }
        public bool HasFirstRevived => this._hasFirstRevived;
        public void SetHasFirstRevived() { this._hasFirstRevived = true; }
        public bool HasTalkedAboutCancel => this._hasTalkedAboutCancel;
        public void SetHasTalkedAboutCancel() { this._hasTalkedAboutCancel = true; }
        public bool HasReadBoss1Tips => this._hasReadBoss1Tips;
        public void SetHasReadBoss1Tips() { this._hasReadBoss1Tips = true; }
        public bool HasReadBoss2Tips => this._hasReadBoss2Tips;
        public void SetHasReadBoss2Tips() { this._hasReadBoss2Tips = true; }
        public bool HasReadBoss3Tips => this._hasReadBoss3Tips;
        public void SetHasReadBoss3Tips() { this._hasReadBoss3Tips = true; }
        public bool HasReadBoss4Tips => this._hasReadBoss4Tips;
        public void SetHasReadBoss4Tips() { this._hasReadBoss4Tips = true; }
        public bool HasReadBoss5Tips => this._hasReadBoss5Tips;
        public void SetHasReadBoss5Tips() { this._hasReadBoss5Tips = true; }
        public bool IsBackFromGameover => this._isBackFromGameover;
        /// <summary>
        /// Ends a pending help offer and the back-from-game-over state together.
        /// </summary>
        public void SetHasReceivedHelp() { this._shouldHelpPlayer = false; this._isBackFromGameover = false; }
        public void SetHasAcquiredComputer() { this._hasAcquiredComputer = true; }
        public bool HasAcquiredComputer => this._hasAcquiredComputer;
        public void SetHasInstalledComputer() { this._hasInstalledComputer = true; }
        public bool HasInstalledComputer => this._hasInstalledComputer;
        public void SetHasReadComputerInstruction() { this._hasReadComputerInstruction = true; }
        public bool HasReadComputerInstruction => this._hasReadComputerInstruction;
        public void SetHasUsedComputer() { this._hasUsedComputer = true; }
        public bool HasUsedComputer => this._hasUsedComputer;

        public bool CanFirstRevive => this._hasReachedBossDoor;
        public bool CanTalkAboutCancel => this._hasReachedTheHub && this._hasTalkedAboutCancel == false;
        public bool CanBoss1Tips => this._hasReachedBossDoor && this._hasReadBoss1Tips == false;
        public bool CanBoss2Tips => this._hasReachedBossDoor && this._hasReadBoss2Tips == false;
        public bool CanBoss3Tips => this._hasReachedBossDoor && this._hasReadBoss3Tips == false;
        public bool CanBoss4Tips => this._hasReachedBossDoor && this._hasReadBoss4Tips == false;
        public bool CanBoss5Tips => this._hasReachedBossDoor && this._hasReadBoss5Tips == false;
        /// <summary>
        /// World N tips need world N-1 at exactly 0, so an eased world 1 at -1 blocks them, plus a
        /// stage of at least 3, 7, 11, 15 or 19 and the previous boss tips read. The stage and tips
        /// are read from Instance, the difficulty from this object.
        /// </summary>
        public bool CanWorld2Tips => this._world1difficulty == 0 && Instance._currentTileset >= 3 && Instance._hasReadBoss1Tips == true;
        public bool CanWorld3Tips => this._world2difficulty == 0 && Instance._currentTileset >= 7 && Instance._hasReadBoss2Tips == true;
        public bool CanWorld4Tips => this._world3difficulty == 0 && Instance._currentTileset >= 11 && Instance._hasReadBoss3Tips == true;
        public bool CanWorld5Tips => this._world4difficulty == 0 && Instance._currentTileset >= 15 && Instance._hasReadBoss4Tips == true;
        public bool CanWorld6Tips => this._world5difficulty == 0 && Instance._currentTileset >= 19 && Instance._hasReadBoss5Tips == true;
        public bool HasFreeSkillPoint => this._hasFreeSkillPoint;
        public void SetHasFreeSkillPoint() { this._hasFreeSkillPoint = true; }
        public bool HasStartedGame => this._hasStartedGame;
        public void SetHasStartedGame() { this._hasStartedGame = true; }
        public bool HasReachedBossDoor => this._hasReachedBossDoor;
        public void SetHasReachedBossDoor() { this._hasReachedBossDoor = true; }
        public bool HasBeatMiniBoss => this._hasBeatMiniBoss;
        public void SetHasBeatMiniBoss() { this._hasBeatMiniBoss = true; }
        public bool HasClearedALevel => this._hasClearedALevel;
        public void SetHasClearedALevel() { this._hasClearedALevel = true; }
        public bool HasEnteredAChallenge => this._hasEnteredAChallenge;
        public void SetHasEnteredAChallenge() { this._hasEnteredAChallenge = true; }
        /// <summary>
        /// Write-only; CanHubNPCTalk reads the stored state.
        /// </summary>
        public HubNPCState HubNPCState { set => this._hubNPCState = value; }
        public bool HasAcquiredCucumber => this._hasAcquiredCucumber;
        public void SetAcquiredCucumber() { this._hasAcquiredCucumber = true; }
        public void SetGameover() { this._gameover = true; }

        public string LogProgressStr => this._logProgressStr;
        public string BestiaryProgressStr => this._bestiaryProgressStr;
        public string AchievementsProgressStr => this._achievementsProgressStr;
        public string ComputerProgressStr => this._computerProgressStr;

        public int Tileset => this._currentTileset;

        public bool IsPostGame {
            get => this._isPostGame;
            set => this._isPostGame = value;
        }

        public PostGameOptionType PostGameWorld6 => this._postGameWorld6;
        public PostGameOptionType PostGameDifficulty => this._postGameDifficulty;
        public PostGameOptionType PostGameMoney => this._postGameMoney;
        public PostGameOptionType PostGameEnemy => this._postGameEnemy;
        public PostGameOptionType PostGameRooms => this._postGameRooms;
        public PostGameOptionType PostGameMaxHP => this._postGameMaxHP;
        public PostGameOptionType PostGameHP => this._postGameHP;
        public PostGameOptionType PostGameDamageChallenge => this._postGameDamageChallenge;
        public PostGameOptionType PostGameWaveChallenge => this._postGameWaveChallenge;
        public PostGameOptionType PostGameTrapChallenge => this._postGameTrapChallenge;
        public PostGameOptionType PostGameFloorChallenge => this._postGameFloorChallenge;
        public int PostGameBestScore => this._postGameBestScore;
        public void SetPostGameScore() {
            // Keeps the higher of this run's judges and the best so far, then saves. Example: a
            // best of 4 and 6 judges this run give 6.
            this._postGameBestScore = Math.Max(this.CurrentStatsJudges, this.PostGameBestScore);
            this.SaveStates(false, DataManager.Instance.CanBackupGameState);
        }

        public int Seed => this._seed;
        public bool HasRunState => this._hasRunState;
        /// <summary>
        /// A resumable run on stage 2 or below.
        /// </summary>
        public bool HasRunStateWithoutOption => this._hasRunState && this.Tileset <= 2;
        public void SetRunStateRestored() { this._hasRunState = false; }
        public void SetNewGame(bool restart) {
            // Set one below the start tileset, since ToNextLevel increments first. With
            // DebugStartingTileset at -1, the run starts on stage -1, before world 1: Level maps it
            // to the tutorial on a first game and to the hub after.
            this._currentTileset = GameStates.DebugStartingTileset - 1;
            this._hasRunState = false;
            // Carries a game over into the next run, then clears it so that StoreRunState can
            // store again.
            this._isBackFromGameover = this._gameover;
            this._gameover = false;
            this._statsAttempts++;
            this._seed = new Random().Next(Random.MaxRand);
            // Resets RunState before the run begins; SaveStates packs a RunState and
            // RestoreRunState loads one.
            new RunState().Reset();
            this.ResetRun();
            if (restart) {
                // World 1's easing is undone; an unbeaten world 1 stays unbeaten
                this._world1difficulty = Math.Max(this._world1difficulty, 0);
                this._isPostGame = false;
            }
            // InitBestiary runs before the first ToNextLevel, so its BinarySouls reward is banked
            // before the stage moves.
            this.InitBestiary();
            this.ToNextLevel(false);
        }

        /// <summary>
        /// Moves to the next stage, skips one more for hub steps, wraps the stage, calls BeatBoss
        /// for its bracket, handles post-game and resets the stage timer.
        /// </summary>
        public void ToNextLevel(bool toHub) {
            // Example: from stage 4 a hub step gives 5 and then 8; from stage 1 it gives 2 and
            // then 3, granting Shambair if it is missing.
            this._currentTileset++;

            if (toHub) {
                if (this._currentTileset == 5) {
                    this._currentTileset = 8;
                } else {
                    this._currentTileset++;
                    var step = AchievementCatalog.GetAchievement(Achievement.Shambair);
                    if (step != null && !step.Acquired) {
                        this.SetAchievement(Achievement.Shambair);
                    }
                }
            }

            // Once the sixth boss is beaten, a non-hub step wraps at 12 and a hub step does not
            // wrap; before that every step wraps at 24. C# keeps the sign, so -1 stays -1 and 24
            // becomes 0.
            if (this.HasBeatSixthBoss) {
                if (!toHub) {
                    this._currentTileset %= 12;
                }
            } else {
                this._currentTileset %= 24;
            }


            // Outside post-game mode every stage change calls BeatBoss for the new stage's
            // bracket: 0 or below gives 0, 1 to 4 gives 1, 5 to 8 gives 2, 9 to 12 gives 3, 13 to
            // 16 gives 4, 17 to 20 gives 5, and anything above 20 calls nothing. Example: entering
            // stage 6 calls BeatBoss(2), so world 2 goes to 0 unless it is already lower.
            if (this._currentTileset <= 0 && DataManager.Instance.GameMode != GameModeType.PostGame) {
                this.BeatBoss(0);
            } else if (this._currentTileset <= 4 && DataManager.Instance.GameMode != GameModeType.PostGame) {
                this.BeatBoss(1);
            } else if (this._currentTileset <= 8 && DataManager.Instance.GameMode != GameModeType.PostGame) {
                this.BeatBoss(2);
            } else if (this._currentTileset <= 12 && DataManager.Instance.GameMode != GameModeType.PostGame) {
                this.BeatBoss(3);
            } else if (this._currentTileset <= 16 && DataManager.Instance.GameMode != GameModeType.PostGame) {
                this.BeatBoss(4);
            } else if (this._currentTileset <= 20 && DataManager.Instance.GameMode != GameModeType.PostGame) {
                this.BeatBoss(5);
            }

            // Together with the check below, Exedore unlocks on stages 9 to 22.
            if (this._currentTileset < 23) {
                var step = AchievementCatalog.GetAchievement(Achievement.Exedore);
                if (step != null && !step.Acquired && this._currentTileset > 8) {
                    this.SetAchievement(Achievement.Exedore);
                }
            }

            // Post-game pins the stage to 0 after all the steps above.
            if (DataManager.Instance.GameMode == GameModeType.PostGame) {
                this._currentTileset = 0;
            }

            // A stage of 0 or below leaves the cleared flag as it was.
            if (this._currentTileset > 0) {
                this._hasClearedALevel = true;
            }

            this._currentTilesetTime = 0.0f;
        }

        /// <summary>
        /// The function that tracks the time.
        /// </summary>
        /// <param name="gameTime">The gametime, will include paused time. We substract it.</param>
        /// <param name="isPaused">If the game is paused.</param>
        public void UpdateTime(float gameTime, bool isPaused) {
            // Time counts only when gameTime moves forward, so repeated or older values are
            // ignored. When a pause starts, its gameTime is recorded. On the first unpaused
            // update, the span since that mark is taken off, for this and every later update, and
            // the mark is cleared. Zero means "not paused", so a pause that starts at gameTime 0
            // is never recorded.
            if (gameTime - this._totalPausedGameTime > this._currentGameTime) {
                this._currentGameTime = gameTime - this._totalPausedGameTime;
                this._currentTilesetTime += GameMain.ElapsedTimeInMilliseconds;

                // Paused Time Compute
                if (isPaused) {
                    if (this._currentPausedGameTime == 0)
                        this._currentPausedGameTime = gameTime;
                } else {
                    if (this._currentPausedGameTime != 0) {
                        // Example: a pause marked at gameTime 1000 and ended by an unpaused update
                        // at 4000 adds 3000 to the paused total and takes 3000 off the game time;
                        // the next update at 4100 then gives 4100 - 3000 = 1100.
                        this._totalPausedGameTime += gameTime - this._currentPausedGameTime;
                        this._currentGameTime -= gameTime - this._currentPausedGameTime;
                        this._currentTilesetTime -= GameMain.ElapsedTimeInMilliseconds;
                        this._currentPausedGameTime = 0;
                    }
                }
            }
        }

        public void UpdateUptime(float gameTime) {
            // Moves the game time forward to gameTime without taking paused spans off; older
            // values are ignored.
            if (gameTime > this._currentGameTime) {
                this._currentGameTime = gameTime;
            }
        }

        /// <summary>
        /// All three read milliseconds and truncate to long.
        /// </summary>
        public ClockState TotalTime => ClockState.ConvertMillisecond((long)this._statsTotalTime);
        public ClockState CurrentGameTime => ClockState.ConvertMillisecond((long)this._currentGameTime);
        public ClockState CurrentPausedGameTime => ClockState.ConvertMillisecond((long)this._currentPausedGameTime);

        /// <summary>
        /// Clamped to 100 here; the PlayerFury setter writes without any clamp.
        /// </summary>
        public void AddFury(float fury) { this._playerFury = MathHelper.Min(100.0f, this._playerFury + fury); }
        public float PlayerFury { get => this._playerFury; set => this._playerFury = value; }
        public float PlayerFuryThreshold {
            get {
                // Deep Breath raises the threshold from 80 to 100.
                float treshold = 80.0f; // 4 Percent last notch
                if (GameStates.Instance.HasDeepBreath) {
                    treshold = 100.0f; // 0% last notch
                }
                return treshold;
            }
        }

        public int CrystallizedSkillPoints { set => this._crystallizedSkillPoints = value; }

        public int PlayerHP { get => this._playerHP; set => this._playerHP = value; }
        public int PlayerMaxHP { get => this._playerMaxHP; set => this._playerMaxHP = value; }
        public int PlayerShield { get => this._playerShield; set => this._playerShield = value; }
        public int PlayerMaxShield => this._playerMaxShield;
        public float PlayerGamebleChance => this._gambleChance;
        public int CursedUpgradeTileset => this._cursedUpgradeTileset;
        public int PlayerAmmo { get => this._playerAmmo; set => this._playerAmmo = value; }

        public void ResetUnsettling() {
            // A new array replaces the old one, so arrays already handed out by
            // PlayerUnsettlingStates keep their states.
            this._playerUnsettlingStates = new UnsettlingState[6] { UnsettlingState.None, UnsettlingState.None, UnsettlingState.None, UnsettlingState.None, UnsettlingState.None, UnsettlingState.None };
        }

        /// <summary>
        /// Returns the live array; writes through it change the saved state.
        /// </summary>
        public UnsettlingState[] PlayerUnsettlingStates => this._playerUnsettlingStates;
        public DropWeaponType PlayerWeapon => this._playerWeapon;
        public PlayerWeaponMod PlayerWeaponMod1 => this._playerWeaponMod1;
        public PlayerWeaponMod PlayerWeaponMod2 => this._playerWeaponMod2;
        public PlayerWeaponMod PlayerWeaponMod3 => this._playerWeaponMod3;

        /// <summary>
        /// 1.0 when any of the three slots holds the mod, otherwise 0.
        /// </summary>
        public float PiercingModifier => this._playerWeaponMod1 == PlayerWeaponMod.Piercing || this._playerWeaponMod2 == PlayerWeaponMod.Piercing || this._playerWeaponMod3 == PlayerWeaponMod.Piercing ? 1.0f : 0.0f;
        public float StunningModifier => this._playerWeaponMod1 == PlayerWeaponMod.Stunning || this._playerWeaponMod2 == PlayerWeaponMod.Stunning || this._playerWeaponMod3 == PlayerWeaponMod.Stunning ? 1.0f : 0.0f;

        /// <summary>
        /// Equips a weapon with three mods, applying the upgrade side effects of the pick before
        /// the slots are replaced.
        /// </summary>
        public void SetPlayerWeapon(DropWeaponType type, PlayerWeaponMod mod1, PlayerWeaponMod mod2, PlayerWeaponMod mod3) {
            // Set for Achievements
            if (mod1 != PlayerWeaponMod.None) {
                this.SetReadWeaponMod(mod1);
            }
            if (mod2 != PlayerWeaponMod.None) {
                this.SetReadWeaponMod(mod2);
            }
            if (mod3 != PlayerWeaponMod.None) {
                this.SetReadWeaponMod(mod3);
            }

            var step = AchievementCatalog.GetAchievement(Achievement.Collector);
            if (step != null && !step.Acquired) {
                bool hasReadAllMod = true;
                // Collector needs every mod from Bleeding up to, but not including, Count to be
                // marked; the scan reads Instance's flags.
                for (int i = (int)PlayerWeaponMod.Bleeding; i < (int)PlayerWeaponMod.Count; i++) {
                    if (GameStates.Instance._readWeaponMods[i] == false) {
                        hasReadAllMod = false;
                    }
                }
                if (hasReadAllMod == true) {
                    this.SetAchievement(Achievement.Collector);
                }
            }

            // Set Weapon skill points upgrades.
            if (GameStates.Instance.HasHardSkin) // If has Upgrade: Hard Skin
            {
                // Under Hard Skin each call with a Shield raises max HP by one, however often the
                // shield is picked up.
                if (type == DropWeaponType.Shield) {
                    this._playerMaxHP += 1;
                }
            }

            // Set Weapon reload upgrades
            if (GameStates.Instance.HasBulletBending) // If has Upgrade: Bullet Bending
            {
                // One bonus per call even when several slots are Bouncing: +5 reload and +10 max
                // ammo.
                if (mod1 == PlayerWeaponMod.Bouncing || mod2 == PlayerWeaponMod.Bouncing || mod3 == PlayerWeaponMod.Bouncing) {
                    this._playerReloadBonus += 5;
                    this._playerMaxAmmoBonus += 10;
                }
            }

            // Set Special Cooldown modifier
            if (GameStates.Instance.HasSuperHot) // If has Upgrade: Super Hot
            {
                // Counts every mod marked as seen, from index 0 up to Count, not just the three
                // equipped. Example: four mods seen give a bonus of 20, which
                // SpecialCooldownModifier reads as 0.2.
                int maxModsWithValue = 0;
                for (int i = 0; i < (int)PlayerWeaponMod.Count; i++) {
                    if (GameStates.Instance._readWeaponMods[i] == true) {
                        maxModsWithValue++;
                    }
                }
                this._playerSpecialCooldownBonus = maxModsWithValue * 5;
            }

            // If Upgrade Second Wind
            if (GameStates.Instance.HasSecondWind) {
                // With both Second Wind and Super Dragon Punch, the later assignment wins and the
                // special ends full.
                this.PlayerSpecialProgress = 0.0f;
            }

            // If has Upgrade: Super Dragon Punch
            if (GameStates.Instance.HasSuperDragonPunch) {
                this.PlayerSpecialProgress = GameStates._playerSpecialFull;
            }

            // The weapon and mods are stored last; the checks above read the arguments, not the
            // old slots.
            this._playerWeapon = type;
            this._playerWeaponMod1 = mod1;
            this._playerWeaponMod2 = mod2;
            this._playerWeaponMod3 = mod3;
        }

        /// <summary>
        /// Adds one mod to the equipped weapon: upgrade side effects are applied first, then the
        /// mod is placed.
        /// </summary>
        public void AddWeaponMod(PlayerWeaponMod mod) {
            // Set Weapon skill points upgrades.
            if (GameStates.Instance.HasHardSkin && this._playerWeapon == DropWeaponType.Shield && this._playerWeaponMod1 == PlayerWeaponMod.None && this._playerWeaponMod2 == PlayerWeaponMod.None && this._playerWeaponMod3 == PlayerWeaponMod.None) {
                this._playerMaxHP += 1;
            }
            // Set Weapon reload upgrades
            if (GameStates.Instance.HasBulletBending && mod == PlayerWeaponMod.Bouncing) {
                this._playerReloadBonus += 5;
                this._playerMaxAmmoBonus += 10;
            }

            // Set Special Cooldown modifier
            if (GameStates.Instance.HasSuperHot) // If has Upgrade: Super Hot, modulo every 3 mods.
            {
                // Cycles the bonus through 0, 5 and 10. Example: 10 becomes (2 + 1) % 3 = 0; a
                // bonus of 20 set by SetPlayerWeapon becomes (4 + 1) % 3 = 2, so 10.
                this._playerSpecialCooldownBonus = ((this._playerSpecialCooldownBonus / 5 + 1) % 3) * 5;
            }

            // If Upgrade Second Wind
            if (GameStates.Instance.HasSecondWind) {
                this.PlayerSpecialProgress = 0.0f;
            }

            // If has Upgrade: Super Dragon Punch
            if (GameStates.Instance.HasSuperDragonPunch) {
                // Reads the slots before the new mod is placed, so the special fills only when at
                // least two slots were already taken; adding a second mod to one filled slot does
                // not fill it.
                if ((GameStates.Instance.PlayerWeaponMod1 != PlayerWeaponMod.None && GameStates.Instance.PlayerWeaponMod2 != PlayerWeaponMod.None) || (GameStates.Instance.PlayerWeaponMod2 != PlayerWeaponMod.None && GameStates.Instance.PlayerWeaponMod3 != PlayerWeaponMod.None) || (GameStates.Instance.PlayerWeaponMod3 != PlayerWeaponMod.None && GameStates.Instance.PlayerWeaponMod1 != PlayerWeaponMod.None)) {
                    this.PlayerSpecialProgress = GameStates._playerSpecialFull;
                }
            }

            // Bleeding always goes into slot 3, shifting the others left and dropping slot 1's
            // mod; any other mod takes the first empty slot and otherwise overwrites slot 3.
            if (mod == PlayerWeaponMod.Bleeding) {
                this._playerWeaponMod1 = this._playerWeaponMod2;
                this._playerWeaponMod2 = this._playerWeaponMod3;
                this._playerWeaponMod3 = mod;
            } else if (this._playerWeaponMod1 == PlayerWeaponMod.None) {
                this._playerWeaponMod1 = mod;
            } else if (this._playerWeaponMod2 == PlayerWeaponMod.None) {
                this._playerWeaponMod2 = mod;
            } else {
                this._playerWeaponMod3 = mod;
            }
        }

        public bool HasBleeding => this._playerWeaponMod1 == PlayerWeaponMod.Bleeding || this._playerWeaponMod2 == PlayerWeaponMod.Bleeding || this._playerWeaponMod3 == PlayerWeaponMod.Bleeding;
        public bool HasPhasing => this._playerWeaponMod1 == PlayerWeaponMod.Phasing || this._playerWeaponMod2 == PlayerWeaponMod.Phasing || this._playerWeaponMod3 == PlayerWeaponMod.Phasing;
        public bool HasBanishing => this._playerWeaponMod1 == PlayerWeaponMod.Banishing || this._playerWeaponMod2 == PlayerWeaponMod.Banishing || this._playerWeaponMod3 == PlayerWeaponMod.Banishing;
        public bool HasStunning => this._playerWeaponMod1 == PlayerWeaponMod.Stunning || this._playerWeaponMod2 == PlayerWeaponMod.Stunning || this._playerWeaponMod3 == PlayerWeaponMod.Stunning;
        public bool HasPiercing => this._playerWeaponMod1 == PlayerWeaponMod.Piercing || this._playerWeaponMod2 == PlayerWeaponMod.Piercing || this._playerWeaponMod3 == PlayerWeaponMod.Piercing;
        public bool HasBouncing => this._playerWeaponMod1 == PlayerWeaponMod.Bouncing || this._playerWeaponMod2 == PlayerWeaponMod.Bouncing || this._playerWeaponMod3 == PlayerWeaponMod.Bouncing;
        public bool HasTranquilizing => this._playerWeaponMod1 == PlayerWeaponMod.Tranquilizing || this._playerWeaponMod2 == PlayerWeaponMod.Tranquilizing || this._playerWeaponMod3 == PlayerWeaponMod.Tranquilizing;
        public bool HasUnsettling => this._playerWeaponMod1 == PlayerWeaponMod.Unsettling || this._playerWeaponMod2 == PlayerWeaponMod.Unsettling || this._playerWeaponMod3 == PlayerWeaponMod.Unsettling;

        public int PlayerMoney { get => this._playerMoney; set => this._playerMoney = value; }
        public int PlayerPendingMoney { get => this._playerPendingMoney; set => this._playerPendingMoney = value; }
        public int VampireMoney => this._vampireMoney;

        public void SetAchievement(Achievement achievement) {
            // AchievementHelper hears of an achievement only on its first unlock; later calls only
            // rewrite the flag.
            if (!this._acquiredAchievements[(int)achievement]) {
                AchievementHelper.Instance.UnlockAchievement(achievement);
            }
            this._acquiredAchievements[(int)achievement] = true;
        }

        public bool[] AcquiredAchievements => this._acquiredAchievements;

        public void SetReadWeaponMod(PlayerWeaponMod mod) {
            this._readWeaponMods[(int)mod] = true;
        }

        public int PlayerSkillPoints { get => this._playerSkillPoints; set => this._playerSkillPoints = value; }
        public int PlayerPendingSkillPoints { get => this._playerPendingSkillPoints; set => this._playerPendingSkillPoints = value; }

        public int PlayerHighCombo { get => this._playerHighCombo; set => this._playerHighCombo = value; }
        public int PlayerLowCombo { get => this._playerLowCombo; set => this._playerLowCombo = value; }
        /// <summary>
        /// Example: high 1 and low 2 give 1 * 3 + 2 + 1 = 6; both at 0 give 1.
        /// </summary>
        public int PlayerIndexedCombo => this._playerHighCombo * 3 + this._playerLowCombo + 1;

        public void ApplyMoneyCombo() {
            // Example: 100 pending at multiplier 6 adds 600 to both stats, even when the MaxMoney
            // cap keeps the wallet lower.
            this._playerMoney = Math.Min(GameSettings.MaxMoney, this._playerMoney + this._playerPendingMoney * this.PlayerIndexedCombo);
            this._statsMoney += (uint)(this._playerPendingMoney * this.PlayerIndexedCombo);
            this._currentStatsMoney += this._playerPendingMoney * this.PlayerIndexedCombo;
            this._playerPendingMoney = 0;
        }

        public void ApplySkillPointsCombo() {
            // The stats receive the full product; only the player's total is cut to 7 afterwards.
            this._playerSkillPoints += this._playerPendingSkillPoints * this.PlayerIndexedCombo;

            this._statsSkillPoints += (uint)(this._playerPendingSkillPoints * this.PlayerIndexedCombo);
            this._currentStatsSkillPoints += this._playerPendingSkillPoints * this.PlayerIndexedCombo;
            this._playerPendingSkillPoints = 0;

            if (this._playerSkillPoints >= 7) {
                this._playerSkillPoints = 7;
            }
        }

        public float PlayerSpecialProgress { get => this._playerSpecialProgress; set => this._playerSpecialProgress = value; }
        /// <summary>
        /// Second Wind halves what counts as full, 50 instead of 100.
        /// </summary>
        public bool IsPlayerSpecialFull => this._playerSpecialProgress >= (GameStates.Instance.HasSecondWind ? 50.0f : GameStates._playerSpecialFull);
        public float PlayerSpecialFull => GameStates.Instance.HasSecondWind ? 50.0f : GameStates._playerSpecialFull;
        public int PlayerSpecialSlash { get => this._playerSpecialSlash; set => this._playerSpecialSlash = value; }

        public int PlayerMaxAmmoBonus { get => this._playerMaxAmmoBonus; set => this._playerMaxAmmoBonus = value; }
        public int PlayerReloadBonus { get => this._playerReloadBonus; set => this._playerReloadBonus = value; }
        public int PlayerStunDmgBonus { get => this._playerStunDmgBonus; set => this._playerStunDmgBonus = value; }
        public int PlayerSwordDmgBonus { get => this._playerSwordDmgBonus; set => this._playerSwordDmgBonus = value; }
        public int PlayerDroneDmgBonus { get => this._playerDroneDmgBonus; set => this._playerDroneDmgBonus = value; }
        public int PlayerSpecialCooldownBonus { get => this._playerSpecialCooldownBonus; set => this._playerSpecialCooldownBonus = value; } // Added Modulo 3 on both appearance location

        public void ResetUpgrades() {
            this._upgradesOrder = new long[3] { -1, -1, -1 };
            this._upgrades = UpgradeType.None;
        }

        /// <summary>
        /// Applies one upgrade: records its pick order, ORs its flag in, then runs its one-off
        /// effect on HP, fury, money, bonuses or the map.
        /// </summary>
        public void GiveUpgrade(UpgradeType upgrade, Room[,] level, MapRoomState[,] map, Player player, bool isUpgradeRoom) {
            // Records the pick order in the first free slot, only while the juggler counter is 0,
            // and never records Upgrade Juggler or Double Edge. Picks past the three slots go
            // unrecorded.
            if (this._upgradeJugglerCount == 0 && upgrade != UpgradeType.UpgradeJuggler && upgrade != UpgradeType.DoubleEdge) {
                int slot = Array.IndexOf(this._upgradesOrder, -1L);
                if (slot >= 0) {
                    this._upgradesOrder[slot] = (long)upgrade;
                }
            }

            // The flag is set even when the pick order was not recorded.
            this._upgrades |= upgrade;

            switch (upgrade) {
                case UpgradeType.Determinaton:
                    // Keeps a full bar full: 4 of 4 HP becomes 5 of 5, while 3 of 4 becomes 3 of
                    // 5.
                    if (this._playerHP == this._playerMaxHP) this._playerHP++;
                    this._playerMaxHP++;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.PotatoTransfusion:
                    this._playerMaxHP++;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.NumbingField:
                    // Halves fury: 80 becomes 40.
                    this._playerFury -= this._playerFury * 0.5f;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.BearSpirit:
                    this._playerMaxHP++;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.FloorIsLava:
                    this._playerMaxHP++;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.TwiceTheRage:
                    this._playerHP += 2;
                    this._playerMaxHP += 2;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.QualityLooter:
                    // QualityLooter, GenerousAltar and BloodBullet cost max HP, while TwiceTheRage
                    // and GreedyAltar add to both HP and max HP.
                    this._playerHP -= 1;
                    this._playerMaxHP -= 1;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.GenerousAltar:
                    this._playerHP -= 2;
                    this._playerMaxHP -= 2;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.GreedyAltar:
                    this._playerHP += 2;
                    this._playerMaxHP += 2;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.BloodBullet:
                    this._playerMaxHP -= 1;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.MinibossTracer:
                    // The map cell of the room the player is in, changed in place.
                    ref MapRoomState state = ref map[Level.RoomX, Level.RoomY];
                    // Clears the secret, locked, item and enemy-only marks of the room the player
                    // stands in; a mini-boss room then becomes Normal and its spawned flag is
                    // cleared.
                    state.State &= ~(RoomState.Secret | RoomState.Secret2 | RoomState.Locked | RoomState.Item | RoomState.Item2 | RoomState.OnlyEnemy);
                    if (state.RoomType == RoomType.McGuffin) {
                        state.RoomType = RoomType.Normal;
                        this._generatedMiniBoss[0] = false;
                    }
                    if (state.RoomType == RoomType.ItemRandomGift) {
                        this._generatedMiniBoss[1] = false;
                        state.RoomType = RoomType.Normal;
                    }
                    if (state.RoomType == RoomType.ItemLargeRandomGift) {
                        this._generatedMiniBoss[2] = false;
                        state.RoomType = RoomType.Normal;
                    }
                    if (state.RoomType == RoomType.ItemSmallRandomGift) {
                        this._generatedMiniBoss[3] = false;
                        state.RoomType = RoomType.Normal;
                    }
                    break;
                case UpgradeType.Vampire:
                    // Stores the current money before it is zeroed below.
                    this._vampireMoney = this._playerMoney;
                    this._cursedUpgradeTileset = 24;

                    // Revert Ascension from Juggler
                    if (this._playerHP < this._playerMaxHP) {
                        // HP and shield below their maxima are doubled before both maxima are set
                        // to 2.
                        this._playerHP *= 2;
                    }
                    if (this._playerShield < this._playerMaxShield) {
                        this._playerShield *= 2;
                    }

                    this._playerMaxHP = 2;
                    this._playerMaxShield = 2;

                    this._playerMoney = 0;
                    this._playerMaxAmmoBonus = 0;
                    this._playerReloadBonus = 0;
                    this._playerSwordDmgBonus = 0;
                    this._playerStunDmgBonus = 0;
                    this._playerDroneDmgBonus = 0;
                    this._playerSpecialCooldownBonus = 0;

                    this._gambleChance = 0;
                    this._crystallizedSkillPoints = 0;

                    // The upgrade mark survives only when an HP item was also used.
                    this._hasUsedUpgrade &= this._hasUsedHPItem;
                    break;
                case UpgradeType.Blessing:
                    // Adds 1 << 6, that is 64, to the value; the field is not saved, and
                    // HasPersistantBlessing turns true once it leaves its start value.
                    this._persistantUpgrade += 1 << 6;
                    break;
                case UpgradeType.Accursed:
                    // Accursed clears the unsettling array in place and, unlike Vampire, zeroes
                    // the stored vampire money and the three mods but leaves the wallet and the
                    // crystallized points.
                    for (int i = 0; i < this._playerUnsettlingStates.Length; i++) {
                        this._playerUnsettlingStates[i] = UnsettlingState.None;
                    }
                    this._vampireMoney = 0;
                    this._cursedUpgradeTileset = 24;

                    // Revert Accursed from Juggler
                    if (this._playerHP < this._playerMaxHP) {
                        this._playerHP *= 2;
                    }
                    if (this._playerShield < this._playerMaxShield) {
                        this._playerShield *= 2;
                    }

                    this._playerMaxHP = 2;
                    this._playerMaxShield = 2;

                    this._playerMaxAmmoBonus = 0;
                    this._playerReloadBonus = 0;
                    this._playerSwordDmgBonus = 0;
                    this._playerStunDmgBonus = 0;
                    this._playerDroneDmgBonus = 0;
                    this._playerSpecialCooldownBonus = 0;

                    this._playerWeaponMod1 = PlayerWeaponMod.None;
                    this._playerWeaponMod2 = PlayerWeaponMod.None;
                    this._playerWeaponMod3 = PlayerWeaponMod.None;
                    this._gambleChance = 0;

                    this._hasUsedUpgrade &= this._hasUsedHPItem;
                    break;
                case UpgradeType.Gamble: // Reset money if Ascension are taken after...
                    // Example: vampire money 500 and money 200 leave 300 stored and 0 in hand; the
                    // chance grows by 0.25 per pick.
                    this._gambleChance += 0.25f;
                    this._vampireMoney -= this._playerMoney;
                    this._playerMoney = 0;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.InstantUpgrade:
                    this._playerMaxHP++;
                    this._hasUsedUpgrade = true;
                    break;
                case UpgradeType.DoubleEdge: {
                        // DoubleEdge drops every other upgrade and the recorded order, keeping
                        // only itself in the first slot.
                        this._upgradesOrder = new long[3] { (long)UpgradeType.DoubleEdge, -1, -1 };
                        this._upgrades = UpgradeType.DoubleEdge;
                        this._playerMaxHP -= 2;
                        this._hasUsedUpgrade = true;
                        bool hasUpgraded = false;
                        // Draws among six upgrades until one not owned comes up and gives it with
                        // isUpgradeRoom false; ownership is read from Instance. With a juggler
                        // count of 0, the upgrade given lands in the second order slot.
                        while (hasUpgraded == false) {
                            switch (Randomizer.Instance.Main.Next(6)) {
                                case 0:
                                    hasUpgraded = GameStates.Instance.HasDeterminaton == false;
                                    if (hasUpgraded) {
                                        this.GiveUpgrade(UpgradeType.Determinaton, level, map, player, false);
                                    }

                                    break;
                                case 1:
                                    hasUpgraded = GameStates.Instance.HasPotatoTransfusion == false;
                                    if (hasUpgraded) {
                                        this.GiveUpgrade(UpgradeType.PotatoTransfusion, level, map, player, false);
                                    }

                                    break;
                                case 2:
                                    hasUpgraded = GameStates.Instance.HasNumbingField == false;
                                    if (hasUpgraded) {
                                        this.GiveUpgrade(UpgradeType.NumbingField, level, map, player, false);
                                    }

                                    break;
                                case 3:
                                    hasUpgraded = GameStates.Instance.HasBearSpirit == false;
                                    if (hasUpgraded) {
                                        this.GiveUpgrade(UpgradeType.BearSpirit, level, map, player, false);
                                    }

                                    break;
                                case 4:
                                    hasUpgraded = GameStates.Instance.HasFloorIsLava == false;
                                    if (hasUpgraded) {
                                        this.GiveUpgrade(UpgradeType.FloorIsLava, level, map, player, false);
                                    }

                                    break;
                                case 5:
                                    hasUpgraded = GameStates.Instance.HasTwiceTheRage == false;
                                    if (hasUpgraded) {
                                        this.GiveUpgrade(UpgradeType.TwiceTheRage, level, map, player, false);
                                    }

                                    break;
                            }
                        }
                        break;
                    }
            }
        }

        public UpgradeType Upgrades => this._upgrades;
        public long[] UpgradesOrder => this._upgradesOrder;

        public bool HasDodgeRoll => this._upgrades.HasFlag(UpgradeType.DodgeRoll);
        public bool HasFusionCore => this._upgrades.HasFlag(UpgradeType.FusionCore);
        public bool HasTurboLoot => this._upgrades.HasFlag(UpgradeType.TurboLoot);
        public bool HasInstantGift => this._upgrades.HasFlag(UpgradeType.InstantGift);
        public bool HasStunLocker => this._upgrades.HasFlag(UpgradeType.StunLocker);
        public bool HasBitingHarder => this._upgrades.HasFlag(UpgradeType.BitingHarder);
        public bool HasHeavyHitter => this._upgrades.HasFlag(UpgradeType.HeavyHitter);
        public bool HasKeenEye => this._upgrades.HasFlag(UpgradeType.KeenEye);
        public bool HasUltraCombo => this._upgrades.HasFlag(UpgradeType.UltraCombo);
        public bool HasThreatDampener => this._upgrades.HasFlag(UpgradeType.ThreatDampener);
        public bool HasMercifulShop => this._upgrades.HasFlag(UpgradeType.MercifulShop);
        public bool HasSuperHot => this._upgrades.HasFlag(UpgradeType.SuperHot);
        public bool HasLaidDownArms => this._upgrades.HasFlag(UpgradeType.LaidDownArms);
        public bool HasFreeHit => this._upgrades.HasFlag(UpgradeType.FreeHit);
        public bool HasLuckyCharm => this._upgrades.HasFlag(UpgradeType.LuckyCharm);
        public bool HasHardSkin => this._upgrades.HasFlag(UpgradeType.HardSkin);
        public bool HasDeterminaton => this._upgrades.HasFlag(UpgradeType.Determinaton);
        public bool HasNumbingField => this._upgrades.HasFlag(UpgradeType.NumbingField);
        public bool HasDoubleBleeding => this._upgrades.HasFlag(UpgradeType.DoubleBleeding);
        public bool HasBearSpirit => this._upgrades.HasFlag(UpgradeType.BearSpirit);
        public bool HasFloorIsLava => this._upgrades.HasFlag(UpgradeType.FloorIsLava);
        public bool HasTwiceTheRage => this._upgrades.HasFlag(UpgradeType.TwiceTheRage);
        public bool HasQualityLooter => this._upgrades.HasFlag(UpgradeType.QualityLooter);
        public bool HasEmpowerment => this._upgrades.HasFlag(UpgradeType.Empowerment);
        public bool HasBulletBending => this._upgrades.HasFlag(UpgradeType.BulletBending);
        public bool HasGenerousAltar => this._upgrades.HasFlag(UpgradeType.GenerousAltar);
        public bool HasHighConfidence => this._upgrades.HasFlag(UpgradeType.HighConfidence);
        public bool HasInstantMod => this._upgrades.HasFlag(UpgradeType.InstantMod);
        public bool HasBloodFavor => this._upgrades.HasFlag(UpgradeType.BloodFavor);
        public bool HasTopPredator => this._upgrades.HasFlag(UpgradeType.TopPredator);
        public bool HasLastStand => this._upgrades.HasFlag(UpgradeType.LastStand);
        public bool HasRolling => this._upgrades.HasFlag(UpgradeType.Rolling);
        public bool HasFasterDragon => this._upgrades.HasFlag(UpgradeType.FasterDragon);
        public bool HasLargerSmash => this._upgrades.HasFlag(UpgradeType.LargerSmash);
        public bool HasSuperDragonPunch => this._upgrades.HasFlag(UpgradeType.SuperDragonPunch);
        public bool HasSecondWind => this._upgrades.HasFlag(UpgradeType.SecondWind);
        public bool HasGlassCannnon => this._upgrades.HasFlag(UpgradeType.GlassCannnon);
        public bool HasAbsorbingSmash => this._upgrades.HasFlag(UpgradeType.AbsorbingSmash);
        public bool HasGamble => this._upgrades.HasFlag(UpgradeType.Gamble);
        public bool HasTransmute => this._upgrades.HasFlag(UpgradeType.Transmute);
        public bool HasVampire => this._upgrades.HasFlag(UpgradeType.Vampire);
        public bool HasTradeOff => this._upgrades.HasFlag(UpgradeType.TradeOff);
        public bool HasInstantUpgrade => this._upgrades.HasFlag(UpgradeType.InstantUpgrade);
        public bool HasDoubleEdge => this._upgrades.HasFlag(UpgradeType.DoubleEdge);
        public bool HasBloodBullet => this._upgrades.HasFlag(UpgradeType.BloodBullet);

        public void GiveSkill(SkillType skill) {
            // Example: SuperFury then ChargingFury counts one branch; ExtremeTorque counts one and
            // brings SuperFury, so a later ChargingFury counts none.
            bool isChargingSkill = skill == SkillType.SuperFury || skill == SkillType.ChargingFury;
            bool isFirstChargingSkill = isChargingSkill && !(this._skills.HasFlag(SkillType.SuperFury) || this._skills.HasFlag(SkillType.ChargingFury));
            if (isFirstChargingSkill || isChargingSkill == false) {
                this._unlockedSkillBranches++;
            }

            this._skills |= skill;
            switch (skill) {
                case SkillType.LongBlast:
                    // LongBlast raises the max combo to 3, which RemoveSkill puts back to 2, and
                    // like LethalBlast it brings Blast with it.
                    this._maxCombo = 3;
                    this._skills |= SkillType.Blast;
                    break;
                case SkillType.LethalBlast:
                    this._skills |= SkillType.Blast;
                    break;
                case SkillType.DeepBreath:
                    this._skills = this._skills.SetLength(SkillType.MaxLength, 7, 4);
                    this._skills = this._skills.SetCap(SkillType.MaxLength, 7);
                    break;
                case SkillType.ExtremeTorque:
                    this._skills |= SkillType.SuperFury;
                    break;
                case SkillType.DyingHard:
                    // Dying Hard adds 2 max HP and heals fully.
                    this._playerMaxHP += 2;
                    this._playerHP = this._playerMaxHP;
                    break;
                case SkillType.ChargingFury:
                    this._skills |= SkillType.LethalClub;
                    break;
            }
        }

        public void SwitchSkill(SkillType skill) {
            // Only Fury and ChargingFury switch; turning one off sets ManualOverride and turning
            // one on clears it, whatever the other's state. Any other skill is ignored.
            if (skill == SkillType.Fury) {
                if (this._enabledSkills.HasFlag(SkillType.Fury)) {
                    this._enabledSkills &= ~SkillType.Fury;
                    this._enabledSkills |= SkillType.ManualOverride;
                } else {
                    this._enabledSkills |= SkillType.Fury;
                    this._enabledSkills &= ~SkillType.ManualOverride;
                }
            } else if (skill == SkillType.ChargingFury) {
                if (this._enabledSkills.HasFlag(SkillType.ChargingFury)) {
                    this._enabledSkills &= ~SkillType.ChargingFury;
                    this._enabledSkills |= SkillType.ManualOverride;
                } else {
                    this._enabledSkills |= SkillType.ChargingFury;
                    this._enabledSkills &= ~SkillType.ManualOverride;
                }
            }
        }

        public void RemoveSkill(SkillType skill) {
            // Removed from both the owned and the enabled sets, then the linked skills and HP that
            // GiveSkill added are taken back.
            this._skills &= ~skill;
            this._enabledSkills &= ~skill;
            switch (skill) {
                case SkillType.LongBlast:
                    this._maxCombo = 2;
                    this._skills &= ~SkillType.Blast;
                    break;
                case SkillType.LethalBlast:
                    this._skills &= ~SkillType.Blast;
                    break;
                case SkillType.ExtremeTorque:
                    this._skills &= ~SkillType.SuperFury;
                    break;
                case SkillType.DyingHard:
                    this._playerMaxHP -= 2;
                    // HP is cut down to the new maximum.
                    this._playerHP = Math.Min(this._playerHP, this._playerMaxHP);
                    break;
                case SkillType.ChargingFury:
                    this._skills &= ~SkillType.LethalClub;
                    break;
            }
        }

        public SkillType Skills => this._skills;
        public SkillType EnabledSkills => this._enabledSkills;
        public int UnlockedSkillBranches => this._unlockedSkillBranches;

        public bool HasGroundPound => this._skills.HasFlag(SkillType.GroundPound);
        public bool HasLightningTravel => this._skills.HasFlag(SkillType.LightningTravel);
        public bool HasCombo => this._skills.HasFlag(SkillType.Combo);
        public bool HasGyroscopicCompass => this._skills.HasFlag(SkillType.GyroscopicCompass);
        public bool HasStartingPackage => this._skills.HasFlag(SkillType.StartingPackage);
        public bool HasDeepBreath => this._skills.HasFlag(SkillType.DeepBreath);
        public bool HasDeadlyCombo => this._skills.HasFlag(SkillType.DeadlyCombo);
        public bool HasSuperFury => this._skills.HasFlag(SkillType.SuperFury);
        public bool HasLivingDangerously => this._skills.HasFlag(SkillType.LivingDangerously);
        public bool HasLethalClub => this._skills.HasFlag(SkillType.LethalClub);
        public bool HasStrikingSmash => this._skills.HasFlag(SkillType.StrikingSmash);
        public bool HasSmashDash => this._skills.HasFlag(SkillType.SmashDash);
        public bool HasExtremeTorque => this._skills.HasFlag(SkillType.ExtremeTorque);
        public bool HasManualOverride => this._skills.HasFlag(SkillType.ManualOverride);
        public bool HasDyingHard => this._skills.HasFlag(SkillType.DyingHard);
        public bool HasChargingFury => this._skills.HasFlag(SkillType.ChargingFury);
        public bool HasOakSkin => this._skills.HasFlag(SkillType.OakSkin);
        public bool HasResilient => this._skills.HasFlag(SkillType.Resilient);
        public bool HasDirtyBarry => this._skills.HasFlag(SkillType.DirtyBarry);
        public bool HasChainDash => this._skills.HasFlag(SkillType.ChainDash);
        public bool HasRainingBlood => this._skills.HasFlag(SkillType.RainingBlood);
        public bool HasCrystallization => this._skills.HasFlag(SkillType.Crystallization);
        public bool HasBet => this._skills.HasFlag(SkillType.Bet);
        public bool HasConcussion => this._skills.HasFlag(SkillType.Concussion);
        public bool HasPersistantBlessing => this._persistantUpgrade != UpgradeType.PermaSkillBranch;

        public UpgradeType PersistantBlessing => this._persistantUpgrade;

        public bool HasRoundTripSlap => this._skills.HasFlag(SkillType.RoundTripSlap);
        public bool HasLetsRoll => this._skills.HasFlag(SkillType.LetsRoll);

        public bool HasAccursed => this._upgrades.HasFlag(UpgradeType.Accursed);
        public bool HasAscension => this._upgrades.HasFlag(UpgradeType.Vampire);

        public bool HasDeepUnderstanding => false; // Disabled for this update

        public int UpgradeJugglerCount { set => this._upgradeJugglerCount = value; }

        /// <summary>
        /// Bonuses are stored as percentages. Example: a sword bonus of 20 gives 0.2, plus 0.25
        /// times the fury fraction (fury / 100) outside combat when Lethal Club is owned.
        /// </summary>
        public float SlashDamageModifier => this._playerSwordDmgBonus / 100.0f + (this.HasLethalClub && GameStates.Instance.EquipmentState != EquipmentStateType.Combat ? 0.25f * this._playerFury / 100.0f : 0.0f);
        public float StunDamageModifier => this._playerStunDmgBonus / 100.0f;
        /// <summary>
        /// Same scheme as the slash modifier, with Raining Blood for drones and Crystallization for
        /// cooldowns.
        /// </summary>
        public float DroneDamageModifier => this._playerDroneDmgBonus / 100.0f + (this.HasRainingBlood && GameStates.Instance.EquipmentState != EquipmentStateType.Combat ? 0.25f * this._playerFury / 100.0f : 0.0f);
        public float SpecialCooldownModifier => this._playerSpecialCooldownBonus / 100.0f + (this.HasCrystallization && GameStates.Instance.EquipmentState != EquipmentStateType.Combat ? 0.25f * this._playerFury / 100.0f : 0.0f);
        public int MaxCombo => this._maxCombo;
        /// <summary>
        /// Each point of HP plus shield short of 4 takes 0.25 off, and Math.Min keeps the result at
        /// or below 1. Example: HP 2 and shield 1 give 1 - 0.25 = 0.75; HP 1 and no shield give
        /// 0.25; HP 5 gives 1.25, cut to 1.
        /// </summary>
        public float ShopDiscount => this.HasMercifulShop ? Math.Min(1.0f, 1.0f - 0.25f * (4.0f - this._playerHP - 1.0f * this._playerShield)) : 1.0f;

        public LogEntry Logs => this._logs;

        public void GiveLog(LogEntry log) {
            // The six world-final logs are added silently; any other new log also re-runs the
            // achievement checks and saves, and a log already held skips both.
            switch (log) {
                case LogEntry.World1Final:
                    this._logs |= log;
                    break;
                case LogEntry.World2Final:
                    this._logs |= log;
                    break;
                case LogEntry.World3Final:
                    this._logs |= log;
                    break;
                case LogEntry.World4Final:
                    this._logs |= log;
                    break;
                case LogEntry.World5Final:
                    this._logs |= log;
                    break;
                case LogEntry.World6Final:
                    this._logs |= log;
                    break;
                default:
                    if (this._logs.HasFlag(log) == false) {
                        this._logs |= log;
                        this.CheckAchievements();
                        this.SaveStates(false, DataManager.Instance.CanBackupGameState);
                    }
                    break;
            }
            int readCount = 0;
            // Counts bits 0 to 26 of the log set.
            for (int i = 0; i <= 26; i++) {
                if (this._logs.HasFlag((LogEntry)(1 << i))) {
                    readCount++;
                }
            }
            // The total is 19 plus World6Difficulty. Example: with World6Difficulty at 2, 21 read
            // logs give "21/21" and LogCollector.
            this._logProgressStr = readCount + "/" + (19 + GameStates.Instance.World6Difficulty);
            if (readCount >= 19 + GameStates.Instance.World6Difficulty) {
                this.SetAchievement(Achievement.LogCollector);
            }
        }

        /// <summary>
        /// World 1 must be exactly 0, so easing stops log drops; world 2 may be 0 or 1, anything
        /// but eased.
        /// </summary>
        public bool CanDropLog => this._world1difficulty == 0 && (this._world2difficulty == 0 || this.World2Difficulty == 1);

        /// <summary>
        /// Records an enemy's bestiary state, counts boss kills, refreshes the progress text and
        /// the collector achievement, then checks achievements and saves.
        /// </summary>
        public void RegisterToBestiary(EnemySize size, int catalogId, BestiaryState state) {
            switch (size) {
                case EnemySize.Small:
                    // Full (a kill) is final: once recorded, a later state never replaces it.
                    if (this._bestiarySmallEnemies[catalogId] != BestiaryState.Full) {
                        this._bestiarySmallEnemies[catalogId] = state;
                    }
                    break;
                case EnemySize.Medium:
                    if (this._bestiaryMediumEnemies[catalogId] != BestiaryState.Full) {
                        this._bestiaryMediumEnemies[catalogId] = state;
                    }
                    break;
                case EnemySize.Large:
                    if (this._bestiaryLargeEnemies[catalogId] != BestiaryState.Full) {
                        this._bestiaryLargeEnemies[catalogId] = state;
                    }
                    break;
                case EnemySize.Boss:
                    // A judge (boss) killed counts in the stats.
                    if (state == BestiaryState.Full) {
                        // Every Full boss registration counts, including one for a boss already
                        // Full.
                        this._statsJudges++;
                        this._currentStatsJudges++;
                    }
                    if (this._bestiaryBosses[catalogId] != BestiaryState.Full) {
                        this._bestiaryBosses[catalogId] = state;
                    }
                    break;
            }
            // Counts every entry that is not None, against all the entries of the four arrays.
            int readCount = 0;
            for (int i = 0; i < (int)SmallEnemyType.MaxEnemy; i++) {
                if (this._bestiarySmallEnemies[i] != BestiaryState.None) {
                    readCount++;
                }
            }
            for (int i = 0; i < (int)MediumEnemyType.MaxEnemy; i++) {
                if (this._bestiaryMediumEnemies[i] != BestiaryState.None) {
                    readCount++;
                }
            }
            for (int i = 0; i < (int)LargeEnemyType.MaxEnemy; i++) {
                if (this._bestiaryLargeEnemies[i] != BestiaryState.None) {
                    readCount++;
                }
            }
            for (int i = 0; i < (int)BossEnemyType.MaxEnemy; i++) {
                if (this._bestiaryBosses[i] != BestiaryState.None) {
                    readCount++;
                }
            }
            this._bestiaryProgressStr = readCount + "/" + ((int)SmallEnemyType.MaxEnemy + (int)MediumEnemyType.MaxEnemy + (int)LargeEnemyType.MaxEnemy + (int)BossEnemyType.MaxEnemy);
            // The bestiary is complete once every entry it counts is a kill.
            if (Array.TrueForAll(this._bestiarySmallEnemies, s => s == BestiaryState.Full) && Array.TrueForAll(this._bestiaryMediumEnemies, s => s == BestiaryState.Full) && Array.TrueForAll(this._bestiaryLargeEnemies, s => s == BestiaryState.Full) && Array.TrueForAll(this._bestiaryBosses, s => s == BestiaryState.Full)) {
                this.SetAchievement(Achievement.BestiaryCollector);
            }

            // Every registration re-checks achievements and saves, even when no entry changed.
            this.CheckAchievements();
            this.SaveStates(false, DataManager.Instance.CanBackupGameState);
        }

        public BestiaryState[] BestiarySmallEnemies => this._bestiarySmallEnemies;
        public BestiaryState[] BestiaryMediumEnemies => this._bestiaryMediumEnemies;
        public BestiaryState[] BestiaryLargeEnemies => this._bestiaryLargeEnemies;
        public BestiaryState[] BestiaryBosses => this._bestiaryBosses;
        public int[] BestiarySmallOrder => this._bestiarySmallOrder;
        public int[] BestiaryMediumOrder => this._bestiaryMediumOrder;
        public int[] BestiaryLargeOrder => this._bestiaryLargeOrder;
        public int[] BestiaryBossOrder => this._bestiaryBossOrder;

        /// <summary>
        /// A boss counts as beaten when the current tileset is at or past its threshold, or when
        /// that world's difficulty is 0 (world 1's, 0 or below once eased).
        /// </summary>
        public bool HasBeatFirstBoss => this._currentTileset >= 5 || this._world1difficulty <= 0;
        public bool HasBeatSecondBoss => this._currentTileset >= 9 || this._world2difficulty == 0;
        public bool HasBeatThirdBoss => this._currentTileset >= 13 || this._world3difficulty == 0;
        public bool HasBeatFourthBoss => this._currentTileset >= 17 || this._world4difficulty == 0;
        public bool HasBeatFifthBoss => this._currentTileset >= 20 || this._world5difficulty == 0;
        public bool HasBeatSixthBoss => this._world6Beaten;
        public bool HasBeatGreedBoss => this._hasBeatGreedBoss;

        public int CurrentStatsJudges => this._currentStatsJudges;
        public int CurrentStatsMoney => this._currentStatsMoney;
        public int CurrentStatsSkillPoints => this._currentStatsSkillPoints;
        public int CurrentStatsExploredRooms => this._currentStatsExploredRooms;
        public int CurrentStatsTotalRooms => this._currentStatsTotalRooms;

        /// <summary>
        /// The uint counters are cast to int.
        /// </summary>
        public int TotalAttempts => (int)this._statsAttempts;
        public int TotalEnemies => (int)this._statsEnemyKO;
        public int TotalJudges => (int)this._statsJudges;
        public int TotalMoney => (int)this._statsMoney;
        public int TotalSkillPoints => (int)this._statsSkillPoints;
        public int TotalExploredRooms => (int)this._statsExploredRooms;

        public bool CanMerchantNPCTalk => this._currentTileset >= 4;
        public bool CanMerchant2NPCTalk => this._currentTileset >= 17;
        public bool CanMerchant3NPCTalk => this._currentTileset >= 20;
        /// <summary>
        /// The help NPC needs 250 money and no post-game mode.
        /// </summary>
        public bool CanHelpNPCTalk => this._playerMoney >= 250 && DataManager.Instance.GameMode != GameModeType.PostGame;
        public bool CanHubNPCTalk => this._hubNPCState != HubNPCState.Sleeping;

        public int SinkRequirement => this._sinkRequirement;
        public int CurrentSinkValue => this._currentSinkValue;

        public void ResetSink() { this._currentSinkValue = 0; }
        public void AddToSink(int points) { this._currentSinkValue += points; }
        /// <summary>
        /// catalogID indexes the four mini-boss flags, 0 to 3.
        /// </summary>
        public void SpawnMiniBoss(int catalogID) { this._generatedMiniBoss[catalogID] = true; }

        public bool HasPizzaCode => this._hasPizzaCode;

        public void RemoveRunStateHP() {
            // Drops the resumable run, refills HP and shield to their maxima, and saves without
            // run bytes.
            this._hasRunState = false;
            this._playerHP = this._playerMaxHP;
            this._playerShield = this._playerMaxShield;
            this.SaveStates(false, DataManager.Instance.CanBackupGameState);
        }

        /// <summary>
        /// Sets the resumable-run flag, updates the help counter and the world 6 state, then
        /// applies and clears the post-game options.
        /// </summary>
        public void StoreRunState() {
            // Both are reset before the game-over check, so a run that ended in game over leaves
            // no resumable state.
            this._hasRunState = false;
            this._lastTilesetVisited = -1;
            // Do nothing if Gameover.
            if (this._gameover) {
                return;
            }

            // Help due: easy rooms come only if enough stored runs have passed, and the counter
            // restarts at 0.
            if (this._shouldHelpPlayer) {
                this._shouldSpawnEasyRooms = this._gamesSinceLastHelp >= GameStates._minGamesBetweenHelp;
                this._gamesSinceLastHelp = 0;
            } else {
                this._shouldSpawnEasyRooms = false;
                this._gamesSinceLastHelp = (this._gamesSinceLastHelp >= 0) ? this._gamesSinceLastHelp + 1 : -1;
            }

            // Only store in a world's stage
            if (Instance._currentTileset >= 0) {
                // A run still before world 1 (stage -1: the tutorial, or the hub where the first
                // upgrade is taken) is not resumable.
                this._hasRunState = true;
            }

            // Check if the Player has beating the game once (for later scenario)
            if (!this._hasBeatMiniBoss) {
                // Without the mini-boss flag, the world 6 state is recomputed from scratch. With
                // it, the state can only turn true. An ending must be reached and all five world
                // difficulties must be 0 or lower.
                this._world6Beaten = this._currentEnding != EndingType.None && this._world1difficulty <= 0 && this._world2difficulty <= 0 && this._world3difficulty <= 0 && this._world4difficulty <= 0 && this._world5difficulty <= 0;
            } else {
                this._world6Beaten |= this._currentEnding != EndingType.None && this._world1difficulty <= 0 && this._world2difficulty <= 0 && this._world3difficulty <= 0 && this._world4difficulty <= 0 && this._world5difficulty <= 0;
            }

            // Each post-game option is applied here once and then reset to Disabled.
            if (this.PostGameWorld6 != PostGameOptionType.Disabled) {
                this._world1difficulty = 0;
                this._world2difficulty = 0;
                this._world3difficulty = 0;
                this._world4difficulty = 0;
                this._world5difficulty = 0;
                this._world6Beaten = true;
            }
            // The World 6 option is reset at once; the others are reset at the end, after their
            // effects.
            this._postGameWorld6 = PostGameOptionType.Disabled;
            // With both World 6 and Difficulty set, every world ends at 1 while world 6 stays
            // beaten.
            if (this.PostGameDifficulty != PostGameOptionType.Disabled) {
                this._world1difficulty = GameStates._maxWorldDifficulty;
                this._world2difficulty = GameStates._maxWorldDifficulty;
                this._world3difficulty = GameStates._maxWorldDifficulty;
                this._world4difficulty = GameStates._maxWorldDifficulty;
                this._world5difficulty = GameStates._maxWorldDifficulty;
            }

            if (this.PostGameEnemy != PostGameOptionType.Disabled) {
                // With the enemy option set, a visible stela message is forced unavailable.
                var mui = UIManager.Instance;
                if (mui.IsMessageVisible) {
                    switch (mui.MessageUIType) {
                        case MessageUIType.Stella1:
                        case MessageUIType.Stella2:
                        case MessageUIType.Stella3:
                        case MessageUIType.Stella4:
                        case MessageUIType.Stella5: {
                                mui.ForceUnavailable();
                                break;
                            }
                    }
                }
            }

            if (this.PostGameMaxHP != PostGameOptionType.Disabled) {
                // Both HP options use DataManager.ComputeMaxHP(0); with MaxHP also set, HP follows
                // the reset maximum.
                this._playerMaxHP = DataManager.ComputeMaxHP(0);
            }

            if (this.PostGameHP != PostGameOptionType.Disabled) {
                this._playerHP = this.PostGameMaxHP != PostGameOptionType.Disabled ? this._playerMaxHP : DataManager.ComputeMaxHP(0);
            }

            // The challenge options and the best score are left untouched.
            this._postGameDifficulty = PostGameOptionType.Disabled;
            this._postGameMoney = PostGameOptionType.Disabled;
            this._postGameEnemy = PostGameOptionType.Disabled;
            this._postGameRooms = PostGameOptionType.Disabled;
            this._postGameMaxHP = PostGameOptionType.Disabled;
            this._postGameHP = PostGameOptionType.Disabled;
        }

        /// <summary>
        /// Loads the packed RunState bytes when there are any and clears the pending-run flag.
        /// </summary>
        public void RestoreRunState() {
            this._hasRunState = false;
            // The random sequences go on from where the stored run left them.
            if (this._runState != null) {
                using (var reader = new BinaryReader(new MemoryStream(this._runState))) {
                    new RunState().Load(reader, GameStates._fileFormatVersion);
                }
            }
            // The restored stage is remembered here; StoreRunState sets it back to -1.
            this._lastTilesetVisited = this._currentTileset;
        }
    }
}
