using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer {
	/// <summary>
	/// The slashes of the GroundPound skill's pound, as SlashPool holds the combo's; they stay where
	/// the pound landed, one to each side
	/// </summary>
	internal sealed class PoundSlashPool {
		private readonly SlashPool _slashes = new SlashPool();
		private Vector2 _position;

		public void Add(SlashModel model, Vector2 position) {
			_position = position;
			_slashes.Add(model, 0);
			_slashes.Add(model, MathHelper.Pi);
		}

		public void Update(float gameTime) {
			_slashes.Update(gameTime);
		}

		public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition) {
			_slashes.Draw(spriteBatch, _position, scenePosition);
		}
	}
}
