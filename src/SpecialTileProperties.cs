/*
 * Describes one kind of special tile and runs its behaviour: animation, reaction to touch, trap
 * enabling, health and weapon fire. Load unpacks five 32-bit words of bit fields; the second
 * word's low byte picks one of two layouts, a particle layout for 0x41 or 0x42 and a weapon layout
 * otherwise. Update receives the frame's elapsed time and hands it through a chain of timers:
 * wait, touch, the _currentCPBlinkTime blink, frame animation or auto blink, then trap firing.
 * Each timer takes what it needs and passes the rest on. Touch, IsEnabled and ResetAnimation
 * change the same timers from outside, and Copy gives a room its own state.
 */
using System.IO;
using FMOD.Studio;
using Microsoft.Xna.Framework;

namespace ScourgeBringer {
  internal sealed partial class SpecialTileProperties {
    int _id;
    int _initialFrame;
    int _currentFrame;
    float _frameTime;
    int _frameCount;
    int _touchFrameCount;
    float _minWaitTime;
    float _maxWaitTime;
    int _objectWidth;
    int _objectHeight;
    bool _overrideTiles;
    float _baseHP;
    float _hp;
    bool _destroyColliders;
    int _destroyParticle;
    const float _hitBlinkTime = .2f;
    float _currentHitBlinkTime;
    const float _timeBeforeNextBlink = .4f;
    float _currentTimeBeforeNextBlink;
    float _autoBlinkTime;
    const float _maxAutoBlinkTime = 1.5f;
    float _currentAutoBlinkTime;
    int _tilesPerRow;
    const float _touchDuration = .75f;
    bool _reactToTouch;
    float _reactFrameTime;
    bool _loopOnTouch;
    float _currentFrameTime;
    float _currentTouchDuration;

    float _waitTime;
    float _currentWaitTime;

    float _currentDisableTrapTime;
    const float _enablingTrapBlinkTime = .3f;

    const float _laserHitCooldown = .1f;
    float _currentLaserHitCooldown;
    uint _lastAttackId;
    int _damageStart;
    int _damageEnd;

    bool _trapEnabled;

    bool _flippableTrap;
    float _flippableTime;

    int _idleParticle;
    float _idleParticleTime;
    float _idleParticleRotation;
    float _currentIdleParticleTime;

    int _chargeParticle;
    float _chargeParticleTime;
    float _chargeParticleRotation;
    float _currentChargeParticleTime;

    int _touchParticle;
    float _touchParticleRotation;

    int _weaponId;
    BulletEmitter _weapon;
    float _weaponRotation;
    float _weaponChargeTime;
    float _weaponAttackTime;
    float _weaponStartAttackTime;
    float _weaponMaintainTime;
    float _currentWeaponAttackTime;
    float _currentWeaponMaintainTime;
    int _weaponIdleFrames;
    int _weaponChargeFrames;
    int _weaponChargeBlinkingFrames;
    int _weaponFiringFrames;
    int _weaponCooldownFrames;

    bool _isBellEnabled;
    SoundEvent _chargeSound;
    SoundEvent _attackSound;
    SoundEvent _cooldownSound;
    int _cooldownSoundFrame;
    SoundEvent _destroySound;
    SoundEvent _maintainSound;
    EventInstance _maintainSoundInstance;

    bool _rampSound;
    float _targetRamp;
    float _currentRamp;

    const float _rampSpeed = .3f;

    bool _updateTickTock;
    int _tickTockBits;
    float _currentCPBlinkTime;
    float _currentCPShakeTime;
    float _currentRampSoundTime;

    float HP { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _hp; } }

    static readonly Random _random = new Random();

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Load(BinaryReader reader) {
      int range;
      uint weaponParams = 0;
      int objSizeParams, firingSoundMask = 0, timing;
      int flags = reader.ReadInt32();
      // Word 1 holds the id in bits 0-7, a trap field in bits 8-11, and the touch flags and start
      // frame from bit 12 up.
      _id = flags & 0xff;
      flags >>= 8;
      range = flags & 0xf;
      // A nonzero trap field enables the trap. Values 8-15 also make it flippable, and the field's
      // low bit chooses three touch frames over one. For example, 9 is flippable, and 9 - 8 = 1 is
      // odd, so it gets 3 touch frames.
      if (range != 0) {
        _trapEnabled = true;
        if (range >= 8) { _flippableTrap = true; range -= 8; }
        _touchFrameCount = ((range & 1) != 0 ? 3 : 1);
      } else _touchFrameCount = (flags & 0xf);

      flags >>= 4;
      // Any bit from 12 up turns on touch reaction. Bit 13 makes touch loop, and bits 12-13 give
      // the start frame, 0 to 3.
      _reactToTouch = flags != 0;
      _loopOnTouch = (flags & 2) != 0;

      _initialFrame = flags & 3;
      _currentFrame = _initialFrame;

      // In word 2, byte 0 picks the layout, and bytes 1-3 are the idle, charge and touch particle
      // ids.
      flags = reader.ReadInt32();
      int eventRamp = flags & 0xff;
      int idleParticleId = (flags >> 8) & 0xff;
      int chargeParticleId = (flags >> 16) & 0xff;
      int touchParticleId = (flags >> 24) & 0xff;

      if (eventRamp == 0x41 || eventRamp == 0x42) {
        _idleParticle = idleParticleId;
        _chargeParticle = chargeParticleId;
        _touchParticle = touchParticleId;
        _weaponId = -1;

        timing = reader.ReadInt32();
        // Word 3's low byte: bit 7 picks the sign of the flip time, bits 3-6 give the frame time
        // in tenths of a second, and bits 0-2 give the frame count. The frame count is kept only
        // when the frame time is not 0. For example, 0x2B gives 5 tenths (0.5 s) and 3 frames.
        flags = timing & 0xff;

        if (_flippableTrap) _flippableTime = ((flags >> 7) & 0x1) != 0 ? SpecialTile.FlippableTrapTime : -SpecialTile.FlippableTrapTime;

        _frameTime = ((flags >> 3) & 0xf) * .1f;
        if (_frameTime != 0f) _frameCount = flags & 0x7;

        flags = (int)reader.ReadUInt32();

        // Word 4 packs three 12-bit groups: idle, charge and touch. In each, the low byte is a
        // time in tenths of a second and bits 9-11 are a rotation in eighths of a turn, so 2 is a
        // quarter turn. A rotation is read only when its time, or for touch its low byte, is
        // nonzero.
        _idleParticleTime = (flags & 0xff) * .1f;
        if (_idleParticleTime != 0f) _idleParticleRotation = ((flags >> 9) & 0x7) * MathHelper.TwoPi / 8;
        flags >>= 12;

        _chargeParticleTime = (flags & 0xff) * .1f;
        if (_chargeParticleTime != 0f) _chargeParticleRotation = ((flags >> 9) & 0x7) * MathHelper.TwoPi / 8;
        flags >>= 12;

        if ((flags & 0xff) != 0) _touchParticleRotation = ((flags >> 9) & 0x7) * MathHelper.TwoPi / 8;

        objSizeParams = reader.ReadInt32();
      } else {
        // Weapon layout: bits 4-5 of byte 0 pick the attack sound, and all four values are
        // covered.
        var fireRateSoundId = (eventRamp >> 4) & 3;
        switch (fireRateSoundId) {
          case 0: _attackSound = SoundEvents.hud_click_02; break;
          case 1: _attackSound = SoundEvents.platform_shoot_01; break;
          case 2: _attackSound = SoundEvents.platform_shoot_02; break;
          case 3: _attackSound = SoundEvents.platform_shoot_03; break;
        }

        // flags is still word 2 here, so this tests bits 22-23, inside the charge byte; the value
        // 1 marks a bell.
        _isBellEnabled = (flags>>22 & 0x3) == 1;
        eventRamp &= 3;
        // A byte of 0xff means no particle. Any other value keeps its low 6 bits, giving 0 to 63.
        if (idleParticleId != 0xff) _idleParticle = idleParticleId & 0x3f;
        else _idleParticle = SpecialTile.NoParticleId;
        if (chargeParticleId != 0xff) _chargeParticle = chargeParticleId & 0x3f;
        else {
          _chargeParticle = SpecialTile.NoParticleId;
          if ((chargeParticleId & firingSoundMask) == firingSoundMask) _weaponId = chargeParticleId & 0x3f;
          else _weaponId = SpecialTile.NoParticleId;
        }
        // In this layout the touch particle slot holds the low two bits of byte 0, not byte 3.
        _touchParticle = eventRamp;

        // Bit 1 of byte 0 turns on the ramp sound.
        _rampSound = (eventRamp & 2) != 0;
        // Bits 2-3 of byte 0, read from flags since eventRamp was masked, pick the maintain time.
        fireRateSoundId = (flags >> 2) & 3;
        float firingTime;
        switch (fireRateSoundId) {
          case 0: firingTime = 50f; break;
          case 1: firingTime = 25f; break;
          case 2: firingTime = 12.5f; break;
          default: _maintainSound = SoundEvents.weapon_window_sissors_grind_loop; firingTime = 50f; break;
        }

        // Converts the count, out of 50, to seconds: 50 gives 1 s, 25 gives 0.5 s and 12.5 gives
        // 0.25 s.
        _weaponMaintainTime = firingTime * (1f / 50f);

        // Words 3, 4 and 5 are timing, weapon parameters and object size, the same five-word total
        // as the particle layout.
        timing = (int)reader.ReadUInt32();
        weaponParams = reader.ReadUInt32();
        objSizeParams = reader.ReadInt32();

        // Weapon frames come from the emitter's animation chain, followed by Next links until
        // NoAnim. For a chain A, B, C, the charge-blinking and cooldown frames are C and the
        // charge frame is B. The firing frame is the last one reached from B, which is C. In a
        // one-animation chain, the charge frame is taken from the blinking one.
        if ((_weaponId != SpecialTile.NoParticleId) && (BulletPatternsFactory.Instance.PatternToEmitter.TryGetValue(_weaponId, out _weapon))) {

          _weaponIdleFrames = _weapon.EmitterParticleParams.StartAnimation;
          _weaponChargeFrames = 0;
          _weaponChargeBlinkingFrames = 0;
          int weaponFrame = _weapon.EmitterParticleParams.StartAnimation;
          while (weaponFrame != ParticleGroup.NoAnim) {
            _weaponChargeFrames = _weaponChargeBlinkingFrames;
            _weaponChargeBlinkingFrames = weaponFrame;
            weaponFrame = _weapon.EmitterParticleParams.ParticlesAnims.Animations[weaponFrame].Next;
          }

          weaponFrame = _weaponChargeFrames;
          while (weaponFrame != ParticleGroup.NoAnim) {
            _weaponFiringFrames = weaponFrame;
            weaponFrame = _weapon.EmitterParticleParams.ParticlesAnims.Animations[weaponFrame].Next;
          }

          weaponFrame = _weapon.EmitterParticleParams.StartAnimation;
          while (weaponFrame != ParticleGroup.NoAnim) {
            _weaponCooldownFrames = weaponFrame;
            weaponFrame = _weapon.EmitterParticleParams.ParticlesAnims.Animations[weaponFrame].Next;
          }

          if (_weaponChargeFrames == 0)
            _weaponChargeFrames = _weaponChargeBlinkingFrames;
        } else _weaponId = SpecialTile.NoParticleId;

        // -1 means there is no cooldown sound frame; only the 0x1400 case sets one, tied to the
        // cooldown frames.
        _cooldownSoundFrame = -1;
        // Each case sets the charge and destroy sounds. Cases that test SoundEvent.None keep the
        // attack sound from bits 4-5 unless it is None, other cases replace it, and unlisted
        // values take the default row.
        switch (firingSoundMask) {
          case 0x80: _chargeSound = SoundEvents.weapon_window_chargeUp_43; if (_attackSound == SoundEvent.None) _attackSound = SoundEvents.platform_cockpit_shoot_01; _destroySound = SoundEvents.weapon_window_impact_cph_1; break;
          case 0xc0: _chargeSound = SoundEvents.weapon_window_chargeUp_44; _destroySound = SoundEvents.weapon_window_impact_lso_1; break;
          case 0x100: _chargeSound = SoundEvents.weapon_window_chargeUp_45; _destroySound = SoundEvents.weapon_window_impact_lso_1; break;
          case 0x140: _chargeSound = SoundEvents.weapon_window_chargeUp_60; if (_attackSound == SoundEvent.None) _attackSound = SoundEvents.platform_link_shoot_01; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x200: _chargeSound = SoundEvents.weapon_window_chargeUp_61; if (_attackSound == SoundEvent.None) _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x240: _chargeSound = SoundEvents.weapon_window_chargeUp_62; _attackSound = SoundEvents.weapon_window_canopy_shot_01; _destroySound = SoundEvents.weapon_window_impact_hpe_1; break;
          case 0x400: _chargeSound = SoundEvents.weapon_window_chargeUp_63; _destroySound = SoundEvents.weapon_window_impact_hpe_1; break;
          case 0x440: _chargeSound = SoundEvents.weapon_window_chargeUp_64; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x800: _chargeSound = SoundEvents.weapon_window_chargeUp_65; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x840: _chargeSound = SoundEvents.weapon_window_chargeUp_66; _attackSound = SoundEvents.weapon_window_canopy_shot_03; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0xc00: _chargeSound = SoundEvents.weapon_window_chargeUp_67; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0xc40: _chargeSound = SoundEvents.weapon_window_chargeUp_41; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x1000: _chargeSound = SoundEvents.weapon_window_chargeUp_47; _destroySound = SoundEvents.weapon_window_impact_ftl_1; break;
          case 0x1100: _chargeSound = SoundEvents.weapon_window_chargeUp_46; if (_attackSound == SoundEvent.None) _attackSound = SoundEvents.weapon_window_charge_shot_shield_weak_01; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x1400: _chargeSound = SoundEvents.weapon_window_chargeUp_71; _attackSound = SoundEvents.weapon_window_canopy_shot_04; _cooldownSound = SoundEvents.weapon_window_charge_survival_vulcanon_01; _cooldownSoundFrame = _weaponCooldownFrames; _destroySound = SoundEvents.weapon_window_impact_ftl_1; break;
          case 0x1500: _chargeSound = SoundEvents.weapon_window_chargeUp_10; _attackSound = SoundEvents.weapon_window_canopy_shot_05; _destroySound = SoundEvents.weapon_window_impact_s11_1; break;
          case 0x1540: _chargeSound = SoundEvents.weapon_window_chargeUp_11; _attackSound = SoundEvents.weapon_window_canopy_shot_06; _destroySound = SoundEvents.weapon_window_impact_s11_1; break;
          case 0x1800: _chargeSound = SoundEvents.weapon_window_chargeUp_50; _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x1900: _chargeSound = SoundEvents.weapon_window_chargeUp_12; _attackSound = SoundEvents.weapon_window_canopy_shot_06; _destroySound = SoundEvents.weapon_window_impact_s11_1; break;
          case 0x1e00: _chargeSound = SoundEvents.weapon_window_chargeUp_44; _attackSound = SoundEvents.weapon_window_charge_shot_security_s10_01; _destroySound = SoundEvents.weapon_window_impact_lso_1; break;
          case 0x1f00: _chargeSound = SoundEvents.weapon_window_chargeUp_16; _attackSound = SoundEvents.weapon_window_canopy_shot_07; _destroySound = SoundEvents.weapon_window_impact_s10_1; break;
          case 0x2200: _chargeSound = SoundEvents.weapon_window_chargeUp_17; _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_s10_1; break;
          case 0x2300: _chargeSound = SoundEvents.weapon_window_chargeUp_40; _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_s10_1; break;
          case 0x4200: _chargeSound = SoundEvents.weapon_window_chargeUp_70; _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_s10_1; break;
          case 0x4300: _chargeSound = SoundEvents.weapon_window_chargeUp_49; _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_s10_1; break;
          case 0x2400: _chargeSound = SoundEvents.weapon_window_chargeUp_51; _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_ftl_1; break;
          case 0x2500: _chargeSound = SoundEvents.weapon_window_chargeUp_14; _attackSound = SoundEvents.weapon_window_canopy_shot_05; _destroySound = SoundEvents.weapon_window_impact_s11_1; break;
          case 0x2540: _chargeSound = SoundEvents.weapon_window_chargeUp_15; _attackSound = SoundEvents.weapon_window_canopy_shot_06; _destroySound = SoundEvents.weapon_window_impact_s11_1; break;
          case 0x2600: _chargeSound = SoundEvents.weapon_window_chargeUp_52; _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_ftl_1; break;
          case 0x2800: _chargeSound = SoundEvents.weapon_window_chargeUp_13; _attackSound = SoundEvents.weapon_window_canopy_shot_06; _destroySound = SoundEvents.weapon_window_impact_s11_1; break;
          case 0x2400 | 0x17000: _chargeSound = SoundEvents.weapon_window_chargeUp_51; _attackSound = SoundEvents.weapon_window_charge_shot_security_s12_01; _destroySound = SoundEvents.weapon_window_impact_ftl_1; break;
          case 0x3c00: _chargeSound = SoundEvents.weapon_window_chargeUp_19; _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_s10_1; break;
          case 0x4000: _attackSound = SoundEvents.weapon_window_charge_shot_01; _chargeSound = SoundEvents.weapon_window_chargeUp_41; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x4400: _chargeSound = SoundEvents.weapon_window_chargeUp_54; _attackSound = SoundEvents.weapon_window_canopy_shot_07; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x4440: _chargeSound = SoundEvents.weapon_window_chargeUp_55; _attackSound = SoundEvents.weapon_window_canopy_shot_08; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x4500: _chargeSound = SoundEvents.weapon_window_chargeUp_56; _attackSound = SoundEvents.weapon_window_canopy_shot_09; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x4d00: _chargeSound = SoundEvents.weapon_window_chargeUp_57; _attackSound = SoundEvents.platform_cockpit_shoot_01; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x4e00: _chargeSound = SoundEvents.weapon_window_chargeUp_58; _attackSound = SoundEvents.weapon_window_charge_shot_security_s6_01; _destroySound = SoundEvents.weapon_window_impact_others_1; break;
          case 0x4f00: _chargeSound = SoundEvents.weapon_window_chargeUp_59; _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_giatec_1; break;
          case 0x5200: _chargeSound = SoundEvents.weapon_window_chargeUp_20; _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_s10_1; break;
          default: _chargeSound = SoundEvents.weapon_window_charge_survival_vulcanon_03; _attackSound = SoundEvents.weapon_window_canopy_shot_02; _destroySound = SoundEvents.weapon_window_impact_s10_1; break;
        }

        // Byte 0 of the weapon word sets the attack interval in seconds. Codes 0-8 give 1/(n + 2),
        // then come 1/12, 1/15, 1/20 and 1/25, and 13 or more gives 1/30. For example, 3 gives 0.2
        // s.
        switch (weaponParams & 0xff) {
          case 0: _weaponAttackTime = 1f / 2; break;
          case 1: _weaponAttackTime = 1f / 3; break;
          case 2: _weaponAttackTime = 1f / 4; break;
          case 3: _weaponAttackTime = 1f / 5; break;
          case 4: _weaponAttackTime = 1f / 6; break;
          case 5: _weaponAttackTime = 1f / 7; break;
          case 6: _weaponAttackTime = 1f / 8; break;
          case 7: _weaponAttackTime = 1f / 9; break;
          case 8: _weaponAttackTime = 1f / 10; break;
          case 9: _weaponAttackTime = 1f / 12; break;
          case 10: _weaponAttackTime = 1f / 15; break;
          case 11: _weaponAttackTime = 1f / 20; break;
          case 12: _weaponAttackTime = 1f / 25; break;
          default: _weaponAttackTime = 1f / 30; break;
        }
        // Only tiles with a weapon shift here. For them, charge time, rotation and start delay
        // come from bytes 1, 2 and 3; without a weapon, byte 0 is read again as the charge time.
        if (_weaponId != SpecialTile.NoParticleId) weaponParams >>= 8;

        // Charge time grows with the code: 1 is 0.1 s, 9 is 0.5 s, 10 is 1 s, and 13 or more is
        // 2.5 s. 0 means no charge.
        switch (weaponParams & 0xff) {
          case 0: _weaponChargeTime = 0f; break;
          case 1: _weaponChargeTime = 1f / 10; break;
          case 2: _weaponChargeTime = 1f / 9; break;
          case 3: _weaponChargeTime = 1f / 8; break;
          case 4: _weaponChargeTime = 1f / 7; break;
          case 5: _weaponChargeTime = 1f / 6; break;
          case 6: _weaponChargeTime = 1f / 5; break;
          case 7: _weaponChargeTime = 1f / 4; break;
          case 8: _weaponChargeTime = 1f / 3; break;
          case 9: _weaponChargeTime = 1f / 2; break;
          case 10: _weaponChargeTime = 1f / 1; break;
          case 11: _weaponChargeTime = 1.5f; break;
          case 12: _weaponChargeTime = 2f; break;
          default: _weaponChargeTime = 2.5f; break;
        }

        // Rotation in 256ths of a turn: 64 gives a quarter turn, π/2.
        _weaponRotation = (weaponParams >> 8 & 0xff) / 256f * MathHelper.TwoPi;

        // The first shot waits the charge time plus a delay in 32nds of a second. For example,
        // charge code 9 (0.5 s) and a byte of 16 give 1.0 s.
        _weaponStartAttackTime = _weaponChargeTime + (weaponParams >> 16 & 0xff) / 32f;
      }
      firingSoundMask = 0xff;
      // For the particle layout weaponParams is 0, and after the weapon shift its top byte is 0.
      // So only a weapon-layout tile without a weapon adds its weapon word's top byte to the
      // object flags.
      objSizeParams |= (int)((weaponParams >> 24 & 0xff) << 24);

      // Word 3's upper bytes: the react frame time in hundredths of a second, less one (so never
      // 0), then the wait between animations, min and max, in tenths. objSizeParams: object width
      // and height in pixels, HP, and flags (1 override tiles, 2 destroy colliders).
      _reactFrameTime = ((timing >> 8 & 0xff) + 1) * .01f;
      _minWaitTime = (timing >> 16 & 0xff) * .1f;
      _maxWaitTime = (timing >> 24 & 0xff) * .1f;
      // For example, objSizeParams 0x01051020 gives 32 by 16 pixels, 5 HP, and tile override on.
      _objectWidth = objSizeParams & 0xff;
      _objectHeight = objSizeParams >> 8 & 0xff;
      _hp = _baseHP = objSizeParams >> 16 & 0xff;
      _overrideTiles = (objSizeParams >> 24 & 1) != 0;
      _destroyColliders = (objSizeParams >> 24 & 2) != 0;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public SpecialTileProperties() {
      // A tile whose charge byte names a particle (a bell) has no weapon
      _destroyParticle = _weaponId = SpecialTile.NoParticleId;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public SpecialTileProperties Copy() {
      // MemberwiseClone copies fields one level deep. Reference fields such as the emitter in
      // _weapon stay shared between copies, while timers and HP become separate.
      return (SpecialTileProperties)MemberwiseClone();
    }

    public int ID {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _id; }
    }

    public HitKind HitSource {
      // Tiles that override tiles count as enemy bullets for hits; all others count as the player.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _overrideTiles ? HitKind.EnemyBullets : HitKind.Player; }
    }

    public int ObjectWidth {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _overrideTiles ? 0: _objectWidth; }
    }
    public int ObjectHeight {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _overrideTiles ? 0 : _objectHeight; }
    }
    public int FrameCount {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set { _frameCount = value; }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Touch(Vector2 objectCenter, CollisionAttackType fromAttack = CollisionAttackType.None) {
      // A charge attack disables an enabled trap and starts the 0.3 s blink that Update plays
      // while the trap turns off.
      if (((fromAttack & CollisionAttackType.Charge) != 0) && _trapEnabled) {
        _trapEnabled = false;
        _currentDisableTrapTime = _enablingTrapBlinkTime;
      }

      // Reacts only with more than one touch frame, touch reaction on, and no touch already
      // playing, so repeated touches within 0.75 s do nothing.
      if (_touchFrameCount > 1 && _reactToTouch && _currentTouchDuration <= 0f) {


        if (_touchParticle != SpecialTile.NoParticleId)
          Level.SpawnParticle(_touchParticle, objectCenter, _touchParticleRotation);

        // Without frame animation the frame steps by two: with three touch frames it goes 0, 2, 1,
        // 0.
        if (_frameCount == 0) _currentFrame = (_currentFrame + 2) % _touchFrameCount;

        _currentTouchDuration = _touchDuration;

        _currentFrameTime = _reactFrameTime;

        // Animated tiles flip touch frames twice as fast.
        if (_frameTime > 0f) _currentFrameTime *= .5f;

        _currentAutoBlinkTime = 0f;
      }
    }

    public bool IsHarmful {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return IsTrap || _overrideTiles; }
    }

    public bool IsDestructible {
       // HP regenerates only while above 0 and drops to 0 when the room is cleared, so a cleared
       // tile stops being destructible.
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       get { return _hp > 0f; }
    }

    public bool IsBell {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _isBellEnabled; }
    }

    /// <summary>
    /// Uses the same test as the first conditions in Touch.
    /// </summary>
    public bool IsTouchable {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       get { return _touchFrameCount > 1 && _reactToTouch;}
    }

    public bool OverrideTiles {
     [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
     get { return _overrideTiles; }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void Blink() {
      // Starts a 0.4 s blink, which Update plays, along with the room background blink.
      _currentCPBlinkTime = .4f;

      Level.CurrentRoom.BlinkBackground();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ResetAnimation() {
      _currentFrame = _initialFrame;
      _currentFrameTime = 0f;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void StopSounds() {
      if (_maintainSoundInstance.isValid()) _maintainSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }

    public bool IsEnabled {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set {
        _trapEnabled = value;
        // Enabling starts the 0.3 s blink, and disabling ends any blink at once. A tile without
        // frame animation shows frame 1 either way.
        _currentDisableTrapTime = value ? _enablingTrapBlinkTime : 0f;

        if (_frameTime == 0f) _currentFrame = 1;
      }
    }

    public bool IsTrap {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _trapEnabled; }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Update(float gameTime, bool isRoomCleared, Vector2 objectCenter, bool updateTickTock) {
      // The hit blink shrinks by the frame time and stops at 0 once the frame time exceeds it.
      var delta = gameTime - _currentHitBlinkTime;
      if (delta > 0f) _currentHitBlinkTime = 0f;
      else _currentHitBlinkTime -= gameTime;

      // HP refills by AssistStrength per second, up to the loaded value. Once at 0 it no longer
      // changes, and a room clear sets it to 0.
      if (HP > 0f) {
        if (isRoomCleared)
          _hp = 0f;
        else _hp += gameTime * GameMain.Instance.AssistStrength;
        if (_hp > _baseHP) _hp = _baseHP;
      }

      // While this timer runs, the rest of the update stops after the HP step.
      if (_currentTimeBeforeNextBlink > 0f) {
        _currentTimeBeforeNextBlink -= gameTime;
        return;
      }

      // remainingTime is passed down the stages below. A stage whose timer is still running zeroes
      // it, so later stages run only on time left over.
      var remainingTime = gameTime;

      if (_currentWaitTime > 0f) {
        delta = remainingTime - _currentWaitTime;
        if (delta > 0f) {
          _currentWaitTime = 0f;
          remainingTime = delta;
          _tickTockBits += 2;
          if ((_idleParticle != SpecialTile.NoParticleId) && ((_tickTockBits & 16) != 0))
            Level.SpawnParticle(_idleParticle, objectCenter, _idleParticleRotation);

        } else {
          _currentWaitTime -= remainingTime;
          remainingTime = 0f;
        }
      }

      if (remainingTime > 0f) {

        if (_currentTouchDuration > 0f) {
          delta = remainingTime - _currentTouchDuration;
          if (delta > 0f) {
            _currentTouchDuration = 0f;
            remainingTime = delta;
            if (_frameCount == 0) _currentFrame = _initialFrame;
          } else {
            _currentTouchDuration -= remainingTime;
            remainingTime = 0f;
          }
          _currentFrameTime -= remainingTime;
          while (_currentFrameTime <= 0f) {
            // Touch frames cycle from the initial frame through _touchFrameCount frames: an
            // initial frame of 1 with three frames gives 1, 2, 3, 1.
            _currentFrame = (_currentFrame + 1 - _initialFrame) % _touchFrameCount + _initialFrame;
            _currentFrameTime += _reactFrameTime;
          }
        }

        if (_currentCPBlinkTime > 0f) {
          delta = remainingTime - _currentCPBlinkTime;
          remainingTime = delta;
          if (remainingTime > 0f) _currentCPBlinkTime = 0f;
          else {
            _currentCPBlinkTime = -remainingTime;
            remainingTime = 0f;
          }
          // A disabled trap shows frame 0 while blinking and frame 1 once the blink ends.
          if (!_trapEnabled) _currentFrame = _currentCPBlinkTime == 0f ? 1 : 0;
        }

        if (_frameCount > 0 && remainingTime > 0f) {

          float newFrameTime = _frameTime;

          // While the trap toggles, its frame shows the outcome when done: 1 for enabled, 0 for
          // disabled. A disabling tile shows 1 only during the last half of the blink, 0.15 s.
          if (_currentDisableTrapTime > 0f) {
            delta = remainingTime - _currentDisableTrapTime;
            if (delta > 0f) {
              _currentDisableTrapTime = 0f;
              remainingTime = delta;
              _currentFrame = _trapEnabled ? 1 : 0;
            } else {
              _currentDisableTrapTime -= remainingTime;
              remainingTime = 0f;
              _currentFrame = _trapEnabled || (_currentDisableTrapTime * (1f / _enablingTrapBlinkTime)) < .5f ? 1 : 0;
            }
          } else if (!_trapEnabled) {
            // A disabled trap that is not blinking stays on frame 0.
            _currentFrame = 0;
          } else if (_frameTime > 0f) {
            _currentFrameTime -= remainingTime;

            while (_currentFrameTime <= 0f) {
              _currentFrame = _currentFrame + 1;
              // Reaching _frameCount wraps to frame 0 and resets the counter. It also starts a
              // random wait between the min and max wait times, for example 1.0-3.0 s for bytes 10
              // and 30. That wait takes the time at the start of the following updates, which
              // pauses the animation.
              if (_currentFrame == _frameCount) {
                _currentFrame = 0;
                _currentWaitTime = MathHelper.Lerp(_minWaitTime, _maxWaitTime, _random.NextFloat());
                _tickTockBits = 0;
              }
              _currentFrameTime += newFrameTime;
              newFrameTime = _frameTime;
            }
          } else _currentWaitTime = MathHelper.Lerp(_minWaitTime, _maxWaitTime, _random.NextFloat());
        } else {
          // For tiles without frame animation: after a random 0 to 1.5 s the tile shakes for about
          // 0.133 s, and a new interval starts.
          delta = remainingTime - _currentAutoBlinkTime;
          if (delta > 0f) {
            _autoBlinkTime = MathHelper.Lerp(0f, _maxAutoBlinkTime, _random.NextFloat());
            _currentAutoBlinkTime = _autoBlinkTime;
            remainingTime = delta;
            _currentCPShakeTime = .133333f;
          } else {
            _currentAutoBlinkTime -= remainingTime;
            remainingTime = 0f;
          }
        }

        if (IsTrap && HP > 0f) {
          if (remainingTime > 0f && _destroyParticle != SpecialTile.NoParticleId) {
            _currentRampSoundTime -= remainingTime;
            while (_currentRampSoundTime <= 0f) {
              _currentRampSoundTime += .25f;
              Level.SpawnParticle(_destroyParticle, objectCenter);
            }
          }

          if (_weaponAttackTime != 0f) _tickTockBits++;
          // With an emitter, a running maintain timer counts down and fires each time it wraps.
          // Otherwise a shot starts when the attack timer falls within this frame's time; it
          // fires, plays the attack sound and rearms both timers. Tiles without an emitter spawn
          // one DummyHostile bullet per attack instead.
          if (_weapon != null) {
            if (_currentRampSoundTime == 0f) if (_currentWeaponMaintainTime > 0f) {
                _currentWeaponMaintainTime -= gameTime;
                while (_currentWeaponMaintainTime <= 0f) {
                  _currentWeaponMaintainTime += _weaponMaintainTime;
                  _weapon.Fire(objectCenter, _weaponRotation);
                }
              } else if (_weaponAttackTime > 0f && _currentWeaponAttackTime <= gameTime) {
                _currentWeaponMaintainTime = _weaponMaintainTime;
                _currentWeaponAttackTime = _weaponAttackTime;
                _weapon.Fire(objectCenter, _weaponRotation);
                if (_attackSound != SoundEvent.None)
                  SoundManager.PlayLevelSound(_attackSound);
              }
          } else if (_currentRampSoundTime == 0f && _weaponAttackTime > 0f && _currentWeaponAttackTime <= gameTime) {
            _currentWeaponMaintainTime = _weaponMaintainTime;
            _currentWeaponAttackTime = _weaponAttackTime;
            Level.SpawnBullet(BulletPatternType.DummyHostile, -1, objectCenter, _weaponRotation, this);
            if (_attackSound != SoundEvent.None)
              SoundManager.PlayLevelSound(_attackSound);
          }

          // The attack timer runs down to the next shot.
          _currentWeaponAttackTime -= gameTime;

          // Both the caller's flag and the tile's own flag must be set, and the tile's flag is
          // cleared so this runs once per setting. The counter's low bits choose between idle and
          // charge particles.
          if (updateTickTock && _updateTickTock) {
            _updateTickTock = false;
            if ((_tickTockBits & 0xc) == 0) {
              if ((_tickTockBits & 0x1e) == 0xc || ((_tickTockBits & 17) == 0 && ((_tickTockBits / 2) & 0x7) == 0)) {
                if (_idleParticle != SpecialTile.NoParticleId)
                  Level.SpawnParticle(_idleParticle, objectCenter, _idleParticleRotation);
              }
            } else if (_chargeParticle != SpecialTile.NoParticleId && ((_tickTockBits & 3) == 1))
              Level.SpawnParticle(_chargeParticle, objectCenter, _chargeParticleRotation);
          }

          // The laser cooldown runs only while the trap is armed and has HP; otherwise it is held
          // at 1 s.
          _currentLaserHitCooldown -= gameTime;
        } else _currentLaserHitCooldown = 1f;

        // On every update with time left, a tile with destroy colliders and no HP removes the
        // collider in the tile under its center. The center's pixel coordinates are divided by
        // TileSize to find that tile.
        if (_destroyColliders && _hp <= 0f) Level.RemoveColliderAt((int)objectCenter.X / Room.TileSize, (int)objectCenter.Y / Room.TileSize);
      }

      // The shake timer runs down only when time is left after the stages above.
      if (remainingTime > 0f) _currentCPShakeTime -= gameTime;
    }

    /// <summary>
    /// A tile without animation shakes a moment, now and then
    /// </summary>
    public bool IsShaking {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _currentCPShakeTime > 0f; }
    }

    public int Frame {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _currentFrame; }
    }

    public bool DestroyColliders {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get { return _destroyColliders; }
    }
  }
}
