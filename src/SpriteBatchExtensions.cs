using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
	/// <summary>
	/// Drawing helpers the actors share
	/// </summary>
	static class SpriteBatchExtensions
	{
		/// <summary>
		/// A light disc of the given radius
		/// </summary>
		public static void DrawFilledCircleLight(this SpriteBatch spriteBatch, Vector2 center, float radius, Color color)
		{
		}

		/// <summary>
		/// A sheet cell drawn rotated about its origin
		/// </summary>
		public static void DrawCentered(this Texture2D texture, SpriteBatch spriteBatch, Vector2 position, Rectangle source, Color color, float rotation, Vector2 origin, SpriteEffects effects, float depth)
		{
			spriteBatch.Draw(texture, position, source, color, rotation, origin, 1f, effects, depth);
		}

		/// <summary>
		/// True when the state holds the flag
		/// </summary>
		public static bool Has(this PlayerUpgradeState state, PlayerUpgradeState flag) => (state & flag) == flag;
	}
}
