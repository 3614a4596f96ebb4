/*
 * Rolls a random drop and applies an item once it is taken, changing the player state held in
 * GameStates. RollDrop first tries for a weapon, then splits a single roll between the health, mod
 * and utility families, using chances from GameSettings. GiveItem maps each item type to a heal, a
 * max-HP rise, a shield, a bonus, a combo, a map reveal or a weapon mod. Most amounts come from
 * the item's offset from the first member of its group in DropItemType. Bonuses are kept as
 * hundredths and capped by GameSettings limits.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using MonoGameLibrary.Font;

namespace ScourgeBringer
{
	/// <summary>
	/// What drops: the random drop of a room, and what an item does once taken
	/// </summary>
	sealed class DropItemManager
	{
		/// <summary>
		/// Created on the first read of Instance; the private constructor leaves Instance as the
		/// only way to get one.
		/// </summary>
		private static DropItemManager _instance;

		public static DropItemManager Instance => _instance ??= new DropItemManager();

		private DropItemManager()
		{
		}

		/// <summary>
		/// True with that chance (0 to 1), from the run's random sequence unless another is given
		/// </summary>
		public static bool Chance(float chance, Random random = null) => (random ?? Randomizer.Instance.Main).Next(1000) < chance * 1000f;

		/// <summary>
		/// A weapon some of the time, else a health, mod or utility item, as the random drop
		/// chances say, from the shop's or the drops' tables
		/// </summary>
		public Drop RollDrop(bool shop, Random random = null)
		{
			// The sequence is resolved once, so the weapon chance, the table pick and the family
			// roll all draw from the same sequence.
			random ??= Randomizer.Instance.Main;
			var settings = GameSettings.Instance;
			if (Chance(GameSettings.RandomDropWeaponChance, random))
				return new Drop(settings.GetDroppableWeapon(shop, random), Vector2.Zero, DropState.NotDropped);
			float roll = random.Next(1000) / 1000f;
			// Health takes the lowest band and Mod the next; with, e.g., a health chance of 0.3
			// and a mod chance of 0.2, a roll of 0.25 gives Health, 0.42 gives Mod and 0.6 gives
			// Utility. Random is never picked here.
			var family = roll < GameSettings.RandomDropHealthChance ? DropItemFamily.Health
				: roll < GameSettings.RandomDropHealthChance + GameSettings.RandomDropModChance ? DropItemFamily.Mod : DropItemFamily.Utility;
			return new Drop(settings.GetDroppableItem(family, shop, random), Vector2.Zero, DropState.NotDropped);
		}

		/// <summary>
		/// The item acts on the player and the run
		/// </summary>
		public void GiveItem(DropItemType type)
		{
			var states = GameStates.Instance;
			switch (type)
			{
				case DropItemType.Plus1HP: case DropItemType.Plus2HP: case DropItemType.Plus3HP:
					// Groups rely on DropItemType order: Plus3HP - Plus1HP + 1 is 3. Reordering
					// that enum changes every amount derived this way.
					Heal(type - DropItemType.Plus1HP + 1);
					break;
				case DropItemType.Max1HP: case DropItemType.Max2HP:
					RaiseMaxHP(type - DropItemType.Max1HP + 1);
					break;
				case DropItemType.Shield1: case DropItemType.Shield2:
					states.PlayerShield += type - DropItemType.Shield1 + 1;
					break;
				case DropItemType.Plus1HPFullAmmo:
					Heal(1);
					states.AddFury(100f);
					break;
				case DropItemType.PlusApMaxAmmo: case DropItemType.PlusBpMaxAmmo:
					states.PlayerMaxAmmoBonus = Bonus(states.PlayerMaxAmmoBonus, type - DropItemType.PlusApMaxAmmo + 1, GameSettings.BonusAmmoStep, GameSettings.BonusAmmoMax);
					break;
				case DropItemType.PlusApMaxAmmo1MaxHP: case DropItemType.PlusBpMaxAmmo2MaxHP:
					int steps = type - DropItemType.PlusApMaxAmmo1MaxHP + 1;
					states.PlayerMaxAmmoBonus = Bonus(states.PlayerMaxAmmoBonus, steps, GameSettings.BonusAmmoStep, GameSettings.BonusAmmoMax);
					RaiseMaxHP(steps);
					break;
				case DropItemType.PlusASuperSlash: case DropItemType.PlusBSuperSlash:
					// Unlike Bonus, the slash value rises in raw step units and is capped at
					// BonusSpecialSlashMax itself, not at the maximum times the step.
					states.PlayerSpecialSlash = Math.Min(states.PlayerSpecialSlash + (type - DropItemType.PlusASuperSlash + 1) * GameSettings.BonusSpecialSlashStep, GameSettings.BonusSpecialSlashMax);
					break;
				case DropItemType.MinusApReload: case DropItemType.MinusBpReload:
					Reload(type - DropItemType.MinusApReload + 1);
					break;
				case DropItemType.MinusApSuperReload: case DropItemType.MinusBpSuperReload:
					SuperReload(type - DropItemType.MinusApSuperReload + 1);
					break;
				case DropItemType.FullReload:
					states.AddFury(100f);
					break;
				case DropItemType.ComboPlus:
					ComboPlus();
					break;
				case DropItemType.PlusApSwordDamage: case DropItemType.PlusBpSwordDamage:
					Sword(type - DropItemType.PlusApSwordDamage + 1);
					break;
				case DropItemType.PlusApDroneDamage: case DropItemType.PlusBpDroneDamage:
					Drone(type - DropItemType.PlusApDroneDamage + 1);
					break;
				case DropItemType.PlusApStunDamage: case DropItemType.PlusBpStunDamage:
					Stun(type - DropItemType.PlusApStunDamage + 1);
					break;
				case DropItemType.RevealFullMap: case DropItemType.RevealBossPosition: case DropItemType.RevealRandom: case DropItemType.Key:
					Reveal(type);
					break;
				case DropItemType.SuperInstantReload:
					// Progress is set straight to the full mark rather than added to.
					states.PlayerSpecialProgress = states.PlayerSpecialFull;
					break;
				case DropItemType.ShieldCombo1: case DropItemType.ShieldCombo2:
					states.PlayerShield += type - DropItemType.ShieldCombo1 + 1;
					ComboPlus();
					break;
				case DropItemType.Cucumber:
					states.SetAcquiredCucumber();
					break;
				case DropItemType.ComputerLog:
					// The first expedition log not found yet
					for (int log = 0; log < HubManager.LogCount; log++)
						if (!states.Logs.HasFlag((LogEntry)(1u << log)))
						{
							// This break leaves only the for loop; if every bit below
							// HubManager.LogCount is already set, no log is given.
							states.GiveLog((LogEntry)(1u << log));
							break;
						}
					break;
				case DropItemType.Computer:
					states.SetHasAcquiredComputer();
					break;
				case DropItemType.PlusBpMaxAmmoBpReload:
					states.PlayerMaxAmmoBonus = Bonus(states.PlayerMaxAmmoBonus, 2, GameSettings.BonusAmmoStep, GameSettings.BonusAmmoMax);
					Reload(2);
					break;
				case DropItemType.PlusBpDroneDamageBpReload:
					Drone(2);
					Reload(2);
					break;
				case DropItemType.PlusBpDroneDamageBpSwordDamage:
					Drone(2);
					Sword(2);
					break;
				case DropItemType.PlusBpStunDamageBpSwordDamage:
					Stun(2);
					Sword(2);
					break;
				case DropItemType.MinusBpSuperReloadBpReload:
					SuperReload(2);
					Reload(2);
					break;
				case DropItemType.MinusBpSuperReloadBpStunDamage:
					SuperReload(2);
					Stun(2);
					break;
				case DropItemType.MaxHP2Shield1:
					RaiseMaxHP(2);
					states.PlayerShield += 1;
					break;
				default:
					// A weapon mod, or a new slot, in the slot the choice shows
					int slot = UIManager.Instance.CurrentModChoice;
					// Mods map by offset, so PhasingMod becomes PlayerWeaponMod.Bleeding + 1 and
					// both enums must list mods in the same order; AddModSlot adds a FreeSlot
					// instead.
					states.AddWeaponMod(type == DropItemType.AddModSlot ? PlayerWeaponMod.FreeSlot : PlayerWeaponMod.Bleeding + (type - DropItemType.BleedingMod));
					UIManager.Instance.StopModChoice();
					UIManager.Instance.BumpWeaponMod(slot);
					SoundManager.PlayLevelSound(SoundEvent.ItemEquipWeaponMod);
					break;
			}
		}

		/// <summary>
		/// HP back, up to the maximum
		/// </summary>
		private static void Heal(int hp)
		{
			var states = GameStates.Instance;
			// Healing at full HP changes nothing here but still marks an HP item as used below.
			states.PlayerHP = Math.Min(states.PlayerHP + hp, states.PlayerMaxHP);
			states.SetHasUsedHPItem();
		}

		/// <summary>
		/// Raises the maximum, capped at GameSettings.MaxHP, then heals by the same amount within
		/// the new maximum. For example, 3 of 4 HP plus 2 under a cap of 5 gives 5 of 5, with the
		/// maximum gaining only 1.
		/// </summary>
		private static void RaiseMaxHP(int hp)
		{
			var states = GameStates.Instance;
			states.PlayerMaxHP = Math.Min(states.PlayerMaxHP + hp, GameSettings.MaxHP);
			states.PlayerHP = Math.Min(states.PlayerHP + hp, states.PlayerMaxHP);
		}

		/// <summary>
		/// A bonus, kept in hundredths, steps higher up to its most steps
		/// </summary>
		private static int Bonus(int bonus, int steps, float step, int maxSteps) => Math.Min(bonus + (int)Math.Round(steps * step * 100f), (int)Math.Round(maxSteps * step * 100f));

		/// <summary>
		/// For Bonus, a step of 0.1 over 2 steps adds 20 hundredths, and a 5-step maximum caps the
		/// total at 50; a stored value already above the cap is pulled down to it.
		/// </summary>
		private static void Reload(int steps) => GameStates.Instance.PlayerReloadBonus = Bonus(GameStates.Instance.PlayerReloadBonus, steps, GameSettings.BonusReloadStep, GameSettings.BonusReloadMax);

		private static void SuperReload(int steps) => GameStates.Instance.PlayerSpecialCooldownBonus = Bonus(GameStates.Instance.PlayerSpecialCooldownBonus, steps, GameSettings.BonusSpecialCooldownStep, GameSettings.BonusSpecialCooldownMax);

		private static void Sword(int steps) => GameStates.Instance.PlayerSwordDmgBonus = Bonus(GameStates.Instance.PlayerSwordDmgBonus, steps, GameSettings.BonusSwordDmgStep, GameSettings.BonusSwordDmgMax);

		private static void Drone(int steps) => GameStates.Instance.PlayerDroneDmgBonus = Bonus(GameStates.Instance.PlayerDroneDmgBonus, steps, GameSettings.BonusDroneDmgStep, GameSettings.BonusDroneDmgMax);

		/// <summary>
		/// Stun bonuses draw their step and cap from the Smash settings.
		/// </summary>
		private static void Stun(int steps) => GameStates.Instance.PlayerStunDmgBonus = Bonus(GameStates.Instance.PlayerStunDmgBonus, steps, GameSettings.BonusSmashDmgStep, GameSettings.BonusSmashDmgMax);

		/// <summary>
		/// The combo climbs by the combo item's steps, three lows making a high
		/// </summary>
		private static void ComboPlus()
		{
			var states = GameStates.Instance;
			// The combo is flattened to lows, three per high, before adding. For example, high 1
			// and low 2 with ComboPlusHigh 0 and ComboPlusLow 2 gives 7, so high becomes 2 and low
			// becomes 1.
			int combo = (states.PlayerHighCombo + GameSettings.ComboPlusHigh) * 3 + states.PlayerLowCombo + GameSettings.ComboPlusLow;
			states.PlayerHighCombo = combo / 3;
			states.PlayerLowCombo = combo % 3;
		}

		/// <summary>
		/// Rooms of the level's map shown: all, the boss's, some at random, or the secret ones
		/// </summary>
		private static void Reveal(DropItemType type)
		{
			var map = Level.Map;
			for (int x = 0; x < map.GetLength(0); x++)
				for (int y = 0; y < map.GetLength(1); y++)
				{
					var state = map[x, y].State;
					bool secret = (state & RoomState.Secret) != 0;
					// This reads as Key ? secret : (!secret && ...), since && binds tighter than
					// ?:, and the room's Visited bits must also equal Hidden. Key shows only
					// secret rooms, and every other type shows only non-secret ones. RevealRandom
					// draws once per eligible room from the run's main sequence, which advances
					// that sequence.
					bool reveal = (state & RoomState.Visited) == RoomState.Hidden && (type == DropItemType.Key ? secret : !secret
						&& (type == DropItemType.RevealFullMap || (type == DropItemType.RevealBossPosition ? map[x, y].RoomType == RoomType.Boss : Chance(GameSettings.ChanceToRandomRevealMap))));
					if (reveal)
						map[x, y].State = state & ~(RoomState.Visited | RoomState.Secret) | RoomState.Visible;
				}
		}
	}

	/// <summary>
	/// RollDrop never produces Random; it picks only Health, Mod or Utility.
	/// </summary>
	enum DropItemFamily : int
	{
		Health,	
		Utility,
		Mod,
		Random
	}

	enum DropAnimationState : int
	{
		Appear,
		Idle,
		Hit,
		Touched,
		NoMoney,
		Count
	}

	/// <summary>
	/// Count is 12, the number of background types above it.
	/// </summary>
	enum DropItemBackgroundType : int
	{
		Health,
		Blast,
		Slash,
		HealthBlast,
		Utility,
		Smash,
		BlastBlast,
		BlastSlash,
		SmashSlash,
		SlashSlash,
		HealthUtility,
		Mod,
		Count
	}
}
