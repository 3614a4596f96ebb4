using Microsoft.Xna.Framework;
namespace ScourgeBringer {
	internal sealed partial class Player {
		/// <summary>
		/// The drop the player stands at (the nearest, alone or not), the shop's offer, the chest and
		/// the tower; the up press takes the chest's challenge or starts the tower's upgrade
		/// </summary>
		private void UpdateLootAreas(IInputHandler input, Room room) {
			Drop touched = null;
			int touching = 0;
			foreach (var drop in room.Drops) {
				float distance = Vector2.Distance(drop.Position, this.Position);
				if (drop.IsAlive && distance < Drop.ColliderRadius + _collider.Width / 2) {
					touching++;
					touched = touched == null || distance < Vector2.Distance(touched.Position, this.Position) ? drop : touched;
				}
			}
			if (_previousTouchedDrop != null && _previousTouchedDrop != touched) {
				_previousTouchedDrop.IsTouchByPlayer = false;
			}
			if (touched != null) {
				touched.IsTouchByPlayer = true;
				touched.IsAlone = touching == 1;
			}
			_previousTouchedDrop = touched;
			_touchingShop = touched != null && touched.State == DropState.Purchaseable;
			_touchingChest = room.HasActivableChest && room.ChestArea.Intersects(_collider.Bounds);
			if (input == null || !input.IsActionPressed(OptionEntry.Up)) {
				return;
			}
			if (_touchingChest) {
				room.StartChallenge();
			} else if (room.UpgradeState == UpgradeTowerState.Idle && room.UpgradeTowerArea.Intersects(_collider.Bounds)) {
				this.StartUpgrade();
			}
		}
	}
}
