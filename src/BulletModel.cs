using System.IO;
using Microsoft.Xna.Framework;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
	/// <summary>
	/// A bullet type's lifetime and its list of timed actions.
	/// </summary>
	internal sealed class BulletModel
	{
		public string Name;
		public float TTL;
		public BulletAction[] Actions;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(BinaryReader reader)
		{
			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BulletModel()
		{

		}
	}

	/// <summary>
	/// One step in a bullet model's Actions array.
	/// </summary>
	internal sealed class BulletAction
	{
		public bool Replace;
		public bool PreserveRotation;
		public float ActivationTime;
		public int GoToAction;

		public bool FollowPlayer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Execute(Bullet bullet, Player player)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(BinaryReader reader)
		{
			
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BulletAction()
		{

		}
	}
}
