/*
 * Parses a text bitmap font descriptor into per-character glyph records and page textures, then
 * measures and draws strings with them. The constructor fills the glyph dictionary and page list
 * that every later call reads. Glyph.Page indexes the pages in the order their page lines
 * appeared. MeasureString and DrawString both go through MeasureLine, so alignment offsets agree
 * with measured widths.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ScourgeBringer;

namespace MonoGameLibrary.Font
{
    /// <summary>
    /// Bitmap font read from a text font descriptor (.fnt) and its page textures
    /// </summary>
    sealed class BMFont
    {
        /// <summary>
        /// One character's placement. Source is its rectangle on page Page, Offset moves it from
        /// the pen position, and Advance is how far the pen moves afterwards, all in unscaled font
        /// pixels.
        /// </summary>
        struct Glyph
        {
            public int Page;
            public Rectangle Source;
            public Vector2 Offset;
            public int Advance;
        }

        readonly Dictionary<char, Glyph> _glyphs = new Dictionary<char, Glyph>();
        readonly List<Texture2D> _pages = new List<Texture2D>();

        public int LineHeight { get; private set; }

        /// <summary>
        /// Loads the descriptor name.fnt and its pages from the content root
        /// </summary>
        public BMFont(ContentManager content, string name)
        {
            // Page textures are loaded from the descriptor's own folder with their extension
            // dropped, since the content manager loads by asset name.
            string folder = Path.GetDirectoryName(name);
            using (var reader = new StreamReader(TitleContainer.OpenStream(Path.Combine(content.RootDirectory, name + ".fnt"))))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var values = new Dictionary<string, string>();
                    // Tokens are split on single spaces and surrounding quotes are removed. Tokens
                    // with no '=' after their first character, such as the leading tag, are
                    // ignored, and a repeated key keeps its last value.
                    foreach (var token in line.Split(' '))
                    {
                        int equal = token.IndexOf('=');
                        if (equal > 0)
                            values[token.Substring(0, equal)] = token.Substring(equal + 1).Trim('"');
                    }
                    // Only common, page and char lines are read. A read line that lacks one of the
                    // keys it needs makes the dictionary lookup throw.
                    if (line.StartsWith("common "))
                        LineHeight = int.Parse(values["lineHeight"]);
                    else if (line.StartsWith("page "))
                        _pages.Add(content.Load<Texture2D>(Path.Combine(folder, Path.GetFileNameWithoutExtension(values["file"]))));
                    else if (line.StartsWith("char "))
                        _glyphs[(char)int.Parse(values["id"])] = new Glyph
                        {
                            Page = int.Parse(values["page"]),
                            Source = new Rectangle(int.Parse(values["x"]), int.Parse(values["y"]), int.Parse(values["width"]), int.Parse(values["height"])),
                            Offset = new Vector2(int.Parse(values["xoffset"]), int.Parse(values["yoffset"])),
                            Advance = int.Parse(values["xadvance"])
                        };
                }
            }
        }

        bool TryGetGlyph(char c, out Glyph glyph)
        {
            // When neither the character nor '?' has a glyph, the result is false and callers skip
            // the character without advancing.
            return _glyphs.TryGetValue(c, out glyph) || _glyphs.TryGetValue('?', out glyph);
        }

        int MeasureLine(string line)
        {
            int width = 0;
            foreach (char c in line)
                if (TryGetGlyph(c, out Glyph glyph))
                    width += glyph.Advance;
            return width;
        }

        public Vector2 MeasureString(string text)
        {
            var lines = text.Split('\n');
            int width = 0;
            foreach (var line in lines)
                width = System.Math.Max(width, MeasureLine(line));
            return new Vector2(width, lines.Length * LineHeight);
        }

        public void DrawString(SpriteBatch spriteBatch, string text, Vector2 position, Color color, TextAlignment alignment = TextAlignment.Left, float scale = 1f)
        {
            foreach (var line in text.Split('\n'))
            {
                float x = position.X;
                // The pen starts left by half or all of the scaled line width. A 40-pixel line at
                // scale 2, centered on X 240, starts at 200.
                if (alignment == TextAlignment.Centered)
                    x -= MeasureLine(line) * scale / 2f;
                else if (alignment == TextAlignment.Right)
                    x -= MeasureLine(line) * scale;
                foreach (char c in line)
                {
                    if (!TryGetGlyph(c, out Glyph glyph))
                        continue;
                    // Only the pen position is truncated to whole pixels; the scaled glyph offset
                    // is added after truncation.
                    new CharDrawInfo(_pages[glyph.Page], new Vector2((int)x, (int)position.Y) + glyph.Offset * scale, glyph.Source, color, scale, CharDrawLayer.Gameplay).Draw(spriteBatch);
                    x += glyph.Advance * scale;
                }
                position.Y += LineHeight * scale;
            }
        }
    }
}
