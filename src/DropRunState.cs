namespace ScourgeBringer
{
    /// <summary>
    /// A room's drops as a stored run keeps them
    /// </summary>
    sealed class DropRunState
    {
    }
}
