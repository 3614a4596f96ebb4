/*
 * Keeps one room door's animation state, its sealed and boss-lock flags, and the collider cells it
 * blocks. Each frame Update counts down the shake, lifts a boss lock once the beaten count reaches
 * the mini-boss count, steps the animation, then rewrites the colliders if passability changed.
 * Close writes the colliders at once, while Open and Unseal take effect at the next Update. Being
 * a struct, each mutating method changes only the instance it is called on, so callers must act on
 * the stored door.
 */
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ScourgeBringer;

struct Door {
    /// <summary>
    /// Tiles a door spans along its wall, from Position
    /// </summary>
    public const int Length = 3;
    /// <summary>
    /// Seconds per animation frame; one Update may step several frames.
    /// </summary>
    const float _frameTime = 0.05f;
    /// <summary>
    /// Seconds a hit shake lasts, counted down by Update and read by DrawFrame.
    /// </summary>
    const float _shakeTime = 0.2f;

    DoorType _type;
    Point _position;
    DoorState _state;
    int _frame;
    float _currentFrameTime;
    /// <summary>
    /// A sealed door counts as not opened and is not drawn until a Hit reveals it.
    /// </summary>
    bool _sealed;
    /// <summary>
    /// Passability last written to the colliders, compared with IsOpened to skip rewriting
    /// unchanged cells.
    /// </summary>
    bool _collidersOpen;
    /// <summary>
    /// LockedHit marks a locked door that is shaking after a hit; it falls back to Locked when the
    /// shake ends.
    /// </summary>
    BossDoorLockState _bossLock;
    float _currentShakeTime;

    public DoorType Type { [MethodImpl(MethodImplOptions.NoInlining)] get { return _type; } }
    /// <summary>
    /// Top-left tile of the opening
    /// </summary>
    public Point Position { [MethodImpl(MethodImplOptions.NoInlining)] get { return _position; } }
    public DoorState State { [MethodImpl(MethodImplOptions.NoInlining)] get { return _state; } }
    public bool IsSealed { [MethodImpl(MethodImplOptions.NoInlining)] get { return _sealed; } }
    /// <summary>
    /// Passable only once fully Opened and unsealed; the Opening animation still blocks.
    /// </summary>
    public bool IsOpened { [MethodImpl(MethodImplOptions.NoInlining)] get { return _state == DoorState.Opened && !_sealed; } }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Door(DoorType type, Point pos) {
        _type = type;
        _position = pos;
        // Starting Opened with _collidersOpen false makes the first Update write the open cells.
        _state = DoorState.Opened;
        _frame = 0;
        _currentFrameTime = 0f;
        _sealed = false;
        _collidersOpen = false;
        _bossLock = BossDoorLockState.NoLock;
        _currentShakeTime = 0f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Seal() { _sealed = true; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Unseal() { _sealed = false; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetBossLock(int miniBossCount, ColliderType[] collisions) {
        // With no mini-bosses the door is left as it is; with any, it closes at once in red and
        // its cells become walls.
        _bossLock = miniBossCount > 0 ? BossDoorLockState.Locked : BossDoorLockState.NoLock;
        if (miniBossCount > 0) Close(true, true, collisions);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateColliders(ColliderType[] collisions, bool force = false) {
        // The unforced path writes only when the door's passability changed. An open floor door
        // is a soft platform, crossed by dropping through it.
        if (!force && IsOpened == _collidersOpen) return;
        _collidersOpen = IsOpened;
        var open = _type == DoorType.South ? ColliderType.SoftPlatform : ColliderType.Empty;
        int cellsPerTile = Room.TileSize / Room.ColliderSize;
        // Each tile covers cellsPerTile collider cells per side, so a North or South door spans
        // Length tiles across and one down, and any other door the reverse.
        int width = (_type == DoorType.North || _type == DoorType.South ? Length : 1) * cellsPerTile;
        int height = (_type == DoorType.North || _type == DoorType.South ? 1 : Length) * cellsPerTile;
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                collisions[(_position.Y * cellsPerTile + y) * Room.RoomColliderWidth + _position.X * cellsPerTile + x] = _collidersOpen ? open : ColliderType.Wall;
    }

    /// <summary>
    /// A hit reveals a sealed door and shakes a locked one
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Hit() {
        if (_sealed) {
            // Unsealing first makes the door count as opened; Open then animates unless the state
            // is already Opened or a boss lock holds.
            Unseal();
            Open(false);
            SoundManager.PlayLevelSound(SoundEvent.PropsSecretReveal);
        } else if (_bossLock == BossDoorLockState.Locked) {
            _bossLock = BossDoorLockState.LockedHit;
            ShakeSeal();
            SoundManager.PlayLevelSound(SoundEvent.PropBossDoorLocked);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShakeSeal() { _currentShakeTime = _shakeTime; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update(float gameTime, ColliderType[] collisions, int miniBossCount, int beatenBossCount, Room room) {
        // Counts the shake down; once it ends, a LockedHit lock returns to Locked.
        if (_currentShakeTime > 0f) _currentShakeTime -= gameTime;
        else if (_bossLock == BossDoorLockState.LockedHit) _bossLock = BossDoorLockState.Locked;
        // The boss door opens once every mini-boss of the level is beaten.
        if ((_bossLock == BossDoorLockState.Locked || _bossLock == BossDoorLockState.LockedHit) && beatenBossCount >= miniBossCount) {
            // The lock must change before Open, which refuses while it is Locked or LockedHit.
            _bossLock = BossDoorLockState.Open;
            Open(false);
            SoundManager.PlayLevelSound(SoundEvent.PropBossDoorOpen);
        }
        _currentFrameTime += gameTime;
        // Steps one frame per whole _frameTime passed and keeps the remainder: 0.12 s advances two
        // frames and carries 0.02 s.
        while (_currentFrameTime >= _frameTime) {
            _currentFrameTime -= _frameTime;
            if (++_frame < TextureManager.DoorFrameCount(_state)) continue;
            // At an animation's end blinking green loops from frame 0, the others hold their last
            // frame, and the three transitional states switch to their end state at frame 0.
            _frame = _state == DoorState.ClosedBlinkingGreen ? 0 : _frame - 1;
            if (_state == DoorState.Opening) _state = DoorState.Opened;
            else if (_state == DoorState.ClosingBlinkingRed) _state = DoorState.ClosedRed;
            else if (_state == DoorState.ClosingBlinkingGreen) _state = DoorState.ClosedGreen;
            else continue;
            _frame = 0;
        }
        // Runs after this frame's state change, so the cells open on the Update where the door
        // reaches Opened.
        UpdateColliders(collisions);
    }

    /// <summary>
    /// The arrow over an opened door
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DrawOverlay(SpriteBatch spriteBatch, Vector2 scenePosition, int textureId) {
        if (IsOpened) DrawFrame(spriteBatch, scenePosition, textureId, TextureManager.DoorArrowSource(_frame % TextureManager.DoorArrawFrames));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition, int textureId) {
        if (!_sealed) DrawFrame(spriteBatch, scenePosition, textureId, TextureManager.DoorSource(_state, _frame));
    }

    /// <summary>
    /// The sheet holds upright doors; North and South doors turn a quarter, onto their wall
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void DrawFrame(SpriteBatch spriteBatch, Vector2 scenePosition, int textureId, Rectangle source) {
        var position = new Vector2(_position.X, _position.Y) * Room.TileSize - scenePosition;
        // Offsets one pixel left or right, flipping every 0.05 s of remaining shake, since the
        // shake time times 20 advances by 1 every 0.05 s.
        if (_currentShakeTime > 0f) position.X += _currentShakeTime * 20f % 2f < 1f ? -1f : 1f;
        bool turned = _type == DoorType.North || _type == DoorType.South;
        spriteBatch.Draw(TextureManager.Instance[textureId, TextureType.Doors], position, source, Color.White,
            turned ? MathHelper.PiOver2 : 0f, turned ? new Vector2(0f, source.Height) : Vector2.Zero, 1f, SpriteEffects.None, 0f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Close(bool locked, bool immediate, ColliderType[] collisions) {
        // Immediate closes skip the blinking animation and the sound; red marks a locked close,
        // green an unlocked one.
        _state = immediate ? (locked ? DoorState.ClosedRed : DoorState.ClosedGreen) : (locked ? DoorState.ClosingBlinkingRed : DoorState.ClosingBlinkingGreen);
        _frame = 0;
        // Forced so the cells become walls in this call even if _collidersOpen already reads
        // closed.
        UpdateColliders(collisions, true);
        if (!immediate) SoundManager.PlayLevelSound(SoundEvent.PropWorld1DoorClose);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Open(bool immediate) {
        // A boss door opens once its lock is off
        if (_state == DoorState.Opened || _bossLock == BossDoorLockState.Locked || _bossLock == BossDoorLockState.LockedHit) return;
        // Opening keeps the cells blocked until Update finishes the animation; an immediate open
        // becomes passable at the next Update.
        _state = immediate ? DoorState.Opened : DoorState.Opening;
        _frame = 0;
        if (!immediate) SoundManager.PlayLevelSound(SoundEvent.PropWorld1DoorOpen);
    }
}
