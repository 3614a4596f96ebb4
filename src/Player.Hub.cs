using Microsoft.Xna.Framework;
namespace ScourgeBringer {
	internal sealed partial class Player {
		/// <summary>
		/// The player stands at a stela or a computer to read, at an NPC to talk to, at a chest or a
		/// shop's item to take or buy
		/// </summary>
		public bool CanRead { get { return _touchingStela || _touchingLogComputer; } }
		public bool CanTalk { get { return _touchingHubNPC || _touchingShopNPC || _touchingHelpNPC || _touchingBossNPC; } }
		public bool CanTake { get { return _touchingChest; } }
		public bool CanBuy { get { return _touchingShop; } }

		/// <summary>
		/// The room's props the player stands at, and the up press that talks to an NPC, reads a
		/// computer or a stela, asks the sink, or opens the skill tree at the hub's skill stone
		/// </summary>
		private void UpdateActiveAreas(IInputHandler input, Room room) {
			var bounds = _collider.Bounds;
			var npc = room.GetNPC(out var area);
			bool atNPC = npc != NPCType.None && area.Intersects(bounds);
			_touchingHubNPC = atNPC && room.Type == RoomType.Hub;
			_touchingBossNPC = atNPC && room.Type == RoomType.PreBoss;
			_touchingShopNPC = atNPC && room.Type == RoomType.Shop;
			_touchingHelpNPC = atNPC && npc == NPCType.Help;
			_touchingLogComputer = room.HasComputer && room.ComputerArea.Intersects(bounds);
			_touchingStela = room.HasStela && room.StelaArea.Intersects(bounds);
			_touchingSink = room.Type == RoomType.Sink && room.SinkArea.Intersects(bounds);
			_touchingSkillStone = room.Type == RoomType.Hub && new Rectangle(Room.HubSkillStoneX, Room.HubSkillStoneY, Room.HubSkillStoneSize, Room.HubSkillStoneSize).Intersects(bounds);
			if (!input.IsActionPressed(OptionEntry.Up)) {
				return;
			}
			var hub = HubManager.Instance;
			if (atNPC) {
				hub.Talk(npc);
			} else if (_touchingLogComputer) {
				hub.UseComputer(room);
			} else if (_touchingStela) {
				hub.ReadStela(room);
			} else if (_touchingSink) {
				UIManager.Instance.PopMessageUI(MessageUIType.SinkMessage);
			} else if (_touchingSkillStone) {
				hub.Open(StaticTextType.Skilltree);
			}
		}
	}
}
