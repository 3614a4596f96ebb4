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

		/// <summary>
		/// Layout: Name (String), TTL (Single), action count (Single), then each BulletAction
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(BinaryReader reader)
		{
			Name = reader.ReadString();
			TTL = reader.ReadSingle();
			Actions = new BulletAction[(int)reader.ReadSingle()];
			for (int i = 0; i < Actions.Length; i++)
			{
				Actions[i] = new BulletAction();
				Actions[i].Load(reader);
			}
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

		// The payload: speed and acceleration (px/s, px/s²), a turn (rad) and a turn speed (rad/s)
		public float Speed;
		public float Acceleration;
		public float Rotation;
		public float AngularSpeed;

		/// <summary>
		/// Replace sets the bullet's speed, acceleration and turn speed, otherwise they are added to;
		/// the direction turns by Rotation, from the player's direction when FollowPlayer, unless
		/// PreserveRotation keeps it
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Execute(Bullet bullet, Player player)
		{
			if (FollowPlayer && player != null && player.Position != bullet.Position)
				bullet.Direction = Vector2.Normalize(player.Position - bullet.Position);
			if (!PreserveRotation)
				bullet.Direction = Vector2.Transform(bullet.Direction, Matrix.CreateRotationZ(Rotation));
			bullet.Speed = Replace ? Speed : bullet.Speed + Speed;
			bullet.Acceleration = Replace ? Acceleration : bullet.Acceleration + Acceleration;
			bullet.AngularSpeed = Replace ? AngularSpeed : bullet.AngularSpeed + AngularSpeed;
		}

		/// <summary>
		/// Layout: Replace, PreserveRotation (Boolean), ActivationTime, GoToAction (Single), FollowPlayer
		/// (Boolean), Speed, Acceleration, Rotation, AngularSpeed (Single)
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(BinaryReader reader)
		{
			Replace = reader.ReadBoolean();
			PreserveRotation = reader.ReadBoolean();
			ActivationTime = reader.ReadSingle();
			GoToAction = (int)reader.ReadSingle();
			FollowPlayer = reader.ReadBoolean();
			Speed = reader.ReadSingle();
			Acceleration = reader.ReadSingle();
			Rotation = reader.ReadSingle();
			AngularSpeed = reader.ReadSingle();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BulletAction()
		{

		}
	}
}
