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
			if (radius <= 0f)
				return;
			if (_pixel == null)
			{
				_pixel = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
				_pixel.SetData(new[] { Color.White });
			}
			// One half-transparent line a row
			for (float y = -radius; y < radius; y += 1f)
			{
				float half = (float)System.Math.Sqrt(System.Math.Max(0f, radius * radius - (y + .5f) * (y + .5f)));
				spriteBatch.Draw(_pixel, new Rectangle((int)(center.X - half), (int)(center.Y + y), (int)(half * 2f), 1), color * .5f);
			}
		}

		static Texture2D _pixel;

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
