/*
 * Tests the order of the startup screens that GameThread records, and the size that the game's
 * bitmap font measures for text.
 */
using MonoGameLibrary.Font;
using ScourgeBringer;
using Xunit;

public class StartTests
{
    [Fact]
    public void ScreenFlowGoesFromFirstFrameThroughLoadingToDisclaimerThenTitleOnInput()
    {
        GameThread.EnsureTitle();
        // Locks the list because the game thread appends to it while the test reads it.
        lock (GameThread.Screens)
            Assert.Equal(new[] { ScreenType.FirstFrame, ScreenType.StartLoading, ScreenType.InitialLoading, ScreenType.Disclaimer, ScreenType.Title },
                GameThread.Screens.GetRange(0, 5));
    }

    [Fact]
    public void PlaceholderFontMeasuresStringToItsGlyphAdvances()
    {
        GameThread.EnsureLoaded();
        BMFont font = TextureManager.Instance.Font;
        // Pixelated.fnt: every glyph advances 6 pixels, lines are 9 high
        Assert.Equal(new Microsoft.Xna.Framework.Vector2(6 * 5, 9 * 2), font.MeasureString("AB CD\nx"));
    }
}
