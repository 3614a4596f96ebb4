/*
 * Defines the Language and ItemsString key enums and a singleton, created lazily, that serves text
 * by key. Load stores the chosen language and builds one string array per StringType from the
 * names of that type's key enum, so each lookup returns the key's own name. The indexer reads a
 * table by StringType and integer key. Get<T> finds the StringType by locating typeof(T) in
 * _keyTypes and converts the enum value into the index.
 */
namespace ScourgeBringer
{
    internal enum Language
    {
        EN,
        FR,
        IT,
        DE,
        SP,
        RU,
        PB,
        CN,
        JP,
        KR,
        PL,            
        CHT,
        /// <summary>
        /// Count, twelve, is the number of languages and is not a language itself.
        /// </summary>
        Count
    }

    internal enum ItemsString
    {
        Plus1HP_NAME,
        Plus1HP_DESCRIPTION,
        Plus2HP_NAME,
        Plus2HP_DESCRIPTION,
        Plus3HP_NAME,
        Plus3HP_DESCRIPTION,
        Max1HP_NAME,
        Max1HP_DESCRIPTION,
        Max2HP_NAME,
        Max2HP_DESCRIPTION,
        Shield1_NAME,
        Shield1_DESCRIPTION,
        Shield2_NAME,
        Shield2_DESCRIPTION,
        Plus1HPFullAmmo_NAME,
        Plus1HPFullAmmo_DESCRIPTION,
        PlusApMaxAmmo_NAME,
        PlusApMaxAmmo_DESCRIPTION,
        PlusBpMaxAmmo_NAME,
        PlusBpMaxAmmo_DESCRIPTION,
        PlusApMaxAmmo1MaxHP_NAME,
        PlusApMaxAmmo1MaxHP_DESCRIPTION,
        PlusBpMaxAmmo2MaxHP_NAME,
        PlusBpMaxAmmo2MaxHP_DESCRIPTION,
        PlusASuperSlash_NAME,
        PlusASuperSlash_DESCRIPTION,
        PlusBSuperSlash_NAME,
        PlusBSuperSlash_DESCRIPTION,
        MinusApReload_NAME,
        MinusApReload_DESCRIPTION,
        MinusBpReload_NAME,
        MinusBpReload_DESCRIPTION,
        MinusApSuperReload_NAME,
        MinusApSuperReload_DESCRIPTION,
        MinusBpSuperReload_NAME,
        MinusBpSuperReload_DESCRIPTION,
        FullReload_NAME,
        FullReload_DESCRIPTION,
        ComboPlus_NAME,
        ComboPlus_DESCRIPTION,
        PlusApSwordDamage_NAME,
        PlusApSwordDamage_DESCRIPTION,
        PlusBpSwordDamage_NAME,
        PlusBpSwordDamage_DESCRIPTION,
        PlusApDroneDamage_NAME,
        PlusApDroneDamage_DESCRIPTION,
        PlusBpDroneDamage_NAME,
        PlusBpDroneDamage_DESCRIPTION,
        PlusApStunDamage_NAME,
        PlusApStunDamage_DESCRIPTION,
        PlusBpStunDamage_NAME,
        PlusBpStunDamage_DESCRIPTION,
        RevealFullMap_NAME,
        RevealFullMap_DESCRIPTION,
        RevealBossPosition_NAME,
        RevealBossPosition_DESCRIPTION,
        RevealRandom_NAME,
        RevealRandom_DESCRIPTION,
        SuperInstantReload_NAME,
        SuperInstantReload_DESCRIPTION,
        ShieldCombo1_NAME,
        ShieldCombo1_DESCRIPTION,
        ShieldCombo2_NAME,
        ShieldCombo2_DESCRIPTION,
        Cucumber_NAME,
        Cucumber_DESCRIPTION,
        Key_NAME,
        Key_DESCRIPTION,
        ComputerLog_NAME,
        ComputerLog_DESCRIPTION,
        Computer_NAME,
        Computer_DESCRIPTION,
        PlusBpMaxAmmoBpReload_NAME,
        PlusBpMaxAmmoBpReload_DESCRIPTION,
        PlusBpDroneDamageBpReload_NAME,
        PlusBpDroneDamageBpReload_DESCRIPTION,
        PlusBpDroneDamageBpSwordDamage_NAME,
        PlusBpDroneDamageBpSwordDamage_DESCRIPTION,
        PlusBpStunDamageBpSwordDamage_NAME,
        PlusBpStunDamageBpSwordDamage_DESCRIPTION,
        MinusBpSuperReloadBpReload_NAME,
        MinusBpSuperReloadBpReload_DESCRIPTION,
        MinusBpSuperReloadBpStunDamage_NAME,
        MinusBpSuperReloadBpStunDamage_DESCRIPTION,
        MaxHP2Shield1_NAME,
        MaxHP2Shield1_DESCRIPTION,
        BleedingMod_NAME,
        BleedingMod_DESCRIPTION,
        PhasingMod_NAME,
        PhasingMod_DESCRIPTION,
        BanishingMod_NAME,
        BanishingMod_DESCRIPTION,
        StunningMod_NAME,
        StunningMod_DESCRIPTION,
        PiercingMod_NAME,
        PiercingMod_DESCRIPTION,
        BouncingMod_NAME,
        BouncingMod_DESCRIPTION,
        TranquilizingMod_NAME,
        TranquilizingMod_DESCRIPTION,
        UnsettleingMod_NAME,
        UnsettleingMod_DESCRIPTION,
        AddModSlot_NAME,
        AddModSlot_DESCRIPTION,

        /// <summary>
        /// Count, 104, tallies the keys above it; GetNames lists Count as well, so the items table
        /// holds 105 names.
        /// </summary>
        Count
    }
}

namespace ScourgeBringer
{
    /// <summary>
    /// Texts of the current language, one table per StringType
    /// </summary>
    sealed class LanguageManager
    {
        /// <summary>
        /// Set on the first read of Instance, through the private constructor.
        /// </summary>
        static LanguageManager _instance;

        /// <summary>
        /// Key enum of each StringType, in StringType order
        /// </summary>
        static readonly System.Type[] _keyTypes =
        {
            typeof(ItemsString), typeof(SettingsString), typeof(WeaponsString), typeof(GameplayString), typeof(UpgradesString),
            typeof(SkillsString), typeof(DialogsString), typeof(PlatformsString), typeof(StaticString)
        };

        /// <summary>
        /// Indexed first by StringType, then by key value.
        /// </summary>
        string[][] _tables;

        LanguageManager()
        {
            // The constructor loads English, so Instance already has tables before any other call
            // to Load.
            Load(Language.EN);
        }

        /// <summary>
        /// Created once through ??=; every later read returns the same object.
        /// </summary>
        public static LanguageManager Instance => _instance ??= new LanguageManager();

        public Language Language { get; private set; }

        /// <summary>
        /// Loads the tables of a language. No text is shipped: a key reads as its own name.
        /// </summary>
        public void Load(Language language)
        {
            Language = language;
            // Filled aside, then swapped in whole, so that a frame drawn meanwhile reads a full table
            var tables = new string[(int)StringType.Count][];
            for (int i = 0; i < tables.Length; i++)
                tables[i] = System.Enum.GetNames(_keyTypes[i]);
            _tables = tables;
        }

        /// <summary>
        /// Does no checks of its own; a type or key outside the tables throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string this[StringType type, int key] => _tables[(int)type][key];

        public string Get<T>(T key) where T : struct, System.Enum
        {
            // Relies on _keyTypes following StringType order. For example,
            // Get(ItemsString.Shield1_NAME) finds ItemsString at index 0, reads StringType 0,
            // converts the key to 10 and returns "Shield1_NAME". A T that is missing from
            // _keyTypes gives index -1, and the lookup throws.
            return this[(StringType)System.Array.IndexOf(_keyTypes, typeof(T)), System.Convert.ToInt32(key)];
        }
    }
}
