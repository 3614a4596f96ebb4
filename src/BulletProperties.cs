using System.Runtime.CompilerServices;

namespace ScourgeBringer;
struct BulletProperties {
    // The bullet model (TTL and actions) in the bullet catalogue
    public int ModelId;
    // The row of the bullet's frames in the effects sheet
    public int Sprite;
    public float Radius;
    public float Speed;
    public float Damage;
    // The push a player bullet gives an enemy, and for how long
    public float Recoil;
    public float RecoilTime;
    // What stops the bullet: Wall walls and targets, Enemy targets only, Air nothing, Special walls only
    public BulletContactType Contact;
    // What a smash does to it: nothing, destroys it (Cancellable) or sends it back (Smashable)
    public BulletSmashType Smash;
    // What the other melee attacks do to it: nothing, a smash (Auto) or a tint (TintOnly)
    public BulletAutoSmashType AutoSmash;
    // A beam along its direction up to the walls: hurting once (Instant) or while it lasts (Sustainable)
    public LaserType Laser;
    // The particle spawned where it stops, -1 for none
    public int ImpactParticle;

    /// <summary>
    /// NoInlining keeps each method a separate call with its own stack frame.
    /// Layout, as ParticleModel.Load: ints as Single, enums as UInt32: ModelId, Sprite, Radius, Speed,
    /// Damage, Recoil, RecoilTime, Contact, Smash, AutoSmash, Laser, ImpactParticle
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Load(System.IO.BinaryReader reader) {
        ModelId = (int)reader.ReadSingle();
        Sprite = (int)reader.ReadSingle();
        Radius = reader.ReadSingle();
        Speed = reader.ReadSingle();
        Damage = reader.ReadSingle();
        Recoil = reader.ReadSingle();
        RecoilTime = reader.ReadSingle();
        Contact = (BulletContactType)reader.ReadUInt32();
        Smash = (BulletSmashType)reader.ReadUInt32();
        AutoSmash = (BulletAutoSmashType)reader.ReadUInt32();
        Laser = (LaserType)reader.ReadUInt32();
        ImpactParticle = (int)reader.ReadSingle();
    }
}
