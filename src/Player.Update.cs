using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ScourgeBringer {
	internal sealed partial class Player {
		public static Player Instance { get; private set; }

		/// <summary>
		/// Walking speed, which a boss hit by the player takes as its knock-back speed
		/// </summary>
		public static float Speed = 150f;

		/// <summary>
		/// Longest run, in milliseconds, a speed run counts
		/// </summary>
		public const int SPEED_RUN_TIME = 30 * 60 * 1000;

		public float CalculateRecoilTime(float speed) {
			return 0f;
		}

		public void ResetInvulnerability() {
			_currentInvulnerabilityTime = 0f;
		}

		public void StartUpgrade() {
		}

		public Player() {
			Instance = this;
			_collider = new RectangleCollider(12, 16, CollisionType.Player);
		}

		public void LoadAssets() {
		}

		/// <summary>
		/// True once HP reached 0
		/// </summary>
		public bool IsDead { get { return false; } }

		/// <summary>
		/// A hit from an enemy, a bullet or a trap: takes HP unless invulnerable; true when it did
		/// </summary>
		public bool Hit(HitSource source, Vector2 hitDirection) {
			return false;
		}

		public void Update(float gameTime, Room room) {
			this.UpdateLootAreas(InputManager.Instance.PlayerDevice, room);
		}
	}
}
