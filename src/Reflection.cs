using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer
{
	/// <summary>
	/// Sprite sheets the player draws
	/// </summary>
	static class Reflection
	{
		public const int SlashTextureId = 4;

		public static Texture2D Slash => TextureManager.Instance[SlashTextureId, TextureType.Common];
	}
}
