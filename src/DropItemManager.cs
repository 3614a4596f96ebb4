using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using MonoGameLibrary.Font;

namespace ScourgeBringer
{
	enum DropItemFamily : int
	{
		Health,	
		Utility,
		Mod,
		Random
	}

	/// <summary>
	/// Count equals 5, the number of states above it, and must stay last.
	/// </summary>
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
	/// Count equals 12, the number of background types declared before it.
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
