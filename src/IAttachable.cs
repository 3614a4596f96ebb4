using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
    /// <summary>
    /// Something a particle can hook to and follow
    /// </summary>
    interface IAttachable
    {
        Vector2 Position { get; }
    }
}
