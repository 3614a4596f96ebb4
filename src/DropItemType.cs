/*
 * Item kinds take values from 0 in declaration order. GiveItem derives amounts from the gap
 * between neighbours, so Plus2HP heals 2 and PlusBpMaxAmmo gives two bonus steps; inserting a
 * member inside a group changes those amounts.
 */
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
	enum DropItemType : int
	{
		Plus1HP=0,
		Plus2HP,
		Plus3HP,

		Max1HP,
		Max2HP,

		Shield1,
		Shield2,

		Plus1HPFullAmmo,

		PlusApMaxAmmo,
		PlusBpMaxAmmo,

		PlusApMaxAmmo1MaxHP,
		PlusBpMaxAmmo2MaxHP,

		PlusASuperSlash,
		PlusBSuperSlash,

		MinusApReload,
		MinusBpReload,

		MinusApSuperReload,
		MinusBpSuperReload,

		FullReload,

		ComboPlus,

		PlusApSwordDamage,
		PlusBpSwordDamage,

		PlusApDroneDamage,
		PlusBpDroneDamage,

		PlusApStunDamage,
		PlusBpStunDamage,

		RevealFullMap,
		RevealBossPosition,
		RevealRandom,

		SuperInstantReload,

		ShieldCombo1,
		ShieldCombo2,

		Cucumber,
		Key,
		ComputerLog,
		Computer,
		PlusBpMaxAmmoBpReload,
		PlusBpDroneDamageBpReload,
		PlusBpDroneDamageBpSwordDamage,
		PlusBpStunDamageBpSwordDamage,
		MinusBpSuperReloadBpReload,
		MinusBpSuperReloadBpStunDamage,
		MaxHP2Shield1,

		/// <summary>
		/// The mods from here on map onto PlayerWeaponMod by their offset from BleedingMod, so the
		/// two orders must match.
		/// </summary>
		BleedingMod,
		PhasingMod,
		BanishingMod,
		StunningMod,
		PiercingMod,
		BouncingMod,
		TranquilizingMod,
		UnsettleingMod,
		AddModSlot,

		Count
	}
}
