using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ScourgeBringer;

struct CharDrawInfo {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CharDrawInfo(Texture2D texture, Vector2 position, Rectangle source, Color color, float scale, CharDrawLayer layer) { }

    /// <summary>
    /// MonoGame accepts sprite draws only between Begin and End on the caller's SpriteBatch.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Draw(SpriteBatch spriteBatch) { }
}
