namespace ScourgeBringer
{
    /// <summary>
    /// One bullet in flight, following its model's actions
    /// </summary>
    sealed class Bullet
    {
    }
}
