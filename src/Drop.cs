#pragma warning disable CC0091 // Use static method
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace ScourgeBringer
{
    /// <summary>
    /// A pickup lying in the world or an offer in a shop; Type holds either a DropItemType or a
    /// DropWeaponType as an int.
    /// </summary>
    sealed class Drop
    {
        public int Type { get; }

        // Same for all shops drop
        public int PriceModifier { get; }

        // For shop drop only
        public PlayerWeaponMod WeaponMod1 { get; }
        public PlayerWeaponMod WeaponMod2 { get; }
        public PlayerWeaponMod WeaponMod3 { get; }

        public PlayerWeaponMod[] WeaponMod1ShopRotation { get; }
        public PlayerWeaponMod[] WeaponMod2ShopRotation { get; }
        public PlayerWeaponMod[] WeaponMod3ShopRotation { get; }

        public int CurrentShopRotation { get; }
        public int[] ShopRotation { get; }

        private int _type;
        private DropPriceType _priceType;
        private int[] _shopRotation;
        private int _currentShopRotation;
        private int _backgroundType;
        private DropState _state;
        private PlayerWeaponMod _weaponMod1;
        private PlayerWeaponMod _weaponMod2;
        private PlayerWeaponMod _weaponMod3;
        private PlayerWeaponMod[] _weaponMod1ShopRotation;
        private PlayerWeaponMod[] _weaponMod2ShopRotation;
        private PlayerWeaponMod[] _weaponMod3ShopRotation;

        private bool _challengeDrop;

        private DropAnimationState _animationState;

        private int _currentBackgroundFrame;
        private int _currentIconFrame;
        /// <summary>
        /// 0.08 s per frame gives 12.5 animation frames per second.
        /// </summary>
        private const float _frameTime = 0.08f;
        private float _currentFrameTime;

        private bool _isTouched;
        private bool _isAlone;

        /// <summary>
        /// Public so other code can test contact; 13 gives a 26-unit-wide circle.
        /// </summary>
        public const float ColliderRadius = 13f;

        /// <summary>
        /// From rest, 500 units/s² reaches the 285 fall cap after 0.57 s.
        /// </summary>
        private const float _gravity = 500f;

        private const float _maxFallingSpeed = 285f;

        private const float _speedThreshold = 32f;
        /// <summary>
        /// The tooltip threshold of 48 is above the other one of 32.
        /// </summary>
        private const float _tooltipSpeedThreshold = 48f;

        private bool _hasPhysics;

        /// <summary>
        /// Two separate waits: 1 s before spawning and 0.25 s before the drop can be looted.
        /// </summary>
        private const float _timeBeforeLootSpawn = 1f;
        private const float _timeBeforeLoot = 0.25f;
        private float _currentTimeBeforeLoot;

        private float _currentTimeBeforeSpawn;

        private int _moneyFrameState;

        /// <summary>
        /// Tooltip frames run at 0.05 s, faster than the 0.08 s drop frames.
        /// </summary>
        private const float _tooltipFrameTime = 0.05f;
        private int _currentTooltipFrame;
        private float _currentToolTipFrameTime;

        private const float _soundBounceTime = 0.1f;
        private float _currentSoundBounceTime;

        private int _weaponIdleSkip;
        private DropWeaponBackgroundAnimationState _weaponBackgroundState;
        private int _weaponBackgroundFrame;

        private int _priceModifier;

        /// <summary>
        /// 1.5 s given to read a weapon mod.
        /// </summary>
        private const float _timeToReadMod = 1.5f;
        private float _currentTimeToReadMod;

        #region Ctor
        /// <summary>
        /// Both public constructors cast their enum and pass it on; after the cast the int alone no
        /// longer tells which enum it came from.
        /// </summary>
        public Drop(DropItemType type, Vector2 position, DropState state, DropPriceType priceType = DropPriceType.Money, bool challengeDrop = false) :
            this((int)type, position, state, priceType, challengeDrop)
        {
        }

        public Drop(DropWeaponType type, Vector2 position, DropState state, DropPriceType priceType = DropPriceType.Money, bool challengeDrop = false) :
            this((int)type, position, state, priceType, challengeDrop)
        {
        }

        private Drop(int type, Vector2 position, DropState state, DropPriceType priceType, bool challengeDrop)
        {
        }
        #endregion

        /// <summary>
        /// Takes back the shop fields exposed above as one set: rotation, price modifier, three
        /// mods and their three rotations.
        /// </summary>
        public void RestoreShopState(int currentRotation, int[] shopRotation, int priceModifier,
            PlayerWeaponMod mod1, PlayerWeaponMod mod2, PlayerWeaponMod mod3,
            PlayerWeaponMod[] mod1rotation, PlayerWeaponMod[] mod2rotation, PlayerWeaponMod[] mod3rotation)
        {
        }

        public bool Droppable { get; }

        // Shop
        public void SpawnShop(float delayTime = 0)
        {
        }

        // Drop
        public void SpawnDrop(Vector2 position, Vector2 direction, float delayTime = 0)
        {
        }

        public void Update(float gameTime, ColliderType[] collisions, Drop[] otherDrops)
        {
        }
        /// <summary>
        /// All three flags start false.
        /// </summary>
        public bool IsAlive { get; private set; } = false;
        public bool IsAcquired { get; private set; } = false;
        public bool IsDropped { get; private set; } = false;

        /// <summary>
        /// Write-only; callers can set these but not read them back.
        /// </summary>
        public bool IsTouchByPlayer { set { } }
        public bool IsAlone { set { } }

        private void Destroy(Vector2 direction)
        {
        }

        public void DropMoney(int money, Vector2 direction)
        {
        }

        private void Acquire()
        {
        }

        private void Smash(Vector2 direction)
        {
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
        }

        public void DrawTooltip(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
        }
    }
}
