/*
 * Holds one sprite draw's arguments so the draw can be issued later through a SpriteBatch; Layer
 * is stored but Draw does not read it.
 */
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ScourgeBringer;

struct CharDrawInfo {
    public Texture2D Texture;
    public Vector2 Position;
    public Rectangle Source;
    public Color Color;
    public float Scale;
    public CharDrawLayer Layer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public CharDrawInfo(Texture2D texture, Vector2 position, Rectangle source, Color color, float scale, CharDrawLayer layer) {
        Texture = texture;
        Position = position;
        Source = source;
        Color = color;
        Scale = scale;
        Layer = layer;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Draw(SpriteBatch spriteBatch) {
        // No rotation, a top-left origin and depth 0, so Position is where the source rectangle's
        // top-left lands, scaled by Scale.
        spriteBatch.Draw(Texture, Position, Source, Color, 0f, Vector2.Zero, Scale, SpriteEffects.None, 0f);
    }
}
