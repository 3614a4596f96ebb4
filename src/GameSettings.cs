/*
 * Builds the game's fixed tables once, the first time Instance is read. These hold music per
 * tileset and per boss, skill points per boss, rarity, price and background for each item and
 * weapon, weighted drop and shop pools, upgrade sets, and the skill order with its prices.
 * GetDroppableItem and GetDroppableWeapon choose a table and its weights. Roll then draws a rarity
 * from the shared rarity chances and picks an entry of that rarity by weight. GetDroppableUpgrades
 * fills a caller's buffer with distinct upgrade flags. HPModifier reads the run's post-game
 * option.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ScourgeBringer.EasingHelper;

namespace ScourgeBringer
{
	/// <summary>
	/// Contain all game settings.
	/// </summary>
	sealed class GameSettings
	{
		/// <summary>
		/// Set by the Instance getter on first use; the constructor fills every table in one pass.
		/// </summary>
		private static GameSettings _instance;

		#region Constant settings

		// Level settings
		public const int FirstTileset = 0;
		public const int HubTileset = 1;
		public const int TutorialTileset = 4;
		public const int SnowTileset = 2;
		public const int WarpTileset = 6;
		public const int WarpTilesetBis = 7;
		/// <summary>
		/// Has the same value as WarpTilesetBis, so a test against either one matches tileset 7.
		/// </summary>
		public const int DoubleBackgroundTileset = 7;
		public const int GreedBossRoomId = 29;
		public const int GreedCatalogID = 6;

		// Unlocked branches
		public const int DefaultUnlockedBranchCount = 6;
		public const int DemoUnlockedBranchCount = 3;

		// Various modifiers
		public const int SpecialBaseSlash = 10;
		public const int BonusSpecialSlashStep = 1;
		public const int BonusSpecialSlashMax = 20;
		public const int ComboPlusHigh = 0;
		public const int ComboPlusLow = 5;

		public const float SpecialRechargeTime = 60.0f;

		public const float WeaponModBossModifier = 0.5f;
		public const float WeaponModBleedingDmg = 2.0f;
		public const float WeaponModBleedingTime = 2.5f;
		public const float WeaponModPhasingDmg = 2.0f;
		public const float WeaponModPhasingTime = 2.5f;
		public const float WeaponModBanishDmg = 2.0f;
		public const float WeaponModBanishTime = 2.5f;
		/// <summary>
		/// 4/3 to float precision, as is the piercing modifier below.
		/// </summary>
		public const float WeaponModStunningModifier = 1.3333334f;
		public const float WeaponModPiercingModifier = 1.3333334f;
		public const float WeaponModTranquilizingModifier = 0.5f;
		public const float WeaponModTranquilizingTime = 2.0f;
		public const float WeaponModUnsettlingBonus = 3.0f;
		public const float WeaponModUnsettlingMalus = 0.5f;
		/// <summary>
		/// 1/3 to float precision.
		/// </summary>
		public const float WeaponModUnsettlingChance = 0.33333334f;
		/// <summary>
		/// 2/3 to float precision.
		/// </summary>
		public const float RevealMapThreshold = 0.6666667f;

		public const int DefaultUpgradeCount = 3;

		public const float HPAssistChance = 0.5f;

		// Probabilities
		public const float ChallengeRoomChance = 0.5f;
		public const float AltShopChance = 0.8f;
		public const float AltShopTypeChance = 0.5f;

		public const float ChanceToRandomRevealMap = 0.35f;

		// Post games modifiers.
		public const float PostGameDifficultyThreshold = 0.5f;
		public const float PostGameMoneyThreshold = 0.5f;
		public const int PostGameRoomsBig = 20;
		public const int PostGameRoomsBigger = 25;
		public const int PostGameMaxHPBig = 3;
		public const int PostGameMaxHPBigger = 1;
		/// <summary>
		/// Read by HPModifier: 1.5 when the post-game enemy option is Enabled, 2.0 when it is
		/// EvenMoreEnabled.
		/// </summary>
		public const float PostGameEnemyHPBig = 1.5f;
		public const float PostGameEnemyHPBigger = 2.0f;
		public const float PostGameEnemyBossTransitionSpeed = 1.5f;
		public const float PostGameEnemyMoveSpeed = 1.5f;
		public const float PostGameEnemyAttackTime = 0.65f;
		public const int PostGameTrapDamage = 4;
		public const float PostGameFloorTime = 1.0f;
		public const int PostGameMinEnemyCount = 3;
		public const float PostGameChangeOfCucumber = 0.5f;

		// ArenaModifiers
		public const int MinSinkRequirement = 30;
		public const int MaxSinkRequirement = 120;

		// Gameplay modifiers
		public const float GreedComebackHP = 1.5f;
		#endregion

		#region Assets settings
		// Sound settings
		private SoundEvent[] _tilesetMusic;
		/// <summary>
		/// Seven entries, parallel by index to _bossSkillPoint.
		/// </summary>
		private SoundEvent[] _bossMusic;
		private SoundEvent[] _tilesetWorldTitle;
		private RichPresence[] _tilesetPresence;
		#endregion

		#region Items Settings
		// Drop rarities
		private DropRarity[] _itemRarity;

		// Levels-up shop drop types
		private DropItemType[] _shoppableHealthItems;
		/// <summary>
		/// Each item array has a rate array of the same length, declared further down; Roll reads
		/// the two side by side by index.
		/// </summary>
		private DropItemType[] _shoppableUtilityItems;
		private DropItemType[] _shoppableModItems;

		// Level up drop types
		private DropItemType[] _droppableHealthItems;
		private DropItemType[] _droppableUtilityItems;
		private DropItemType[] _droppableModItems;
		#endregion

		#region Weapons Settings
		// Drop rarities
		private DropRarity[] _weaponRarity;

		// Levels-up shop drop types
		private DropWeaponType[] _shoppableWeapons;

		// Level up drop types
		private DropWeaponType[] _droppableWeapons;
		#endregion

		#region Skill Settings

		/// <summary>
		/// One entry per boss, parallel to _bossMusic.
		/// </summary>
		private int[] _bossSkillPoint;
		public const int MiniBossSkillPoint = 1;
		/// <summary>
		/// Skills in branch order, and within each branch in ascending bit order; parallel to
		/// _skillPrices.
		/// </summary>
		private SkillType[] _skillOrder;
		public const EasingHelper.Easing ExtremeTorqueEasing = EasingHelper.Easing.Cubic;
		public const EasingHelper.EasingType ExtremeTorqueEasingType = EasingHelper.EasingType.Out;

		/// <summary>
		/// Each branch is a set of SkillType flags; the constructor reads the set bits, not the
		/// order in which they are written.
		/// </summary>
		private SkillType _skillBranch1;
		private SkillType _skillBranch2;
		private SkillType _skillBranch3;
		private SkillType _skillBranch4;
		private SkillType _skillBranch5;
		private SkillType _skillBranch6;
		private SkillType _skillBranch7;
		#endregion

		#region Properties

		/// <summary>
		/// Singleton instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private GameSettings()
		{
			// One entry per tileset, in the order the music entries run: worlds 1 to 6, tutorial, hub
			_tilesetMusic = new[] { SoundEvent.MusicWorld1, SoundEvent.MusicWorld2, SoundEvent.MusicWorld3, SoundEvent.MusicWorld4,
				SoundEvent.MusicWorld5, SoundEvent.MusicWorld6, SoundEvent.MusicTutorial, SoundEvent.MusicHub };
			_tilesetWorldTitle = new[] { SoundEvent.WorldTitleW1, SoundEvent.WorldTitleW2, SoundEvent.WorldTitleW3, SoundEvent.WorldTitleW4,
				SoundEvent.WorldTitleW5, SoundEvent.WorldTitleW6, SoundEvent.WorldTitleTutorial, SoundEvent.WorldTitleHub };
			// One entry per boss: the bosses of worlds 1 to 6 (world 5's first phase), then Greed
			_bossMusic = new[] { SoundEvent.MusicWorld1Boss, SoundEvent.MusicWorld2Boss, SoundEvent.MusicWorld3Boss, SoundEvent.MusicWorld4Boss,
				SoundEvent.MusicWorld5BossP1, SoundEvent.MusicWorld6Boss, SoundEvent.MusicGreed };
			// One entry per boss, as above: more skill points the farther the world
			_bossSkillPoint = new[] { 1, 2, 2, 3, 3, 4, 4 };

			// Items: health and stat items are normal, the larger and mixed ones rare, a new mod slot super rare
			_itemRarity = new DropRarity[(int)DropItemType.Count];
			// Array slots start at the enum's zero value; only the items listed in this step and
			// the next two change rarity.
			foreach (var item in new[] { DropItemType.Max1HP, DropItemType.Shield1, DropItemType.PlusBpMaxAmmo, DropItemType.PlusBSuperSlash, DropItemType.MinusBpReload,
				DropItemType.MinusBpSuperReload, DropItemType.PlusBpSwordDamage, DropItemType.PlusBpDroneDamage, DropItemType.PlusBpStunDamage, DropItemType.RevealFullMap, DropItemType.ShieldCombo1 })
				_itemRarity[(int)item] = DropRarity.Rare;
			// Marks every item from PlusBpMaxAmmoBpReload up to, but not including, AddModSlot, in
			// enum order.
			for (var item = DropItemType.PlusBpMaxAmmoBpReload; item < DropItemType.AddModSlot; item++)
				_itemRarity[(int)item] = DropRarity.Rare;
			// Runs after both Rare passes, so an item named here and in either earlier step ends
			// up SuperRare.
			foreach (var item in new[] { DropItemType.Max2HP, DropItemType.Shield2, DropItemType.PlusApMaxAmmo1MaxHP, DropItemType.PlusBpMaxAmmo2MaxHP, DropItemType.SuperInstantReload,
				DropItemType.ShieldCombo2, DropItemType.MaxHP2Shield1, DropItemType.AddModSlot })
				_itemRarity[(int)item] = DropRarity.SuperRare;
			// The weights on the next line match these items by index: if all five are eligible,
			// Plus1HP gets 4 of 9 shares.
			_droppableHealthItems = new[] { DropItemType.Plus1HP, DropItemType.Plus2HP, DropItemType.Plus3HP, DropItemType.Max1HP, DropItemType.Shield1 };
			_droppableHealthItemsRates = new[] { 4f, 2f, 1f, 1f, 1f };
			_shoppableHealthItems = new[] { DropItemType.Plus2HP, DropItemType.Plus3HP, DropItemType.Max1HP, DropItemType.Max2HP, DropItemType.Shield1, DropItemType.Shield2,
				DropItemType.Plus1HPFullAmmo, DropItemType.MaxHP2Shield1 };
			// Eight weights for the eight shoppable health items.
			_shoppableHealthItemsRates = new[] { 2f, 2f, 2f, 1f, 2f, 1f, 2f, 1f };
			_droppableUtilityItems = new[] { DropItemType.PlusApMaxAmmo, DropItemType.PlusASuperSlash, DropItemType.MinusApReload, DropItemType.MinusApSuperReload, DropItemType.FullReload,
				DropItemType.ComboPlus, DropItemType.PlusApSwordDamage, DropItemType.PlusApDroneDamage, DropItemType.PlusApStunDamage, DropItemType.RevealRandom, DropItemType.ShieldCombo1 };
			_droppableUtilityItemsRates = new[] { 1f, 1f, 1f, 1f, 2f, 2f, 1f, 1f, 1f, 1f, 1f };
			_shoppableUtilityItems = new[] { DropItemType.PlusBpMaxAmmo, DropItemType.PlusBSuperSlash, DropItemType.MinusBpReload, DropItemType.MinusBpSuperReload, DropItemType.PlusBpSwordDamage,
				DropItemType.PlusBpDroneDamage, DropItemType.PlusBpStunDamage, DropItemType.RevealFullMap, DropItemType.RevealBossPosition, DropItemType.SuperInstantReload, DropItemType.ShieldCombo2,
				DropItemType.PlusApMaxAmmo1MaxHP, DropItemType.PlusBpMaxAmmo2MaxHP, DropItemType.PlusBpMaxAmmoBpReload, DropItemType.PlusBpDroneDamageBpReload,
				DropItemType.PlusBpDroneDamageBpSwordDamage, DropItemType.PlusBpStunDamageBpSwordDamage, DropItemType.MinusBpSuperReloadBpReload, DropItemType.MinusBpSuperReloadBpStunDamage };
			// Every shoppable utility item weighs 1, so within a rarity each is equally likely.
			_shoppableUtilityItemsRates = new float[_shoppableUtilityItems.Length];
			Array.Fill(_shoppableUtilityItemsRates, 1f);
			// Subtracting the enums gives the number of values from BleedingMod up to AddModSlot,
			// which is excluded; the loop lists those values in order.
			_droppableModItems = new DropItemType[DropItemType.AddModSlot - DropItemType.BleedingMod];
			for (int i = 0; i < _droppableModItems.Length; i++)
				_droppableModItems[i] = DropItemType.BleedingMod + i;
			_droppableModItemsRates = new float[_droppableModItems.Length];
			// Array.Fill sets every slot to 1, and the length follows the mod array above.
			Array.Fill(_droppableModItemsRates, 1f);
			// The shop's mod pool holds only AddModSlot, so Roll always returns index 0 for it.
			_shoppableModItems = new[] { DropItemType.AddModSlot };
			_shoppableModItemsRates = new[] { 1f };
			// Chance of each rarity on a roll: normal, rare, super rare
			_droppableRates = new[] { 0.7f, 0.25f, 0.05f };
			// Prices by rarity, in money and in HP
			_itemPrices = new int[(int)DropItemType.Count];
			_itemHPPrices = new int[(int)DropItemType.Count];
			_itemBackgrounds = new DropItemBackgroundType[(int)DropItemType.Count];
			for (int i = 0; i < _itemPrices.Length; i++)
			{
				// Example: an item whose rarity value is 2 costs 100 + 200 = 300 money or 1 + 2 =
				// 3 HP.
				_itemPrices[i] = 100 + 100 * (int)_itemRarity[i];
				_itemHPPrices[i] = 1 + (int)_itemRarity[i];
				// The Health test comes first, so MaxHP2Shield1 gets a Health background wherever
				// it sits in the enum. After that, indexes from BleedingMod up are Mod and the
				// rest are Utility.
				_itemBackgrounds[i] = i <= (int)DropItemType.Plus1HPFullAmmo || i == (int)DropItemType.MaxHP2Shield1 ? DropItemBackgroundType.Health
					: i >= (int)DropItemType.BleedingMod ? DropItemBackgroundType.Mod : DropItemBackgroundType.Utility;
			}

			// Weapons: the first of each family of four is normal, the double ones super rare
			_weaponRarity = new DropRarity[(int)DropWeaponType.Count];
			// Price, HP price and background arrays are all indexed by the weapon enum value.
			_weaponPrices = new int[(int)DropWeaponType.Count];
			_weaponHPPrices = new int[(int)DropWeaponType.Count];
			_weaponBackgrounds = new DropWeaponBackgroundType[(int)DropWeaponType.Count];
			// Sized by the value of Shield; the loop stores 0 up to Shield minus 1, so each slot
			// holds its own index.
			_playerCompatibleWeapons = new int[(int)DropWeaponType.Shield];
			for (int i = 0; i < _weaponRarity.Length; i++)
			{
				// Below BasicRevolver, the position in a group of four decides: i = 4 is Normal, i
				// = 5 and 6 are Rare, and i = 7 is SuperRare. From BasicRevolver on, only
				// BasicRevolver itself is Normal.
				_weaponRarity[i] = i >= (int)DropWeaponType.BasicRevolver ? (i == (int)DropWeaponType.BasicRevolver ? DropRarity.Normal : DropRarity.Rare)
					: i % 4 == 0 ? DropRarity.Normal : i % 4 == 3 ? DropRarity.SuperRare : DropRarity.Rare;
				// A rarity value of 1 gives 200 + 150 = 350 money or 2 HP.
				_weaponPrices[i] = 200 + 150 * (int)_weaponRarity[i];
				_weaponHPPrices[i] = 1 + (int)_weaponRarity[i];
				if (i < _playerCompatibleWeapons.Length)
					_playerCompatibleWeapons[i] = i;
			}
			// Drops use weapon values 0 to PizzaGun minus 1, so PizzaGun and anything after it
			// appear only in the shop.
			_droppableWeapons = new DropWeaponType[(int)DropWeaponType.PizzaGun];
			for (int i = 0; i < _droppableWeapons.Length; i++)
				_droppableWeapons[i] = (DropWeaponType)i;
			// The shop lists every weapon value below Count.
			_shoppableWeapons = new DropWeaponType[(int)DropWeaponType.Count];
			for (int i = 0; i < _shoppableWeapons.Length; i++)
				_shoppableWeapons[i] = (DropWeaponType)i;
			// One row of weights a world: the rare and super rare weapons weigh more from world to world
			_droppableWeaponsRates = new float[6][];
			_shoppableWeaponsRates = new float[6][];
			// Six worlds, one per row; GetDroppableWeapon clamps its world index to this range.
			for (int world = 0; world < 6; world++)
			{
				// Weight is 1 + world × rarity value. In world 0 every weapon weighs 1; in world 5
				// a rarity-2 weapon weighs 11 against 1 for rarity 0. ConvertAll runs immediately,
				// so each row keeps its own world value.
				_droppableWeaponsRates[world] = Array.ConvertAll(_droppableWeapons, weapon => 1f + world * (int)_weaponRarity[(int)weapon]);
				_shoppableWeaponsRates[world] = Array.ConvertAll(_shoppableWeapons, weapon => 1f + world * (int)_weaponRarity[(int)weapon]);
			}

			// Upgrades the altar offers, and those of the cursed altar
			_droppableCursedUpgrades = UpgradeType.GlassCannnon | UpgradeType.Gamble | UpgradeType.Transmute | UpgradeType.Vampire | UpgradeType.TradeOff
				| UpgradeType.DoubleEdge | UpgradeType.BloodBullet | UpgradeType.Accursed;
			// Count minus 1 sets every bit below Count. The cursed upgrades and the three named
			// ones are then cleared, so the regular pool never offers them.
			_droppableUpgrades = (UpgradeType.Count - 1) & ~_droppableCursedUpgrades & ~(UpgradeType.UpgradeJuggler | UpgradeType.Blessing | UpgradeType.PermaSkillBranch);

			// Skill tree: seven branches of skills bought in order, each dearer than the one before
			_skillBranch1 = SkillType.GroundPound | SkillType.LightningTravel | SkillType.Combo | SkillType.DeadlyCombo;
			_skillBranch2 = SkillType.GyroscopicCompass | SkillType.StartingPackage | SkillType.DeepBreath | SkillType.LivingDangerously;
			_skillBranch3 = SkillType.SuperFury | SkillType.ChargingFury | SkillType.ExtremeTorque | SkillType.ManualOverride;
			_skillBranch4 = SkillType.LethalClub | SkillType.StrikingSmash | SkillType.SmashDash | SkillType.Concussion;
			_skillBranch5 = SkillType.DyingHard | SkillType.OakSkin | SkillType.Resilient | SkillType.RoundTripSlap;
			_skillBranch6 = SkillType.DirtyBarry | SkillType.ChainDash | SkillType.Crystallization;
			_skillBranch7 = SkillType.Bet | SkillType.LetsRoll | SkillType.RainingBlood;
			var order = new System.Collections.Generic.List<SkillType>();
			var prices = new System.Collections.Generic.List<int>();
			// Bits are scanned from 0 to 63 in each branch, and depth restarts at 1 for every
			// branch. A skill's price is therefore its rank in its branch: branch 1's four skills
			// cost 1, 2, 3 and 4 from the lowest bit up, and branch 6's three cost 1, 2 and 3.
			foreach (var branch in new[] { _skillBranch1, _skillBranch2, _skillBranch3, _skillBranch4, _skillBranch5, _skillBranch6, _skillBranch7 })
				for (int bit = 0, depth = 1; bit < 64; bit++)
					if (((ulong)branch & 1UL << bit) != 0)
					{
						// Each set bit becomes a single-flag SkillType, so _skillOrder[i] and
						// _skillPrices[i] describe the same skill.
						order.Add((SkillType)(1UL << bit));
						prices.Add(depth++);
					}
			_skillOrder = order.ToArray();
			_skillPrices = prices.ToArray();
		}

		/// <summary>
		/// The first read runs the constructor; later reads return the same object.
		/// </summary>
		public static GameSettings Instance { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _instance ??= new GameSettings(); } }

		/// <summary>
		/// Compatible weapons.
		/// </summary>
		public int[] PlayerCompatibleWeapons { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _playerCompatibleWeapons; } }
		#endregion

		#region Skill zone

		/// <summary>
		/// Skill branch 1.
		/// </summary>
		public SkillType SkillBranch1 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _skillBranch1; } }

		/// <summary>
		/// Skill branch 2.
		/// </summary>
		public SkillType SkillBranch2 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _skillBranch2; } }

		/// <summary>
		/// Skill branch 3.
		/// </summary>
		public SkillType SkillBranch3 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _skillBranch3; } }

		/// <summary>
		/// Skill branch 4.
		/// </summary>
		public SkillType SkillBranch4 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _skillBranch4; } }

		/// <summary>
		/// Skill branch 5.
		/// </summary>
		public SkillType SkillBranch5 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _skillBranch5; } }

		/// <summary>
		/// Skill branch 6.
		/// </summary>
		public SkillType SkillBranch6 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _skillBranch6; } }

		/// <summary>
		/// Skill branch 7.
		/// </summary>
		public SkillType SkillBranch7 { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _skillBranch7; } }
		#endregion

		#region Game Mode zone
		/// <summary>
		/// Max Money allowed.
		/// </summary>
		public const int MaxMoney = 99999;
		#endregion

		#region Item Zone

		// Chance of getting an item
		private float[] _droppableRates;

		// Item backgrounds
		private DropItemBackgroundType[] _itemBackgrounds;
		private DropWeaponBackgroundType[] _weaponBackgrounds;
		#endregion

		#region Weapon Zone
		/// <summary>
		/// Default weapon to use.
		/// </summary>
		public const DropWeaponType DefaultPlayerWeapon = DropWeaponType.BasicRevolver;
		public const DropWeaponType PizzaPlayerWeapon = DropWeaponType.PizzaGun;

		/// <summary>
		/// Filled in the constructor with weapon indexes 0 up to Shield minus 1.
		/// </summary>
		private int[] _playerCompatibleWeapons;
		#endregion

		#region Upgrade Zone

		// Chance of getting an item
		private UpgradeType _droppableUpgrades;
		/// <summary>
		/// Flag sets; GetDroppableUpgrades draws from one of them after removing the upgrades the
		/// run already owns.
		/// </summary>
		private UpgradeType _droppableCursedUpgrades;
		#endregion

		// Prices
		private int[] _itemPrices;
		private int[] _itemHPPrices;
		/// <summary>
		/// Each rate array is parallel to the item array with the same name minus "Rates".
		/// </summary>
		private float[] _shoppableHealthItemsRates;
		private float[] _shoppableUtilityItemsRates;
		private float[] _shoppableModItemsRates;
		private float[] _droppableHealthItemsRates;
		private float[] _droppableUtilityItemsRates;
		private float[] _droppableModItemsRates;

		private int[] _weaponPrices;
		private int[] _weaponHPPrices;
		/// <summary>
		/// Six rows, one per world; each row is parallel to its weapon array.
		/// </summary>
		private float[][] _shoppableWeaponsRates;
		private float[][] _droppableWeaponsRates;

		/// <summary>
		/// Parallel to _skillOrder: the rank of each skill within its branch, starting at 1.
		/// </summary>
		private int[] _skillPrices;
		#region Modifier Settings

		// Various modifiers
		// Stun Locker
		public const float StunLockerDamageBonus = 1.1f;
		public const float StunLockerEnemyBonus = 1.5f;
		public const float StunLockerBossBonus = 1.25f;

		// Ultra Combo
		public const int UltraComboMinimum = 15;
		public const int UltraComboMax = 30;

		// Merciful Shop
		public const float MercifulShopBonus = 0.05f;
		public const float MercifulShopMax = 0.5f;

		// Scratch Card
		public const float ScratchCardChance = 0.33333334f;

		// Hard Skin
		public const float HardSkinBonus = 0.33333334f;

		// Numbing Field
		public const float NumbingFieldTime = 1.25f;

		// Free Rounds
		public const float FreeRoundsBonus = 0.33333334f;

		// Fusion Core
		public const float FusionCoreBonus = 0.35f;
		public const float FusionCoreTime = 1.0f;

		// Lucky Charm
		public const float LuckyCharmBonus = 1.65f;

		// Bear Spirit
		public const float BearSpiritBonus = 0.05f;

		// Double Bleeding
		public const float DoubleBleedingBonus = 2.0f;
		public const int DoubleBleedingThreshold = 250;
		public const int DoubleBleedingMinBonus = 500;

		// Double-edges sword
		public const float DoubleEdgeLowBonus = 0.1f;
		public const float DoubleEdgeHighBonus = 0.2f;

		// Juggler
		public const float JugglerBonus = 0.1f;

		// Super Charged
		public const float SuperChargedLowBonus = 0.1f;
		public const float SuperChargedHighBonus = 0.2f;

		// Chance of Determination
		public const float MaxChanceOfDetermination = 0.225f;
		public const float AutoChanceOfDeterminationHPThreshold = 0.5f;

		// Bullet Bending
		public const float BulletBendingTime = 0.5f;

		// High Confidence
		public const float HighConfidenceDamageModifier = 0.05f;
		public const int HighConfidenceModifierMax = 10;

		// Blood Favor
		public const float BloodFavorDamageModifier = 0.05f;
		public const int BloodFavorRequired = 1000;
		public const int BloodFavorMax = 10;

		// Fast Speeding
		public const float TopPredatorBonus = 0.5f;

		// Repelent
		public const float RepelentRecoil = 32.0f;

		// Last Stand
		public const float LastStandBonus = 0.50f;

		// Faster Dragon
		public const float FasterDragonBonus = 0.5f;

		// Super Dragon Punch
		public const float SuperDragonPunchCooldownModifier = 0.5f;

		// Second Wind
		public const float SecondWindHP = 0.34f;

		// Glass Cannon
		public const float GlassCanonHPMalus = 0.5f;
		public const float GlassCannonDmgBonus = 0.5f;

		// Gambler
		public const int GambleHit = 2;

		// Transmutation
		public const int TransmutationRequired = 1;
		public const int TransmutationGiven = 1000;

		// Vampire
		public const float VampireHPMalus = 0.67f;
		public const int VampireRequired = 1000;

		// Trade-Off
		public const float TradeOffHpBonus = 0.5f;

		// Instance Upgrade
		public const float InstanceUpgradeHPMalus = 0.5f;

		// Heatpipe
		public const float BitingHarderDamageModifier = 1.5f;
		public const float BitingHarderMarkTime = 2.0f;

		// Deep Breath
		public const float DeepBreathSpeedModifier = 0.75f;

		// Double-edges sword
		public const float DoubleEdgeBonus = 0.5f;
		public const float DoubleEdgeMalus = 0.5f;

		// Blood Bullet
		public const int BloodBulletRequired = 200;
		public const float BloodBulletBonus = 1.0f;

		// Absorbing Smash
		public const float AbsorbingSmashFuryPerHit = 0.5f;

		// Almost Prepared
		public const int StartingPackageBlood = 500;
		public const int StartingPackageHighCombo = 2;
		public const int StartingPackageLowCombo = 0;

		// Charging Fury
		public const float ChargingFuryConversionRate = 0.5f;
		public const int ChargingFuryHPBonusThreshold = 16;

		// Dirty Barry
		public const float DirtyBarryDamageBonus = 1.5f;

		// Chance of Determination
		public const float BetPriceModifier = 0.5f;
		public const int BetMaxModifier = 2;
		public const int BetRotationCount = 3;

		// Raining Blood
		public const float RainingBloodModifier = 2.0f;

		// Manual Override
		public const float ManualOverrideAngle = 0.3926991f;

		// Living Dangerously
		public const float LivingDangerouslyChance = 0.40f;
		public const float LivingDangerouslyMoneyConversion = 0.25f;

		// Kinetic Energy
		public const int CrystallizationRatio = 1300;

		// Lets roll
		public const int LetsRollCost = 2;

		// Oak Skin
		public const int OakSkinHP = 1;

		// Resilient
		public const int ResilientHP = 2;

		// Gyroscopic Compass
		public const float GyroscopicCompassTime = 2.0f;

		// Concussion
		public const float ConcussionModifier = 0.5f;
		public const float ConcussionBossModifier = 0.25f;
		public const float ConcussionSpeedThreshold = 240.0f;

		// Extreme Torque
		public const float ExtremeTorqueReductionSpeed = 2.0f;
		public const float ExtremeTorqueDamageModifier = 10.0f;
		public const float ExtremeTorqueForceModifier = 5.5f;
		public const float ExtremeTorqueMaxHit = 5.5f;

		// Lethal Club
		public const float LethalClubFuryPerHit = 0.25f;

		// Super Hot
		public const float SuperHotModifier = 0.6f;

		// Instant Gift
		public const float InstantGiftAmount = 0.10f;

		// Quality Looter
		public const float QualityLooterChance = 0.33333334f;
		public const float QualityLooterPerfectChance = 0.5f;

		// Threat Dampener
		public const float ThreatDampenerNormal = 0.75f;
		public const float ThreatDampenerBoss = 0.9f;

		// Generous Altar
		public const int GenerousAltarYeild = 4;

		// Smosh dash
		public const float SmashDashCooldown = 4.0f;

		// Persistant blessing
		public const int PersistantBlessingMinimum = 3;

		// Round trip slap
		public const float RoundTripSlapStunModifier = 0.5f;

		// Dying Hard
		public const float DyingHardDamageModifier = 1.5f;
		public const float DyingHardMarkTime = 2.0f;

		// Heavy Hitter
		public const float HeavyHitterDamageModifier = 1.5f;

		// Bonus
		public const float BonusSwordDmgStep = 0.05f;
		public const float BonusDroneDmgStep = 0.05f;
		public const float BonusSmashDmgStep = 0.05f;
		public const float BonusSpecialCooldownStep = 0.07f;
		public const float BonusReloadStep = 0.05f;
		public const float BonusAmmoStep = 0.10f;
		public const int BonusSwordDmgMax = 20;
		public const int BonusDroneDmgMax = 20;
		public const int BonusSmashDmgMax = 20;
		public const int BonusSpecialCooldownMax = 10;
		public const int BonusReloadMax = 10;
		public const int BonusAmmoMax = 5;
		public const int MaxHP = 20;
		#endregion

		#region Levels-up shop settings

		// Random item
		public const float RandomDropChance = 0.185f;
		public const float RandomDropWeaponChance = 0.10f;
		public const float RandomDropHealthChance = 0.425f;
		public const float RandomDropModChance = 0.30f;

		// Secret items
		public const float SecretHealthChance = 0.30f;
		public const float SecretModCheck = 0.30f;
		public const float SecretUtilityCheck = 0.60f;
		#endregion

		#region Methods

		/// <summary>
		/// Get the droppable upgrades.
		/// </summary>
		/// <param name="upgrades">Buffer recording drop.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void GetDroppableUpgrades(UpgradeType[] upgrades, bool reroll, bool isUpgradeRoom)
		{
			// Distinct upgrades not owned yet, cursed ones at the run's cursed altar; a reroll offers
			// others when there are enough
			var states = GameStates.Instance;
			// The cursed pool is used only in an upgrade room whose tileset is the run's cursed
			// tileset; upgrades the run owns are removed either way.
			var pool = (isUpgradeRoom && states.CursedUpgradeTileset == states.Tileset ? _droppableCursedUpgrades : _droppableUpgrades) & ~states.Upgrades;
			// The buffer still holds the previous offer, and the union of its entries is what a
			// reroll tries to avoid.
			var offered = UpgradeType.None;
			foreach (var upgrade in upgrades)
				offered |= upgrade;
			// Previous offers leave the pool only if enough other upgrades remain to fill every
			// slot. With 3 slots and only 2 fresh upgrades, a reroll may offer the same ones
			// again.
			if (reroll && System.Numerics.BitOperations.PopCount((ulong)(pool & ~offered)) >= upgrades.Length)
				pool &= ~offered;
			for (int i = 0; i < upgrades.Length; i++)
			{
				// A slot stays None when the pool is empty.
				upgrades[i] = UpgradeType.None;
				int pick = System.Numerics.BitOperations.PopCount((ulong)pool);
				// pick is a random rank among the pool's set bits: with bits 2, 8 and 32 set and
				// pick 1, bit 8 is chosen.
				pick = pick > 0 ? Randomizer.Instance.Main.Next(pick) : -1;
				// pick-- reaches 0 only on the chosen bit; it then becomes -1 and ends the loop.
				for (ulong bit = 1; pick >= 0 && bit < (ulong)UpgradeType.Count; bit <<= 1)
					if (((ulong)pool & bit) != 0 && pick-- == 0)
						upgrades[i] = (UpgradeType)bit;
				// Removing the chosen bit keeps every slot distinct.
				pool &= ~upgrades[i];
			}
		}

		/// <summary>
		/// An item of the family from the shop's or the drops' table, rolled as Roll says
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DropItemType GetDroppableItem(DropItemFamily family, bool shop, Random random)
		{
			// Health and Mod have their own arrays; every other family gets the utility arrays.
			var items = family == DropItemFamily.Health ? (shop ? _shoppableHealthItems : _droppableHealthItems)
				: family == DropItemFamily.Mod ? (shop ? _shoppableModItems : _droppableModItems) : (shop ? _shoppableUtilityItems : _droppableUtilityItems);
			var rates = family == DropItemFamily.Health ? (shop ? _shoppableHealthItemsRates : _droppableHealthItemsRates)
				: family == DropItemFamily.Mod ? (shop ? _shoppableModItemsRates : _droppableModItemsRates) : (shop ? _shoppableUtilityItemsRates : _droppableUtilityItemsRates);
			// Each item's rarity is looked up so that Roll can keep only entries of the rolled
			// rarity.
			return items[Roll(Array.ConvertAll(items, item => _itemRarity[(int)item]), rates, random)];
		}

		/// <summary>
		/// A weapon from the shop's or the drops' table, with the rates of the run's world
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DropWeaponType GetDroppableWeapon(bool shop, Random random)
		{
			var weapons = shop ? _shoppableWeapons : _droppableWeapons;
			// The world row is tileset / StagesPerWorld, clamped to 0..5, the last index of the
			// six rows.
			var rates = (shop ? _shoppableWeaponsRates : _droppableWeaponsRates)[Math.Clamp(GameStates.Instance.Tileset / Level.StagesPerWorld, 0, _droppableWeaponsRates.Length - 1)];
			return weapons[Roll(Array.ConvertAll(weapons, weapon => _weaponRarity[(int)weapon]), rates, random)];
		}

		/// <summary>
		/// A rarity by its chance (a step rarer, some of the time, with Quality Looter), then an entry
		/// of that rarity (of any when none is) by its rate
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private int Roll(DropRarity[] rarities, float[] rates, Random random)
		{
			// roll runs from 0.000 to 0.999 in steps of 0.001. Walking the chances 0.7, 0.25,
			// 0.05: a roll of 0.8 passes 0.7 and leaves 0.1, which is below 0.25, so the result is
			// Rare. A roll of 0.96 leaves 0.26, not below 0.25, so the result reaches SuperRare,
			// where the loop stops.
			float roll = random.Next(1000) / 1000f;
			var rarity = DropRarity.Normal;
			for (; rarity < DropRarity.SuperRare && roll >= _droppableRates[(int)rarity]; rarity++)
				roll -= _droppableRates[(int)rarity];
			// Quality Looter moves a Normal or Rare result one step up when Next(1000) is below
			// 333.33, which happens on 334 of 1000 draws.
			if (rarity < DropRarity.SuperRare && GameStates.Instance.HasQualityLooter && random.Next(1000) < QualityLooterChance * 1000)
				rarity++;
			// When no entry has the rolled rarity, every entry becomes eligible.
			bool any = !Array.Exists(rarities, entry => entry == rarity);
			float total = 0f;
			for (int i = 0; i < rates.Length; i++)
				total += any || rarities[i] == rarity ? rates[i] : 0f;
			// Weighted pick: eligible weights 4, 2 and 1 give a total of 7. A pick of 5.6 drops to
			// 1.6 after the first weight and to -0.4 at the second, so index 1 is returned.
			float pick = random.Next(1000) / 1000f * total;
			for (int i = 0; i < rates.Length; i++)
				if ((any || rarities[i] == rarity) && (pick -= rates[i]) < 0f)
					return i;
			// pick is always below total, so this line runs only when rounding or all-zero weights
			// keep pick from going below zero; it returns the last eligible index.
			return Array.FindLastIndex(rarities, entry => any || entry == rarity);
		}

		/// <summary>
		/// Price of an item or a weapon, in money or in HP
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int GetPrice(int type, bool isWeapon, DropPriceType priceType) =>
			(priceType == DropPriceType.HP ? (isWeapon ? _weaponHPPrices : _itemHPPrices) : (isWeapon ? _weaponPrices : _itemPrices))[type];

		/// <summary>
		/// type is used directly as an index into the rarity arrays, so it must be below the
		/// matching Count.
		/// </summary>
		public DropRarity GetRarity(int type, bool isWeapon) => isWeapon ? _weaponRarity[type] : _itemRarity[type];

		public UpgradeType DroppableCursedUpgrades => _droppableCursedUpgrades;

		/// <summary>
		/// Health, Mod or Utility, as set by the index ranges in the constructor.
		/// </summary>
		public DropItemBackgroundType GetItemBackground(DropItemType type) => _itemBackgrounds[(int)type];
		#endregion

		/// <summary>
		/// These getters return the arrays themselves, so callers see the shared tables and can
		/// change them.
		/// </summary>
		public SkillType[] SkillOrder { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _skillOrder; } }

		public int[] SkillPrices { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _skillPrices; } }

		public int[] BossSkillPoint { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _bossSkillPoint; } }

		public SoundEvent[] TilesetMusic { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tilesetMusic; } }

		public SoundEvent[] BossMusic { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _bossMusic; } }

		public SoundEvent[] TilesetWorldTitle { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _tilesetWorldTitle; } }

		/// <summary>
		/// Boss and enemy HP scale
		/// </summary>
		public float HPModifier { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return GameStates.Instance.PostGameEnemy == PostGameOptionType.EvenMoreEnabled ? PostGameEnemyHPBigger : GameStates.Instance.PostGameEnemy == PostGameOptionType.Enabled ? PostGameEnemyHPBig : 1f; } }

		public RichPresence[] TilesetRichPresence { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; }
		#region Special Chance
		/// <summary>
		/// 0.25 is set by the initializer and no setter is declared, so the value stays fixed.
		/// </summary>
		public float ComputerLogChance { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; } = 0.25f;

		public float StelaChance { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get; } = 0.25f;
		#endregion
	}
}
