/*
 * Places the player at a room entrance and readies it for that room. The collider's collision map
 * is cleared for the move, then set to the new room's map, which is null when no room is given.
 * Side doors raise the point by 8 and set facing to +X from a west door or -X from an east door.
 * North and south doors adjust X on the tile grid. Last, the drone is granted: through
 * StartUpgrade in a drone-gift room, otherwise at once outside the tutorial tileset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ScourgeBringer {
	internal sealed partial class Player {

		public void InitRoom(Vector2 position, Room room = null, DoorType entrance = DoorType.None) {
			this.ResetInvulnerability();
			// Moves freely from where the last room left it
			this.Collider.Collisions = null;

			// Actual entrance check
			if (entrance == DoorType.West) {
				// Position compensation
				position.Y -= 8;
				// Force direction
				this.Collider.MoveX(position.X - this.Collider.Position.X);
				this.Collider.MoveY(position.Y -this.Collider.Position.Y);
				_jumpingDirection = 1;
				_orientation = SpriteEffects.FlipHorizontally;
			}
			else if (entrance == DoorType.East) {
				position.Y -= 8;
				// Force direction
				this.Collider.MoveX(position.X - this.Collider.Position.X);
				this.Collider.MoveY(position.Y - this.Collider.Position.Y);
				_jumpingDirection = -1;
				_orientation = SpriteEffects.None;
			}
			else if (entrance == DoorType.South) {
				// Moves X up to the next tile boundary: X = 2T + 3 gives x = T - 3, so X becomes
				// 3T; an X already on a boundary moves a whole tile.
				var x = Room.TileSize - (int) position.X % Room.TileSize;
				position.X += x;
				this.Collider.MoveX(position.X - this.Collider.Position.X);
				this.Collider.MoveY(position.Y - this.Collider.Position.Y);
			}
			else if (entrance == DoorType.North) {
				// Centres X on its tile: X = 2T + 3 gives x = 3 - T/2, so X becomes 2T + T/2.
				var x = (int)position.X % Room.TileSize - Room.TileSize / 2;
				position.X -= x;
				this.Collider.MoveX(position.X - this.Collider.Position.X);
				this.Collider.MoveY(position.Y - this.Collider.Position.Y);
			}
			else {
				this.Collider.MoveX(position.X - this.Collider.Position.X);
				this.Collider.MoveY(position.Y - this.Collider.Position.Y);
			}
			this.Collider.Collisions = room?.Collisions;
			// Taking in consideration if entered from special rooms
			if (!_upgradeState.Has(PlayerUpgradeState.Drone)) {
				if (room != null && room.Type == RoomType.DroneGift) {
					this.StartUpgrade();
				} else if (Level.Tileset != GameSettings.TutorialTileset) {
					// Out of the tutorial, the drone comes along from the run's start
					_upgradeState |= PlayerUpgradeState.Drone;
					_dronePosition = this.Position;
				}
			}
		}

		/// <summary>
		/// The renderer hides the sprite while this holds and the blink flag is set, and tints it
		/// red just after a hit.
		/// </summary>
		public bool IsInvulnerable {
			get {
				return _currentInvulnerabilityTime > 0;
			}
		}
	}
}
