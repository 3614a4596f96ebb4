using System;

namespace ScourgeBringer {
    /// <summary>
    /// Whether the player is in a fight: a room whose enemies are not cleared
    /// </summary>
    internal enum EquipmentStateType {
        Combat,
        Peace
    }

    internal sealed partial class GameStates {
        private bool _world6Beaten;
        private bool _hasBeatGreedBoss;
        private bool _investgatedBestiary;
        private bool _investgatedLogs;
        private int _maxCombo = 2;
        private int _world6difficulty;
        /// <summary>
        /// A stored run's random sequences, as RunState writes them
        /// </summary>
        private byte[] _runState;

        public int World6Difficulty => this._world6difficulty;

        /// <summary>
        /// The computer's bestiary and logs read (both give WasteBasket)
        /// </summary>
        public void SetInvestigatedBestiary() { this._investgatedBestiary = true; }
        public void SetInvestigatedLogs() { this._investgatedLogs = true; }

        /// <summary>
        /// A root's post-game option, which StoreRunState applies to the next run
        /// </summary>
        public PostGameOptionType GetPostGameOption(RootElementType root) => new[] { this._postGameWorld6, this._postGameDifficulty, this._postGameMoney,
            this._postGameEnemy, this._postGameRooms, this._postGameMaxHP, this._postGameHP, this._postGameDamageChallenge, this._postGameWaveChallenge,
            this._postGameTrapChallenge, this._postGameFloorChallenge }[(int)root];

        public void SetPostGameOption(RootElementType root, PostGameOptionType option) {
            switch (root) {
                case RootElementType.World6: this._postGameWorld6 = option; break;
                case RootElementType.Difficulty: this._postGameDifficulty = option; break;
                case RootElementType.Money: this._postGameMoney = option; break;
                case RootElementType.Enemy: this._postGameEnemy = option; break;
                case RootElementType.Rooms: this._postGameRooms = option; break;
                case RootElementType.MaxHP: this._postGameMaxHP = option; break;
                case RootElementType.HP: this._postGameHP = option; break;
                case RootElementType.DamageChallenge: this._postGameDamageChallenge = option; break;
                case RootElementType.WaveChallenge: this._postGameWaveChallenge = option; break;
                case RootElementType.TrapChallenge: this._postGameTrapChallenge = option; break;
                default: this._postGameFloorChallenge = option; break;
            }
        }

        public bool IsStelaFound(MessageUIType stela) => new[] { this._stela1Found, this._stela2Found, this._stela3Found, this._stela4Found, this._stela5Found }[stela - MessageUIType.Stella1];

        /// <summary>
        /// The run's clock in seconds, where the level's own clock starts: 0 on a new run, the
        /// stored time on a continued one
        /// </summary>
        public float RunTime => this._currentGameTime / 1000f;

        public bool HasPotatoTransfusion => this._upgrades.HasFlag(UpgradeType.PotatoTransfusion);

        public EquipmentStateType EquipmentState => Level.CurrentRoom != null && !Level.CurrentRoom.IsRoomCleared ? EquipmentStateType.Combat : EquipmentStateType.Peace;

        /// <summary>
        /// The hit window follows the hit rates kept for the last beaten bosses
        /// </summary>
        public void RecalculateDynamicHitWindow(bool save) {
            // With adaptive difficulty, help is due once the kept rates average half the threshold
            float total = 0;
            foreach (float rate in this._statsDealtDamageHistory) {
                total += rate;
            }
            this._shouldHelpPlayer = UserPreferences.Instance.AdaptiveDifficulty && total / _statsHistoryCount >= _statsProgressThreshold / 2;
            if (save) {
                this.SaveStates(false, DataManager.Instance.CanBackupGameState);
            }
        }

        /// <summary>
        /// The run's own values start over for a new run; progress, skills and skill points stay
        /// </summary>
        private void ResetRun() {
            this._playerMaxHP = this._playerHP = DataManager.ComputeMaxHP(this.HasDyingHard ? 2 : 0);
            this._playerShield = this._playerMaxShield = this._playerAmmo = 0;
            this._playerMoney = this._playerPendingMoney = this._playerPendingSkillPoints = this._playerHighCombo = this._playerLowCombo = 0;
            this._playerFury = this._playerSpecialProgress = this._gambleChance = this._playerSpecialSlash = 0;
            this._playerWeapon = DropWeaponType.Uninitialized;
            this._playerWeaponMod1 = this._playerWeaponMod2 = this._playerWeaponMod3 = PlayerWeaponMod.None;
            this._playerMaxAmmoBonus = this._playerReloadBonus = this._playerSwordDmgBonus = this._playerDroneDmgBonus = this._playerStunDmgBonus = this._playerSpecialCooldownBonus = 0;
            this._upgradeJugglerCount = this._crystallizedSkillPoints = this._vampireMoney = 0;
            // The run's cursed altar stands on one stage after the first
            this._cursedUpgradeTileset = 1 + Randomizer.Instance.Main.Next(23);
            this._generatedMiniBoss = new bool[4];
            this._currentGameTime = this._currentPausedGameTime = this._totalPausedGameTime = 0;
            this._currentStatsJudges = this._currentStatsMoney = this._currentStatsSkillPoints = this._currentStatsTotalRooms = 0;
            this._hasUsedHPItem = this._hasUsedUpgrade = this._hasBeenHitBoss = false;
            this.ResetUnsettling();
            this.ResetUpgrades();
        }

        /// <summary>
        /// What is not saved takes its starting value on a loaded object
        /// </summary>
        [ProtoBuf.ProtoAfterDeserialization]
        private void AfterLoad() {
            this._persistantUpgrade = UpgradeType.PermaSkillBranch;
        }

        /// <summary>
        /// Money the player collects, multiplied by the combo
        /// </summary>
        public void AddMoney(int money) {
            this._playerPendingMoney += money;
            this.ApplyMoneyCombo();
        }
    }

    /// <summary>
    /// Bit fields held in the bits of a number or a flags enum
    /// </summary>
    internal static class BitExtensions {
        public static int GetBit(this int value, int bit) => (value >> bit) & 1;

        /// <summary>
        /// Writes length, up to cap, into the field whose lowest bit is field
        /// </summary>
        public static SkillType SetLength(this SkillType skills, SkillType field, int cap, int length) {
            ulong unit = (ulong)field;
            return (SkillType)(((ulong)skills & ~(unit * (ulong)cap)) | unit * (ulong)Math.Min(length, cap));
        }

        /// <summary>
        /// Lowers the field whose lowest bit is field to cap when it holds more
        /// </summary>
        public static SkillType SetCap(this SkillType skills, SkillType field, int cap) {
            ulong unit = (ulong)field;
            int length = (int)(((ulong)skills / unit) & (ulong)cap);
            return skills.SetLength(field, cap, Math.Min(length, cap));
        }
    }
}
