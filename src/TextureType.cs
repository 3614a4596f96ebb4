namespace ScourgeBringer
{
    /// <summary>
    /// Count is 6. New texture groups go above it to keep that equal to the number of groups.
    /// </summary>
    enum TextureType
    {
        Background,
        Tileset,
        Doors,
        Common,
        Bosses,
        Enemies,
        
        Count
    }
}
