namespace ScourgeBringer
{
    /// <summary>
    /// None is 0 and sits apart from Hidden, Visible and Visited.
    /// </summary>
    internal enum MapRoomState
    {
        None, 
        Hidden,
        Visible,
        Visited
    }
}
