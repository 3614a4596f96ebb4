using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer;

/// <summary>
/// This is a struct, so calling Seal, Hit or Close through a copy leaves the stored Door unchanged.
/// A local, a foreach variable and a List indexer all give copies.
/// </summary>
struct Door {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Door(DoorType type, Point pos) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Seal() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Unseal() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetBossLock(int miniBossCount, ColliderType[] collisions) { }

    /// <summary>
    /// force defaults to false, so calls that omit it take the unforced path.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateColliders(ColliderType[] collisions, bool force = false) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Hit() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShakeSeal() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update(float gameTime, ColliderType[] collisions, int miniBossCount, int beatenBossCount, Room room) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DrawOverlay(SpriteBatch spriteBatch, Vector2 scenePosition, int textureId) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition, int textureId) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Close(bool locked, bool immediate, ColliderType[] collisions) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Open(bool immediate) { }
}
