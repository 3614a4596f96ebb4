using Microsoft.Xna.Framework;


namespace ScourgeBringer
{
	/// <summary>
	/// Members come in families of four up to DoubleHeavyRocket, then in a group of two and a group
	/// of three, then Shield, giving Count the value 22; Uninitialized comes after Count.
	/// </summary>
	enum DropWeaponType : int
	{
		BasicShotgun,
		StraightShotgun,
		DoubleShotgun,
		SurgeShotgun,

		MachineGun,
		MiniGun,
		TripleMachineGun,
		DoubleMinigun,

		PulseLaser,
		HeavyLaser,
		RapidLaser,
		DoubleHeavyLaser,

		RocketLauncher,
		MiniNuke,
		MultiLauncher,
		DoubleHeavyRocket,

		BasicRevolver,
		MasterRevolver,

		DoubleGun,
		AssaultRifle,
		PizzaGun,

		Shield,
		Count,
		Uninitialized
	}

	/// <summary>
	/// Count equals 3 and must stay after the last real state.
	/// </summary>
	enum DropWeaponBackgroundAnimationState : int
	{
		Idle,
		Glitch,
		Touched,
		Count
	}

	enum DropWeaponBackgroundType : int
	{
		Normal,
		Count
	}
}
