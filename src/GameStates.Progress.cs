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

        public int World6Difficulty => this._world6difficulty;

        public bool HasPotatoTransfusion => this._upgrades.HasFlag(UpgradeType.PotatoTransfusion);

        public EquipmentStateType EquipmentState => Level.CurrentRoom != null && !Level.CurrentRoom.IsRoomCleared ? EquipmentStateType.Combat : EquipmentStateType.Peace;

        /// <summary>
        /// The hit window follows the hit rates kept for the last beaten bosses
        /// </summary>
        public void RecalculateDynamicHitWindow(bool save) {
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
