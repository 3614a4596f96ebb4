/*
 * States take values from 0 in order. Charging, blinking, firing and stopping come in plain, Alt,
 * Wall and AltWall fours. Count is 28, and None, at 29, falls outside it.
 */
using Microsoft.Xna.Framework;


namespace ScourgeBringer
{
	enum EnemyAnimationState : int
	{
		Idle,
		WallIdle,
		Walking,
		WallWalking,
		Turning,
		WallTurning,
		IdleAlt,

		Appearing,
		Disappearing,
		
		LockedAnimation,
		
		Charging,
		AltCharging,
		WallCharging,
		AltWallCharging,
		
		ChargeBlinking,
		AltChargeBlinking,
		WallChargeBlinking,
		AltWallChargeBlinking,
		
		Firing,
		AltFiring,
		WallFiring,
		AltWallFiring,
		
		StoppingFire,
		AltStoppingFire,
		WallStoppingFire,
		AltWallStoppingFire,

		Smashed,
		WallSmashed,

		Count,
		None
	}
}
