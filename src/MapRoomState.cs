namespace ScourgeBringer
{
    /// <summary>
    /// None is 0 and sits apart from Hidden, Visible and Visited; the marks above them are flags.
    /// </summary>
    [System.Flags]
    internal enum RoomState
    {
        None, 
        Hidden,
        Visible,
        Visited,
        Secret = 4,
        Secret2 = 8,
        Locked = 16,
        Item = 32,
        Item2 = 64,
        OnlyEnemy = 128
    }

    /// <summary>
    /// What the map shows of a room: its state and marks, and its type
    /// </summary>
    internal struct MapRoomState
    {
        public RoomState State;
        public RoomType RoomType;
    }
}
