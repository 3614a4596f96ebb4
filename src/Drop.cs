/*
 * Models one pickup, an item or a weapon, that either lies in a room to be taken or stands in a
 * shop to be bought with money or HP. Nothing happens after construction until SpawnShop or
 * SpawnDrop makes it alive. From then on, the owner sets IsTouchByPlayer and IsAlone, calls Update
 * once a frame, and draws it with Draw and DrawTooltip. Update waits out the spawn delay, steps
 * the animations, moves a dropped drop under gravity against the room's collision grid and pushes
 * resting drops off each other. Once the drop is touched, Update takes it, buys it or turns the
 * shop offer, through Acquire, Purchase and RestoreShopState. Prices, rarities and the player's
 * money and HP come from the shared GameSettings and GameStates instances.
 */
#pragma warning disable CC0091 // Use static method
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace ScourgeBringer
{
    sealed class Drop
    {
        /// <summary>
        /// Holds a DropWeaponType or a DropItemType as an int. For a shop offer it follows the
        /// rotation, since RestoreShopState sets it from ShopRotation[CurrentShopRotation].
        /// </summary>
        public int Type { get { return _type; } }

        // Same for all shops drop
        public int PriceModifier { get { return _priceModifier; } }

        // For shop drop only
        public PlayerWeaponMod WeaponMod1 { get { return _weaponMod1; } }
        public PlayerWeaponMod WeaponMod2 { get { return _weaponMod2; } }
        public PlayerWeaponMod WeaponMod3 { get { return _weaponMod3; } }

        /// <summary>
        /// Parallel to ShopRotation: entry i holds the mod that goes with the offer
        /// ShopRotation[i], so each of these arrays must be at least as long as ShopRotation.
        /// </summary>
        public PlayerWeaponMod[] WeaponMod1ShopRotation { get { return _weaponMod1ShopRotation; } }
        public PlayerWeaponMod[] WeaponMod2ShopRotation { get { return _weaponMod2ShopRotation; } }
        public PlayerWeaponMod[] WeaponMod3ShopRotation { get { return _weaponMod3ShopRotation; } }

        /// <summary>
        /// Indexes ShopRotation and the three mod rotations. Pressing Down in the shop advances it
        /// and wraps it back to 0.
        /// </summary>
        public int CurrentShopRotation { get { return _currentShopRotation; } }
        public int[] ShopRotation { get { return _shopRotation; } }

        /// <summary>
        /// Type is a DropWeaponType when set, a DropItemType when not
        /// </summary>
        public bool IsWeapon { get { return _isWeapon; } }
        public Vector2 Position { get { return _position; } }
        public DropState State { get { return _state; } }
        public DropPriceType PriceType { get { return _priceType; } }
        public bool IsChallengeDrop { get { return _challengeDrop; } }

        /// <summary>
        /// What the drop costs, in money or HP: its price, dearer by each rotation taken, and with
        /// the shop's discount on money
        /// </summary>
        public int Price
        {
            // The base price comes from GameSettings by type, weapon flag and price type, raised
            // by BetPriceModifier for each step of _priceModifier. For instance, a base of 100
            // with a modifier of 2 and a BetPriceModifier of 0.1 gives 100 * 1.2 = 120.
            get
            {
                float price = GameSettings.Instance.GetPrice(_type, _isWeapon, _priceType) * (1f + _priceModifier * GameSettings.BetPriceModifier);
                // Only money prices take the shop discount, and the cast then drops the fraction.
                // With a discount factor of 0.95, 120 gives 114 and 119 gives 113 (from 113.05).
                return (int)(_priceType == DropPriceType.Money ? price * GameStates.Instance.ShopDiscount : price);
            }
        }

        private int _type;
        private bool _isWeapon;
        private Vector2 _position;
        private Vector2 _velocity;
        private DropPriceType _priceType;
        /// <summary>
        /// One entry per offer the shop can show in this place. The constructor makes it hold only
        /// the drop's own type, and a length of 1 keeps Down from cycling.
        /// </summary>
        private int[] _shopRotation;
        private int _currentShopRotation;
        /// <summary>
        /// Holds a DropWeaponBackgroundType for a weapon and a DropItemBackgroundType for an item,
        /// fixed from the type given at construction. Draw maps it to an icon colour.
        /// </summary>
        private int _backgroundType;
        private DropState _state;
        private PlayerWeaponMod _weaponMod1;
        private PlayerWeaponMod _weaponMod2;
        private PlayerWeaponMod _weaponMod3;
        private PlayerWeaponMod[] _weaponMod1ShopRotation;
        private PlayerWeaponMod[] _weaponMod2ShopRotation;
        private PlayerWeaponMod[] _weaponMod3ShopRotation;

        private bool _challengeDrop;

        /// <summary>
        /// Appear, Hit and NoMoney run _animationFrames frames, then fall back to Idle. Idle and
        /// Touched hold until Update changes them.
        /// </summary>
        private DropAnimationState _animationState;

        /// <summary>
        /// Toggles 0, 1, 0... once per _frameTime and picks which of the two background frames Draw
        /// shows.
        /// </summary>
        private int _currentBackgroundFrame;
        private int _currentIconFrame;
        /// <summary>
        /// Seconds per animation frame: the background flips and a one-shot animation advances 12.5
        /// times a second.
        /// </summary>
        private const float _frameTime = 0.08f;
        private float _currentFrameTime;

        /// <summary>
        /// Set from outside through IsTouchByPlayer before Update runs in the frame. Every touch
        /// reaction, the tooltip and the purchase all read it.
        /// </summary>
        private bool _isTouched;
        /// <summary>
        /// Set through IsAlone; DrawTooltip only shows while it is true.
        /// </summary>
        private bool _isAlone;

        /// <summary>
        /// Radius used for the floor and wall probes and for the snap onto the floor. It is also
        /// the distance under which two resting drops count as overlapping.
        /// </summary>
        public const float ColliderRadius = 13f;

        /// <summary>
        /// Pixels per second squared added to the fall speed while the drop has physics.
        /// </summary>
        private const float _gravity = 500f;

        /// <summary>
        /// Caps the fall speed, and is also the launch speed SpawnDrop gives along its direction.
        /// </summary>
        private const float _maxFallingSpeed = 285f;

        /// <summary>
        /// A landing faster than this bounces back at half speed and plays a sound; a slower one
        /// stops the drop. Physics also stays on while the horizontal speed exceeds it.
        /// </summary>
        private const float _speedThreshold = 32f;
        /// <summary>
        /// DrawTooltip hides while the drop moves faster than this. Smash launches at twice it on
        /// each axis.
        /// </summary>
        private const float _tooltipSpeedThreshold = 48f;

        /// <summary>
        /// True while Update integrates motion. It is cleared once the drop rests on the floor and
        /// set again by Smash.
        /// </summary>
        private bool _hasPhysics;

        /// <summary>
        /// Extra delay before a dropped drop appears, on top of the delay SpawnDrop is given.
        /// </summary>
        private const float _timeBeforeLootSpawn = 1f;
        /// <summary>
        /// After the drop appears it can't be taken, bought or cycled for this long. The countdown
        /// only runs once the spawn delay is over, since Update returns before it until then.
        /// </summary>
        private const float _timeBeforeLoot = 0.25f;
        private float _currentTimeBeforeLoot;

        /// <summary>
        /// Counts down in Update. While it is above zero the drop neither updates further nor
        /// draws.
        /// </summary>
        private float _currentTimeBeforeSpawn;

        /// <summary>
        /// 0 when the player can pay the price, 1 when not. Draw recomputes it every frame to pick
        /// the price colour.
        /// </summary>
        private int _moneyFrameState;

        /// <summary>
        /// Seconds per step of the tooltip opening. With _animationFrames steps, the tooltip opens
        /// fully in 0.2 s.
        /// </summary>
        private const float _tooltipFrameTime = 0.05f;
        private int _currentTooltipFrame;
        private float _currentToolTipFrameTime;

        /// <summary>
        /// Minimum gap between two bounce sounds.
        /// </summary>
        private const float _soundBounceTime = 0.1f;
        private float _currentSoundBounceTime;

        private int _weaponIdleSkip;
        private DropWeaponBackgroundAnimationState _weaponBackgroundState;
        private int _weaponBackgroundFrame;

        /// <summary>
        /// Counts the offers turned through in this shop, capped at GameSettings.BetMaxModifier.
        /// Price raises the base price by it.
        /// </summary>
        private int _priceModifier;

        /// <summary>
        /// Seconds the player must stand on the drop before its mods are marked as read.
        /// </summary>
        private const float _timeToReadMod = 1.5f;
        private float _currentTimeToReadMod;

        #region Ctor
        public Drop(DropItemType type, Vector2 position, DropState state, DropPriceType priceType = DropPriceType.Money, bool challengeDrop = false) :
            this((int)type, false, position, state, priceType, challengeDrop)
        {
        }

        public Drop(DropWeaponType type, Vector2 position, DropState state, DropPriceType priceType = DropPriceType.Money, bool challengeDrop = false) :
            this((int)type, true, position, state, priceType, challengeDrop)
        {
        }

        /// <summary>
        /// Shared by both public constructors. The drop stays dead (IsAlive false) until a Spawn
        /// method runs.
        /// </summary>
        private Drop(int type, bool isWeapon, Vector2 position, DropState state, DropPriceType priceType, bool challengeDrop)
        {
            _type = type;
            _isWeapon = isWeapon;
            _position = position;
            _state = state;
            _priceType = priceType;
            _challengeDrop = challengeDrop;
            // A rotation of one entry: only RestoreShopState can give a drop more than one offer.
            _shopRotation = new[] { type };
            // One None per mod rotation, the same length as _shopRotation, so index 0 is valid in
            // all four arrays.
            _weaponMod1ShopRotation = new[] { PlayerWeaponMod.None };
            _weaponMod2ShopRotation = new[] { PlayerWeaponMod.None };
            _weaponMod3ShopRotation = new[] { PlayerWeaponMod.None };
            _backgroundType = isWeapon ? (int)DropWeaponBackgroundType.Normal : (int)GameSettings.Instance.GetItemBackground((DropItemType)type);
        }
        #endregion

        /// <summary>
        /// Puts back a shop offer's state, either from a saved shop or from Update when the player
        /// turns the rotation. currentRotation must be a valid index into shopRotation and into
        /// each mod rotation. The arrays are kept by reference, not copied. _type becomes the
        /// rotation's current entry, while _isWeapon and the background keep their constructed
        /// values.
        /// </summary>
        public void RestoreShopState(int currentRotation, int[] shopRotation, int priceModifier,
            PlayerWeaponMod mod1, PlayerWeaponMod mod2, PlayerWeaponMod mod3,
            PlayerWeaponMod[] mod1rotation, PlayerWeaponMod[] mod2rotation, PlayerWeaponMod[] mod3rotation)
        {
            _currentShopRotation = currentRotation;
            _shopRotation = shopRotation;
            _type = shopRotation[currentRotation];
            _priceModifier = priceModifier;
            _weaponMod1 = mod1;
            _weaponMod2 = mod2;
            _weaponMod3 = mod3;
            _weaponMod1ShopRotation = mod1rotation;
            _weaponMod2ShopRotation = mod2rotation;
            _weaponMod3ShopRotation = mod3rotation;
        }

        /// <summary>
        /// A drop lying in the room to be taken, rather than a shop's offer
        /// </summary>
        public bool Droppable { get { return _state == DropState.Dropped; } }

        // Shop
        public void SpawnShop(float delayTime = 0)
        {
            // Makes a shop offer: it stays at its constructed position without physics and appears
            // after delayTime. With a delay of 0 no appear sound plays, since Update only plays it
            // when the delay crosses down from above zero.
            IsAlive = true;
            _state = DropState.Purchaseable;
            _hasPhysics = false;
            _velocity = Vector2.Zero;
            _currentTimeBeforeSpawn = delayTime;
            _currentTimeBeforeLoot = _timeBeforeLoot;
            SetAnimation(DropAnimationState.Appear);
        }

        // Drop
        public void SpawnDrop(Vector2 position, Vector2 direction, float delayTime = 0)
        {
            // Thrown out of where it comes from, it appears once the room has shown it is cleared
            IsAlive = true;
            IsDropped = true;
            _state = DropState.Dropped;
            _position = position;
            // The direction's length scales the throw: a unit vector throws the drop at 285 px/s.
            _velocity = direction * _maxFallingSpeed;
            _hasPhysics = true;
            // The drop shows 1 s plus the delay later, counted down in Update.
            _currentTimeBeforeSpawn = _timeBeforeLootSpawn + delayTime;
            _currentTimeBeforeLoot = _timeBeforeLoot;
            SetAnimation(DropAnimationState.Appear);
        }

        /// <summary>
        /// Restarts the frame counter and timer, so the new animation always plays from frame 0 and
        /// a one-shot one runs its full _animationFrames.
        /// </summary>
        private void SetAnimation(DropAnimationState state)
        {
            _animationState = state;
            _currentIconFrame = 0;
            _currentFrameTime = 0f;
        }

        /// <summary>
        /// Frames of the drop's animations that play once before it idles
        /// </summary>
        private const int _animationFrames = 4;

        /// <summary>
        /// Maps a point to its collision cell and tests the room's flat, row-major grid; points
        /// outside the room are never solid. Math.Floor sends -0.5 to cell -1, which the bounds
        /// reject, where a plain cast would give cell 0. With a ColliderSize of 16, (40, 20) is
        /// cell (2, 1), at index RoomColliderWidth + 2.
        /// </summary>
        private static bool IsSolid(ColliderType[] collisions, Vector2 position)
        {
            int x = (int)Math.Floor(position.X / Room.ColliderSize), y = (int)Math.Floor(position.Y / Room.ColliderSize);
            return x >= 0 && y >= 0 && x < Room.RoomColliderWidth && y < Room.RoomColliderHeight && collisions[y * Room.RoomColliderWidth + x] != ColliderType.Empty;
        }

        /// <summary>
        /// collisions is the room grid that IsSolid reads. otherDrops may hold nulls and this drop
        /// itself, and the separation check skips both.
        /// </summary>
        public void Update(float gameTime, ColliderType[] collisions, Drop[] otherDrops)
        {
            // The spawn countdown only runs while the drop is alive; a dead drop returns before it
            // is touched.
            if (!IsAlive || (_currentTimeBeforeSpawn -= gameTime) > 0f)
                return;
            // True only on the frame the countdown crosses zero. With 0.01 s left and a 0.016 s
            // frame, it is now -0.006 and was 0.01, so the sound plays. Next frame it was -0.006
            // and does not.
            if (_currentTimeBeforeSpawn + gameTime > 0f)
                SoundManager.PlayLevelSound(SoundEvent.ItemAppear);
            // Consumes whole frame times from the accumulator, so a long frame advances several
            // frames: 0.17 s gives two steps and leaves 0.01.
            for (_currentFrameTime += gameTime; _currentFrameTime >= _frameTime; _currentFrameTime -= _frameTime)
            {
                _currentBackgroundFrame = (_currentBackgroundFrame + 1) % 2;
                // A one-shot animation counts up to _animationFrames, then SetAnimation(Idle)
                // resets the frame to 0 inside the loop.
                if (_animationState != DropAnimationState.Idle && _animationState != DropAnimationState.Touched && ++_currentIconFrame >= _animationFrames)
                    SetAnimation(DropAnimationState.Idle);
            }
            // While touched, the tooltip opens one step per 0.05 s up to _animationFrames;
            // untouched, it snaps shut to 0.
            for (_currentToolTipFrameTime += gameTime; _currentToolTipFrameTime >= _tooltipFrameTime; _currentToolTipFrameTime -= _tooltipFrameTime)
                _currentTooltipFrame = _isTouched ? Math.Min(_currentTooltipFrame + 1, _animationFrames) : 0;
            // Both timers count down without limit; only their sign is ever tested.
            _currentTimeBeforeLoot -= gameTime;
            _currentSoundBounceTime -= gameTime;

            if (_hasPhysics)
            {
                // Falls, slides to a stop and bounces off the floor until it rests
                _velocity.Y = Math.Min(_velocity.Y + _gravity * gameTime, _maxFallingSpeed);
                // Horizontal speed loses a 2 * gameTime share each frame, all of it for frames of
                // 0.5 s or more. At 60 frames a second that is about 3.3% a frame.
                _velocity.X -= _velocity.X * Math.Min(1f, 2f * gameTime);
                // Probes the leading edge one frame ahead. With no horizontal speed, Math.Sign
                // gives 0 and the probe is the centre.
                var side = new Vector2(_position.X + _velocity.X * gameTime + Math.Sign(_velocity.X) * ColliderRadius, _position.Y);
                if (IsSolid(collisions, side))
                    _velocity.X = -_velocity.X / 2f;
                // The move uses the speed after a wall hit, so a drop that meets a wall already
                // heads back at half speed this frame.
                _position.X += _velocity.X * gameTime;
                // Probes the bottom edge plus this frame's fall. When the drop is rising, the Max
                // keeps the probe at the bottom edge.
                var below = new Vector2(_position.X, _position.Y + ColliderRadius + Math.Max(0f, _velocity.Y * gameTime));
                if (_velocity.Y > 0f && IsSolid(collisions, below))
                {
                    // Rests the bottom edge on the top of the hit cell. With a ColliderSize of 16
                    // and below.Y at 70, the cell starts at 64 and the centre goes to 51.
                    _position.Y = (float)Math.Floor(below.Y / Room.ColliderSize) * Room.ColliderSize - ColliderRadius;
                    if (_velocity.Y > _speedThreshold && _currentSoundBounceTime <= 0f)
                    {
                        // The cooldown keeps several quick bounces from stacking their sounds.
                        SoundManager.PlayLevelSound(SoundEvent.ItemBounce);
                        _currentSoundBounceTime = _soundBounceTime;
                    }
                    // A landing at 100 px/s sends the drop up at 50; a later landing at 32 or less
                    // stops it.
                    _velocity.Y = _velocity.Y > _speedThreshold ? -_velocity.Y / 2f : 0f;
                    // Physics ends when the drop no longer bounces and its horizontal speed is at
                    // most _speedThreshold. That leftover speed stays in _velocity, but it is
                    // under the tooltip threshold.
                    _hasPhysics = _velocity.Y != 0f || Math.Abs(_velocity.X) > _speedThreshold;
                }
                else
                    _position.Y += _velocity.Y * gameTime;
                // Nothing under it left in the room: it comes back from the top
                if (_position.Y > Room.RoomTileHeight * Room.TileSize)
                    _position.Y = 0f;
            }
            // Drops lying on each other move apart
            foreach (var other in otherDrops)
                if (other != this && other != null && other.IsAlive && _state == DropState.Dropped && !_hasPhysics && Vector2.Distance(other._position, _position) < ColliderRadius)
                    Smash(new Vector2(_position.X < other._position.X ? -1f : 1f, -1f));

            // A touch only reacts from Idle, so a touch during Appear, Hit or NoMoney waits for
            // the animation to end. A lying drop plays the touch sound and a shop offer plays the
            // tooltip sound.
            if (_isTouched && _animationState == DropAnimationState.Idle)
            {
                SetAnimation(DropAnimationState.Touched);
                SoundManager.PlayLevelSound(_state == DropState.Dropped ? SoundEvent.ItemTouch : SoundEvent.ItemTooltip);
                // Item types from BleedingMod on are taken as mods here, by enum order. The mod
                // choice opens with true only for AddModSlot.
                if (!_isWeapon && _type >= (int)DropItemType.BleedingMod)
                    UIManager.Instance.InitModChoice(_type == (int)DropItemType.AddModSlot);
            }
            else if (!_isTouched && _animationState == DropAnimationState.Touched)
            {
                // Leaving the drop undoes the touch: it goes back to Idle, and the mod choice
                // closes for the same mod items.
                SetAnimation(DropAnimationState.Idle);
                if (!_isWeapon && _type >= (int)DropItemType.BleedingMod)
                    UIManager.Instance.StopModChoice();
            }
            // Its mods are read once the player stood on it long enough
            _currentTimeToReadMod = _isTouched ? _currentTimeToReadMod + gameTime : 0f;
            // After 1.5 s on the drop, every frame marks its mods as read. A weapon has its three.
            // A mod item has the PlayerWeaponMod at the same offset from Bleeding as the item's
            // from BleedingMod, so BleedingMod + 2 gives Bleeding + 2. Other items have none.
            // Values at or below FreeSlot are skipped.
            if (_currentTimeToReadMod >= _timeToReadMod)
                foreach (var mod in _isWeapon ? new[] { _weaponMod1, _weaponMod2, _weaponMod3 } : _type >= (int)DropItemType.BleedingMod ? new[] { PlayerWeaponMod.Bleeding + _type - (int)DropItemType.BleedingMod } : new PlayerWeaponMod[0])
                    if (mod > PlayerWeaponMod.FreeSlot)
                        GameStates.Instance.SetReadWeaponMod(mod);
            // Taking, buying or cycling needs a touch and the loot delay to be over.
            if (!_isTouched || _currentTimeBeforeLoot > 0f)
                return;
            var input = InputManager.Instance.PlayerDevice;
            // A lying drop is taken on touch alone. A shop offer needs Up pressed to buy it, or
            // Down, when there is more than one offer, to turn the rotation. PlayerDevice is null
            // until InputManager.CheckGamepad has run, and then neither shop action happens.
            if (_state == DropState.Dropped)
                Acquire();
            else if (_state == DropState.Purchaseable && input != null && input.IsActionPressed(OptionEntry.Up))
                Purchase();
            else if (_state == DropState.Purchaseable && input != null && input.IsActionPressed(OptionEntry.Down) && _shopRotation.Length > 1)
            {
                // Another offer of the rotation, dearer
                _currentShopRotation = (_currentShopRotation + 1) % _shopRotation.Length;
                // Each turn raises _priceModifier by one, up to BetMaxModifier, and takes the mods
                // at the new index. With a rotation of 3 at index 2, the next index is 0; coming
                // back round to an earlier offer still costs more.
                RestoreShopState(_currentShopRotation, _shopRotation, Math.Min(_priceModifier + 1, GameSettings.BetMaxModifier),
                    _weaponMod1ShopRotation[_currentShopRotation], _weaponMod2ShopRotation[_currentShopRotation], _weaponMod3ShopRotation[_currentShopRotation],
                    _weaponMod1ShopRotation, _weaponMod2ShopRotation, _weaponMod3ShopRotation);
                SetAnimation(DropAnimationState.Hit);
                SoundManager.PlayLevelSound(SoundEvent.ItemBreak);
            }
        }

        /// <summary>
        /// Bought with the player's money, or HP while one is left: taken; else it shakes its head
        /// </summary>
        private void Purchase()
        {
            var states = GameStates.Instance;
            int price = Price;
            bool hp = _priceType == DropPriceType.HP;
            // HP must stay above the price, while money only has to cover it. With 3 HP a price of
            // 3 is refused, but 3 money buys a price of 3.
            if (hp ? states.PlayerHP <= price : states.PlayerMoney < price)
            {
                // The refusal plays NoMoney, which Draw shakes sideways.
                SetAnimation(DropAnimationState.NoMoney);
                SoundManager.PlayLevelSound(SoundEvent.ItemNoMoney);
                return;
            }
            if (hp)
                states.PlayerHP -= price;
            else
            {
                states.PlayerMoney -= price;
                UIManager.Instance.BlinkMoney();
            }
            SoundManager.PlayLevelSound(SoundEvent.ItemPurchase);
            // The purchase then goes through the same path as a lying drop.
            Acquire();
        }
        public bool IsAlive { get; private set; } = false;
        public bool IsAcquired { get; private set; } = false;
        public bool IsDropped { get; private set; } = false;

        /// <summary>
        /// Write-only. The caller sets it each frame before Update, which reads it for the touch,
        /// the tooltip and the actions.
        /// </summary>
        public bool IsTouchByPlayer { set { _isTouched = value; } }
        public bool IsAlone { set { _isAlone = value; } }

        /// <summary>
        /// The particle faces the given direction: Atan2 of (0, -1) is -π/2, straight up.
        /// </summary>
        private void Destroy(Vector2 direction)
        {
            IsAlive = false;
            Level.SpawnParticle((int)ParticleType.DropDisappear, _position, (float)Math.Atan2(direction.Y, direction.X));
            SoundManager.PlayLevelSound(SoundEvent.ItemDisappear);
        }

        /// <summary>
        /// The drop breaks into that much money, thrown the way given
        /// </summary>
        public void DropMoney(int money, Vector2 direction)
        {
            // Coins go out greedily from the largest value. With MoneyManager's values 1, 5, 10
            // and 50, 67 becomes 50, 10, 5, 1 and 1. All the coins start at the drop's position
            // with the same direction, and types 0 to 3 are the non-boss coins.
            int[] values = MoneyManager.Instance.MoneyValue;
            for (int type = values.Length - 1; type >= 0; type--)
                for (; money >= values[type]; money -= values[type])
                    MoneyManager.Instance.Pool.Add(type, _position, direction);
            SoundManager.PlayLevelSound(SoundEvent.ItemBreak);
            // The drop always breaks, even when money is 0 and no coin is added.
            Destroy(direction);
        }

        /// <summary>
        /// The player takes it: a weapon with its mods goes in the player's hands, an item acts
        /// </summary>
        private void Acquire()
        {
            // State Acquired takes the drop out of Droppable and out of the price drawing in Draw.
            IsAcquired = true;
            _state = DropState.Acquired;
            if (_isWeapon)
                GameStates.Instance.SetPlayerWeapon((DropWeaponType)_type, _weaponMod1, _weaponMod2, _weaponMod3);
            else
                DropItemManager.Instance.GiveItem((DropItemType)_type);
            Destroy(-Vector2.UnitY);
        }

        /// <summary>
        /// Knocked the way given
        /// </summary>
        private void Smash(Vector2 direction)
        {
            // Update calls this on a resting lying drop that is within ColliderRadius of another
            // live drop, with x pointing away from the other drop and y pointing up. The velocity
            // becomes (±96, -96), and physics starts again, which stops the overlap check until
            // the drop rests.
            _velocity = direction * _tooltipSpeedThreshold * 2f;
            _hasPhysics = true;
            SetAnimation(DropAnimationState.Hit);
        }

        /// <summary>
        /// Colours of the rarities, and of the icon of a health, utility or mod item and of a weapon
        /// </summary>
        private static readonly Color[] _rarityColors = { Color.White, Color.LightSkyBlue, Color.Gold };
        /// <summary>
        /// Indexed by the family computed in Draw: 0 for health, 1 for any other item, 2 for mods
        /// and 3 for weapons.
        /// </summary>
        private static readonly Color[] _iconColors = { Color.IndianRed, Color.MediumSeaGreen, Color.MediumPurple, Color.Orange };

        /// <summary>
        /// Common texture DropTextureId: the background's 2 frames of 32 x 32 side by side at the
        /// top, under them the 16 x 16 icon of an item, of a weapon, and at (32, 32) the tooltip's
        /// 32 x 32 box
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            // Nothing shows before the spawn delay is over or once the drop is gone.
            if (!IsAlive || _currentTimeBeforeSpawn > 0f)
                return;
            var texture = TextureManager.Instance[TextureManager.DropTextureId, TextureType.Common];
            var position = _position - scenePosition;
            // Fades in over the Appear frames: frames 0 to 3 give alpha 0.25, 0.5, 0.75 and 1.
            float alpha = _animationState == DropAnimationState.Appear ? (_currentIconFrame + 1f) / _animationFrames : 1f;
            // NoMoney shakes x between -1 and +1 each frame; Hit lifts the drop by 1 px.
            var shake = new Vector2(_animationState == DropAnimationState.NoMoney ? _currentIconFrame % 2 * 2 - 1 : 0, _animationState == DropAnimationState.Hit ? -1 : 0);
            var rarity = GameSettings.Instance.GetRarity(_type, _isWeapon);
            // The 32 x 32 background is centred on the drop. Its colour is the rarity's, dimmed to
            // 0.8 while the drop is untouched.
            spriteBatch.Draw(texture, position + shake - new Vector2(16f), new Rectangle(_currentBackgroundFrame * 32, 0, 32, 32),
                _rarityColors[(int)rarity] * alpha * (_isTouched ? 1f : 0.8f));
            var family = _isWeapon ? 3 : _backgroundType == (int)DropItemBackgroundType.Health ? 0 : _backgroundType == (int)DropItemBackgroundType.Mod ? 2 : 1;
            // The 16 x 16 icon is centred too. Weapons use the cell at x 16 and items the one at x
            // 0.
            spriteBatch.Draw(texture, position + shake - new Vector2(8f), new Rectangle(_isWeapon ? 16 : 0, 32, 16, 16), _iconColors[family] * alpha);
            // Only shop offers, purchasable or not, show a price.
            if (_state != DropState.Purchaseable && _state != DropState.NotPurchaseable)
                return;
            // Its price under it, red when the player can't pay it
            var states = GameStates.Instance;
            // Uses the same rule as Purchase, so a red price matches a refusal.
            _moneyFrameState = (_priceType == DropPriceType.HP ? states.PlayerHP > Price : states.PlayerMoney >= Price) ? 0 : 1;
            // The text sits 18 px below the centre, with an HP suffix for HP prices.
            TextureManager.Instance.Font.DrawString(spriteBatch, Price + (_priceType == DropPriceType.HP ? " HP" : ""), position + new Vector2(0f, 18f),
                (_moneyFrameState == 0 ? Color.White : Color.IndianRed) * alpha, TextAlignment.Centered);
        }

        /// <summary>
        /// The name and description of the drop the player stands at alone, opening frame by frame
        /// </summary>
        public void DrawTooltip(SpriteBatch spriteBatch, Vector2 scenePosition)
        {
            // Shows only for a live drop the player touches alone, after the first opening step,
            // while the drop moves slower than _tooltipSpeedThreshold.
            if (!IsAlive || !_isTouched || !_isAlone || _currentTooltipFrame == 0 || _velocity.Length() > _tooltipSpeedThreshold)
                return;
            var language = LanguageManager.Instance;
            string name, description;
            if (_isWeapon)
            {
                // A weapon's name string is the enum value named after its type plus _NAME, and
                // its description is the next value. An unknown type shows its enum name and no
                // description.
                bool known = Enum.TryParse<WeaponsString>(((DropWeaponType)_type) + "_NAME", out var key);
                name = known ? language.Get(key) : ((DropWeaponType)_type).ToString();
                description = known ? language.Get(key + 1) : "";
            }
            else
            {
                // Items keep two strings each, in type order: type 3 reads 6 for the name and 7
                // for the description.
                name = language.Get((ItemsString)(2 * _type));
                description = language.Get((ItemsString)(2 * _type + 1));
            }
            var font = TextureManager.Instance.Font;
            // The box takes the larger width and height of the two strings, plus 8 px across and
            // one line plus 4 px down, which leaves room for both lines.
            var size = Vector2.Max(font.MeasureString(name), font.MeasureString(description)) + new Vector2(8f, font.LineHeight + 4f);
            // The width opens in quarters with the tooltip frame: 1 gives a quarter of the width,
            // 4 the full width.
            size.X *= (float)_currentTooltipFrame / _animationFrames;
            // Centred over the drop, with its bottom 24 px above the drop's centre.
            var top = _position - scenePosition - new Vector2(size.X / 2f, 24f + size.Y);
            var texture = TextureManager.Instance[TextureManager.DropTextureId, TextureType.Common];
            // The tooltip cell is stretched to the box and drawn black at 0.8 alpha.
            spriteBatch.Draw(texture, new Rectangle((int)top.X, (int)top.Y, (int)size.X, (int)size.Y), new Rectangle(32, 32, 32, 32), Color.Black * 0.8f);
            // Text waits until the box is fully open.
            if (_currentTooltipFrame < _animationFrames)
                return;
            // Lines are centred on the drop, starting 2 px below the box top.
            var center = new Vector2(_position.X - scenePosition.X, top.Y + 2f);
            font.DrawString(spriteBatch, name, center, _rarityColors[(int)GameSettings.Instance.GetRarity(_type, _isWeapon)], TextAlignment.Centered);
            font.DrawString(spriteBatch, description, center + new Vector2(0f, font.LineHeight), Color.White, TextAlignment.Centered);
        }
    }
}
