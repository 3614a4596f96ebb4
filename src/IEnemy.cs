/*
 * Declares the members that each enemy implementation exposes, with no code of its own. These
 * cover identity and bestiary data, combat values such as Life, Money and Fury, and life-cycle
 * flags. They also cover the calls through which player attacks, bullets, specials and explosions
 * reach the enemy. Ongoing work enters through Update, which is handed the player and the room,
 * and drawing through Draw with the caller's SpriteBatch; UpdateGameover and DrawGameover are the
 * game-over counterparts. Each accessor and method carries MethodImplOptions.NoInlining, which
 * asks the JIT not to inline that method.
 */
using System.Runtime.CompilerServices;
namespace ScourgeBringer { 
    interface IEnemy
    {
        int CatalogID { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsAltPhase { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        int BestiaryOrder {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool HideFromBestiary { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        string Name { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsBoss {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        EnemyFamily Family { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool HasExploded {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        float Life { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        float BulletResistance { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        float ExtremeTorqueDamage { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        float ExtremeTorqueProgress { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        float TimeBeforeBossUIAppears { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        float MusicStartTime {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        EnemySize Size { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        } 
        HitKind HitSource {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        int Money {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        float Fury {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void LoadAssets();
        /// <summary>
        /// Receives the game time as a float, with the current player and room passed in on each
        /// call rather than stored through this interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Update(float gameTime, Player player, Room room);

        /// <summary>
        /// These life-cycle flags are read independently; nothing in the interface says which of
        /// them may be true at the same time.
        /// </summary>
        bool IsAlive {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsExploding {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool HasBeenSmashedWhileExploding {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsDisposed {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsHiding {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ForceAppear();
        /// <summary>
        /// HitCollider returns one RectangleCollider, while BossColliders below returns an array,
        /// so one body can expose several colliders.
        /// </summary>
        RectangleCollider HitCollider {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsVulnerable {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        BossCollider[] BossColliders {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        /// <summary>
        /// PrepareSpecial, FinishSpecial and HitBySpecial belong to the same special move; only
        /// FinishSpecial takes a value, the damage delay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void PrepareSpecial();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void FinishSpecial(float delayDamage);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void HitBySpecial();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Concussion();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BounceOffFromBoss();
        bool HasBouncedOffBoss { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; 
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Mark();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShakeHit();
        /// <summary>
        /// The general flag is followed by eight compass variants declared E, SE, S, SW, W, NW, N,
        /// NE, an order that runs clockwise on a y-down screen.
        /// </summary>
        bool IsVisibleToPlayer {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsVisibleToPlayerE {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsVisibleToPlayerSE { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsVisibleToPlayerS { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsVisibleToPlayerSW { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsVisibleToPlayerW { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsVisibleToPlayerNW { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsVisibleToPlayerN { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsVisibleToPlayerNE { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool CantBeTouched { 
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        bool IsSmashed {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }
        /// <summary>
        /// The defaults of 0.2 and 0 apply only to calls made through IEnemy. C# takes optional
        /// values from the type that a call is bound to, so an implementation's own defaults can
        /// differ.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CheckSmashAnticipationDelay(float delay = 0.2f, uint smashId = 0u);
        /// <summary>
        /// No constructor is part of this contract, so setup state (alive, room, fromSpawner)
        /// reaches an enemy through this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitGameplay(bool alive, Room room, bool fromSpawner);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void StopSounds();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CheckSoundInstances();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReactToExplosion();
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateGameover(float gameTime);
        /// <summary>
        /// Position is the only member with a setter; every other property is read-only through
        /// this interface.
        /// </summary>
        Microsoft.Xna.Framework.Vector2 Position {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        /// <summary>
        /// Carries the damage, the recoil and its time, the hit direction, explosion and smash
        /// flags with a smash force, and a fireID. Unlike HitByPlayer, it returns no result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void HitByBullet(float damage, float recoil, float recoilTime, Microsoft.Xna.Framework.Vector2 hitDirection, bool isExplosion, bool smashed, float smashForce, uint fireID);
        /// <summary>
        /// A hit of the player's slash, dash, smash or pound slash, once for each attack id
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        SmashResult HitByPlayer(PlayerAttackType attack, float damage, Microsoft.Xna.Framework.Vector2 hitDirection, uint attackId);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch, Microsoft.Xna.Framework.Vector2 scenePosition);
        [MethodImpl(MethodImplOptions.NoInlining)]
        void DrawGameover(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch, Microsoft.Xna.Framework.Vector2 position);
    }
}
