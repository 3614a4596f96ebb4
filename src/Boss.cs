/*
 * Defines a boss enemy and its attack tables. Load reads the boss from a binary stream, then
 * InitIds and InitAttackID build per-animation tables that tie each animation's sequences, by
 * rank, to weapons, named particle emitters, named colliders, the wall collider and sounds.
 * InitGameplay resets the per-fight timers, flags and tables, and ForceAppear reveals the parts
 * and starts the attack cycle. Each Update counts down hit, stun and effect timers, may switch to
 * the alt phase at an HP threshold, and steps the current animation so its sequences switch things
 * on or off. It then moves the boss and handles contact, damage over time, bleeding and
 * reinforcement waves. Hits arrive through HitByBullet and Concussion, FinishSpecial swaps the alt
 * values in for the rest of the fight, and the draw methods render the parts in drawing-priority
 * order with shake, blink and status icons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FMOD.Studio;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
	internal sealed partial class Boss : IEnemy
	{
		#region Constants

		/// <summary>
		/// Icon side in pixels. Draw places the stun and mark icons IconSize / 2 + 16 = 40 px above
		/// the position and the warning 24 + 32 = 56 px above, each 8 px to the left so a 16 px
		/// cell is centred; DrawGameover shifts the parts by 24 px on both axes.
		/// </summary>
		public const int IconSize = 48;

		#endregion

		#region Fields

		/// <summary>
		/// Read first by Load; InitIds and ForceAppear use it as the prefix of the boss's sound
		/// event paths.
		/// </summary>
		private string _name;
		public bool IsBoss { [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }
		public EnemySize Size { [MethodImpl(MethodImplOptions.NoInlining)] get { return EnemySize.Boss; } }
		public HitKind HitSource { [MethodImpl(MethodImplOptions.NoInlining)] get { return HitKind.Normal; } }
		/// <summary>
		/// Reports the remaining HP, the same value as Life.
		/// </summary>
		public float ExtremeTorqueDamage { [MethodImpl(MethodImplOptions.NoInlining)] get { return _hp; } }
		/// <summary>
		/// The fractional bullet damage not yet taken off HP; HitByBullet adds to it and removes
		/// whole units.
		/// </summary>
		public float ExtremeTorqueProgress { [MethodImpl(MethodImplOptions.NoInlining)] get { return _extrmeTorqueProgress; } }
		public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return _name; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Boss()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReactToExplosion()
		{
			// Pushed by a smash, an explosion sends it back, skipping one frame of its push
			if (_forcedHitTimeSmash > 0.0f)
			{
				// On its next step, Update clears the skip flag without moving the boss or
				// counting down _forcedHitTimeSmash, so the reversed push keeps its full remaining
				// time.
				_forcedHitDirection = -_forcedHitDirection;
				_skipOneSmashHitForceFrame = true;
			}
		}

		#endregion

		#region External properties

		private int _catalogId;
		/// <summary>
		/// The boss's index in BossCatalog, also stamped on the HitSource of its weapons and of its
		/// contact hits.
		/// </summary>
		public int CatalogID { [MethodImpl(MethodImplOptions.NoInlining)] get { return _catalogId; } }
		public bool IsAltPhase { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isAltPhase; } }

		private int _textureId;
		private int _bestiaryOrder;
		private int _bestiaryOffsetX;
		private int _bestiaryOffsetY;
		public int BestiaryOrder { [MethodImpl(MethodImplOptions.NoInlining)] get { return _bestiaryOrder; } }
		public bool HideFromBestiary { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }

		public float Life { [MethodImpl(MethodImplOptions.NoInlining)] get { return _hp; } }
		public float InitialLife { [MethodImpl(MethodImplOptions.NoInlining)] get { return _initialHP; } }

		public float BulletResistance { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0.0f; } }
		/// <summary>
		/// The amount MoneyManager returned in InitGameplay for the bounds 55 and 225.
		/// </summary>
		public int Money { [MethodImpl(MethodImplOptions.NoInlining)] get { return _money; } }
		public float Fury { [MethodImpl(MethodImplOptions.NoInlining)] get { return 0.0f; } }
		public EnemyFamily Family { [MethodImpl(MethodImplOptions.NoInlining)] get { return _family; } }

		/// <summary>
		/// Zeroed by LoadAssets, set to 1 s by PrepareSpecial on a boss that has not exploded, and
		/// replaced by the alt value in FinishSpecial; the stream holds only the alt value.
		/// </summary>
		private float _timeBeforeUIAppears;
		private float _musicStartTime;
		/// <summary>
		/// Read from the stream and exposed through OutroSprayFrames.
		/// </summary>
		private int _outroSprayFrames;
		private float _altTimeBeforeUIAppears;
		private float _altMusicStartTime;
		public float TimeBeforeBossUIAppears { [MethodImpl(MethodImplOptions.NoInlining)] get { return _timeBeforeUIAppears; } }
		public float MusicStartTime { [MethodImpl(MethodImplOptions.NoInlining)] get { return _musicStartTime; } }
		public int OutroSprayFrames { [MethodImpl(MethodImplOptions.NoInlining)] get { return _outroSprayFrames; } }

		/// <summary>
		/// The boss's room position. InitGameplay copies it as the aligned target, and Update and
		/// UpdateTransformations rewrite it from the wall collider when there is one.
		/// </summary>
		private Vector2 _position;
		public Vector2 Position
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _position; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_position = value;
			}
		}

		/// <summary>
		/// Turn caused by hits, in radians, kept within (−2π, 2π) by the % in HitByBullet and added
		/// to the animation rotation for drawing.
		/// </summary>
		private float _rotation;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(BinaryReader reader, int catalogId)
		{
			// Layout: string name (its sounds are looked up under it), i32 texture id, i32 bestiary
			// order, i32 bestiary offset x, y; f32 music start time, f32 alt time before the UI
			// appears, f32 alt music start time, i32 outro spray frames; i32 intro, stun, alt stun,
			// outro and phase transition animation indices (animation 0 is the idle); i32 animation
			// count, each as Animation.Load reads; i32 part count, each as BossPart.Load reads; i32
			// weapon count, each i32 bullet emitter id; i32 particle emitter count, each i32 model,
			// f32 time, i32 count, f32 x, y, f32 randomness, f32 rotation, f32 shake x, y, u32
			// ScreenShakeForce, u32 ScreenShakeDuration, bool named, string name if named; i32
			// collider count, each bool named, string name if named, f32 x, y, f32 radius, u32
			// BossColliderType, bool smash; bool wall collider, if so i32 width, height; i32 sound
			// count, each u32 SoundEvent, string name; i32 attack table count, each as
			// BossAttackTable.Load reads, then the alt attack tables the same way, every table
			// listing the same attacks. In an animation the k-th sequence of a kind drives the k-th
			// weapon, named particle emitter, named collider or sound (a first frame of -1 keeps a
			// place); a wall collider sequence, after the other colliders', drives the wall collider.
			_catalogId = catalogId;
			// A boss named N later loads the events N/GetHit and N/HPWarn and plays N/Outro.
			_name = reader.ReadString();
			_textureId = reader.ReadInt32();
			_bestiaryOrder = reader.ReadInt32();
			_bestiaryOffsetX = reader.ReadInt32();
			_bestiaryOffsetY = reader.ReadInt32();
			// The current and base music start are set together: FinishSpecial overwrites the
			// current one with the alt time, and InitGameplay copies the base back for the next
			// fight.
			_baseMusicStartTime = _musicStartTime = reader.ReadSingle();
			_altTimeBeforeUIAppears = reader.ReadSingle();
			_altMusicStartTime = reader.ReadSingle();
			_outroSprayFrames = reader.ReadInt32();
			_introAnimation = reader.ReadInt32();
			_stunAnimation = reader.ReadInt32();
			_altStunAnimation = reader.ReadInt32();
			_outroAnimation = reader.ReadInt32();
			_phaseTransitionAnimation = reader.ReadInt32();
			// Animation indices are the ids passed to PlayAnimation and stored for the intro,
			// stun, outro and transition. Parts receive the same id, so each part needs an
			// animation at every index used here.
			_animations = new Animation[reader.ReadInt32()];
			for (int i = 0; i < _animations.Length; i++)
			{
				_animations[i] = new Animation();
				_animations[i].Load(reader);
			}
			// Each part reads its own sub-parts recursively, all with this boss as their parent.
			_parts = new BossPart[reader.ReadInt32()];
			for (int i = 0; i < _parts.Length; i++)
			{
				_parts[i] = new BossPart();
				_parts[i].Load(reader, this);
			}
			_weapons = new BulletEmitter[reader.ReadInt32()];
			for (int i = 0; i < _weapons.Length; i++)
				_weapons[i] = BulletPatternsFactory.Instance.Create(reader.ReadInt32(), new HitSource(HitSourceType.Boss, catalogId, this));
			_particleEmitters = new ParticleEmitter[reader.ReadInt32()];
			for (int i = 0; i < _particleEmitters.Length; i++)
			{
				// C# evaluates arguments left to right, so these inline reads consume the stream
				// in the order the layout gives; reordering the arguments would misread it.
				_particleEmitters[i] = new ParticleEmitter(reader.ReadInt32(), reader.ReadSingle(), reader.ReadInt32(), new Vector2(reader.ReadSingle(), reader.ReadSingle()), reader.ReadSingle(),
					reader.ReadSingle(), new Vector2(reader.ReadSingle(), reader.ReadSingle()), (ScreenShakeForce)reader.ReadUInt32(), (ScreenShakeDuration)reader.ReadUInt32(), reader.ReadBoolean() ? reader.ReadString() : null);
				_particleEmitters[i].AttachBoss = this;
			}
			// Every type other than WeakSpot goes to the attack list, and each list keeps file
			// order. Named colliders are later ranked weak spots first: with a named attack A
			// before a named weak spot W in the file, the first collider sequence drives W and the
			// second drives A.
			List<BossCollider> weakSpots = new List<BossCollider>(), attacks = new List<BossCollider>();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				BossCollider collider = new BossCollider(reader.ReadBoolean() ? reader.ReadString() : null, new Vector2(reader.ReadSingle(), reader.ReadSingle()), reader.ReadSingle(),
					(BossColliderType)reader.ReadUInt32(), reader.ReadBoolean());
				(collider.Type == BossColliderType.WeakSpot ? weakSpots : attacks).Add(collider);
			}
			_weakSpotColliders = weakSpots.ToArray();
			_attackColliders = attacks.ToArray();
			// The wall collider is optional. Without it, Update adds the move to the position
			// directly and InitIds builds no _smashableSequences table.
			if (reader.ReadBoolean())
				_wallCollider = new RectangleCollider(reader.ReadInt32(), reader.ReadInt32(), CollisionType.Enemy);
			_sounds = new BossSound[reader.ReadInt32()];
			for (int i = 0; i < _sounds.Length; i++)
				_sounds[i] = new BossSound((SoundEvent)reader.ReadUInt32(), reader.ReadString());
			// BossAttackTable is a struct, so Load runs on the array element itself and fills it
			// in place; _baseAttackTable keeps this same array for InitGameplay to restore.
			_baseAttackTable = _attackTable = new BossAttackTable[reader.ReadInt32()];
			for (int i = 0; i < _attackTable.Length; i++)
				_attackTable[i].Load(reader);
			// Read the same way; Update compares the first alt table's threshold with the HP to
			// start the alt phase.
			_altAttackTable = new BossAttackTable[reader.ReadInt32()];
			for (int i = 0; i < _altAttackTable.Length; i++)
				_altAttackTable[i].Load(reader);

			// Both need everything above already read: InitIds indexes animations, parts,
			// emitters, colliders and sounds, and InitAttackID matches attack ids against
			// animation names.
			InitIds();
			InitAttackID();
		}

		private BossPart[] _parts;
		private BossPart[] _partsById;
		public BossPart[] Parts { [MethodImpl(MethodImplOptions.NoInlining)] get { return _parts; } }

		/// <summary>
		/// Indexed by DrawingPriority and sized to the top-level part count. Slots that no part
		/// claims stay null and Draw skips them; the array itself stays null when every part has
		/// priority -1.
		/// </summary>
		private BossPart[] _partsByDrawingOrder;
		private Animation[] _animations;
		private int _currentAnimation;
		/// <summary>
		/// Taken from the current animation only when it has the Rotation type; otherwise it keeps
		/// its earlier value.
		/// </summary>
		private float _animationRotation;
		private float _drawingRotation;
		/// <summary>
		/// Load must have run first. Each part loads only the assets of its current animation, plus
		/// those of its sub-parts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadAssets()
		{
			_timeBeforeUIAppears = 0.0f;

			if (_animations != null)
			{
				int i, count = _animations.Length;
				for (i = 0; i < count; i++)
					_animations[i].LoadAssets();
			}

			if (_parts != null)
			{
				int i, count = _parts.Length;
				for (i = 0; i < count; i++)
					_parts[i].LoadAssets();
			}
		}

		public BossPart[] PartsById { [MethodImpl(MethodImplOptions.NoInlining)] get { return _partsById; } }
		/// <summary>
		/// Passed by reference to the Bullet helpers, which keep the drone mod and tranquilizer
		/// timers here.
		/// </summary>
		private float _currentSwordDamageModTime;
		private float _currentTranquilizingTime;
		private const float _modGlowTime = 0.08f;
		private int _currentGlowFrame;
		private float _currentGlowTime;
		private bool _currentGlowDirection;
		private const float _modParticleTime = 0.3f;
		private float _currentModParticleTime;
		private const float _tranquilizedFrameTime = 0.05f;
		private float _currentTranquilizedFrameTime;
		private int _currentTranquilizedFrame;
		private BulletEmitter[] _weapons;
		/// <summary>
		/// Points to the same array as _weapons (see InitIds), so weapon rank and load slot agree.
		/// </summary>
		private BulletEmitter[] _weaponsById;
		public BulletEmitter[] WeaponsById { [MethodImpl(MethodImplOptions.NoInlining)] get { return _weaponsById; } }
		/// <summary>
		/// Indexed [animation][sequence index]. Each row is as long as that animation's sequence
		/// list, holds only sequences of the table's kind and leaves the rest null; a row is null
		/// when the animation has none.
		/// </summary>
		private BossSequence[][] _fireSequences;
		private ParticleEmitter[] _particleEmitters;
		private ParticleEmitter[] _particleEmittersById;
		public ParticleEmitter[] ParticleEmittersById { [MethodImpl(MethodImplOptions.NoInlining)] get { return _particleEmittersById; } }
		private BossSequence[][] _particleSequences;
		private BossCollider[] _weakSpotColliders;
		private BossCollider[] _attackColliders;
		private BossCollider[] _collidersById;
		public BossCollider[] CollidersById { [MethodImpl(MethodImplOptions.NoInlining)] get { return _collidersById; } }
		private RectangleCollider _wallCollider;
		private BossSequence[][] _colliderSequences;
		/// <summary>
		/// For each animation, its first wall-collider sequence; built only when the boss has a
		/// wall collider.
		/// </summary>
		private BossSequence[] _smashableSequences;
		private int _lastRandomZoningID;
		private int _lastRandomZoningZoneID;
		private BossSound[] _sounds;
		private BossSequence[][] _soundSequences;
		private SoundEvent _getHitSound;
		private SoundEvent _hpWarningSound;
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitIds()
		{
			int i;

			// A priority must be below the top-level part count, and a repeated priority
			// overwrites the earlier part. Example: three parts with priorities 2, 0 and -1 give
			// [second, null, first], drawn second then first; the third part is not drawn here.
			if (_parts != null)
			{
				for (i = 0; i < _parts.Length; i++)
					if (_parts[i].DrawingPriority != -1)
					{
						if (_partsByDrawingOrder == null)
							_partsByDrawingOrder = new BossPart[_parts.Length];
						_partsByDrawingOrder[_parts[i].DrawingPriority] = _parts[i];
					}

				BuildPartsById(new List<BossPart>());
			}

			if (_animations != null)
			{
				for (i = 0; i < _animations.Length; i++)
				{
					int j, count = _animations[i].SequenceCount;
					for (j = 0; j < count; j++)
						if (_animations[i].GetSequence(j).FirstFrameType == BossSequenceItemType.Fire)
						{
							// The outer fire table exists only once some animation has a fire
							// sequence; DriveSequences returns at once on a null table or row.
							if (_fireSequences == null)
								_fireSequences = new BossSequence[_animations.Length][];
							BossSequence[] seqs = _fireSequences[i];
							if (seqs == null)
							{
								// Sized to the whole sequence list, so index j here is the
								// animation's own sequence index.
								_fireSequences[i] = new BossSequence[count];
								seqs = _fireSequences[i];
							}
							seqs[j] = _animations[i].GetSequence(j);
						}
				}
			}

			// Unlike the fire table, the particle and collider tables always get one row slot per
			// animation.
			_particleSequences = new BossSequence[_animations.Length][];

			for (i = 0; i < _animations.Length; i++)
			{
				int j, count = _animations[i].SequenceCount;
				for (j = 0; j < count; j++)
					if (_animations[i].GetSequence(j).FirstFrameType == BossSequenceItemType.Particle)
					{
						BossSequence[] seqs = _particleSequences[i];
						if (seqs == null)
						{
							_particleSequences[i] = new BossSequence[count];
							seqs = _particleSequences[i];
						}
						seqs[j] = _animations[i].GetSequence(j);
					}
			}

			// Only emitters with an id are added, in load order, so the k-th particle sequence of
			// an animation drives the k-th named emitter.
			if (_particleEmitters != null)
			{
				List<ParticleEmitter> particle = new List<ParticleEmitter>();
				for (i = 0; i < _particleEmitters.Length; i++)
					if (_particleEmitters[i].HasId)
						particle.Add(_particleEmitters[i]);
				_particleEmittersById = particle.ToArray();
			}

			// Weak spots come first, then attacks, and only named ones are added; CollidersCount
			// and the collider sequence ranks follow this order.
			if (_weakSpotColliders != null)
			{
				List<BossCollider> colliders = new List<BossCollider>();
				for (i = 0; i < _weakSpotColliders.Length; i++)
					if (_weakSpotColliders[i].Name != null)
						colliders.Add(_weakSpotColliders[i]);
				for (i = 0; i < _attackColliders.Length; i++)
					if (_attackColliders[i].Name != null)
						colliders.Add(_attackColliders[i]);
				_collidersById = colliders.ToArray();
			}

			_colliderSequences = new BossSequence[_animations.Length][];

			for (i = 0; i < _animations.Length; i++)
			{
				int j, count = _animations[i].SequenceCount;
				for (j = 0; j < count; j++)
				{
					BossSequenceItemType type = _animations[i].GetSequence(j).FirstFrameType;
					// The three collider kinds share one row, so a wall-collider sequence takes a
					// rank too. A named collider sequence placed after it would drive the collider
					// one rank further on.
					if (type == BossSequenceItemType.WeakspotCollider ||
						type == BossSequenceItemType.AttackCollider ||
						type == BossSequenceItemType.WallCollider)
					{
						BossSequence[] seqs = _colliderSequences[i];
						if (seqs == null)
						{
							_colliderSequences[i] = new BossSequence[count];
							seqs = _colliderSequences[i];
						}
						seqs[j] = _animations[i].GetSequence(j);
					}
				}
			}

			if (_wallCollider != null)
			{
				// One slot per animation; the first wall-collider sequence found in the row is
				// kept and later ones are ignored.
				_smashableSequences = new BossSequence[_colliderSequences.Length];
				int j, count = _smashableSequences.Length;
				for (i = 0; i < count; i++)
				{
					if (_colliderSequences[i] == null)
						continue;

					int sequenceCount = _colliderSequences[i].Length;
					for (j = 0; j < sequenceCount; j++)
						if (_colliderSequences[i][j] != null && _colliderSequences[i][j].FirstFrameType == BossSequenceItemType.WallCollider)
						{
							_smashableSequences[i] = _colliderSequences[i][j];
							break;
						}
				}
			}

			if (_sounds != null)
			{
				// Sound sequences drive _sounds directly by rank, not through a by-id list.
				_soundSequences = new BossSequence[_animations.Length][];
				for (i = 0; i < _animations.Length; i++)
				{
					int j, count = _animations[i].SequenceCount;
					for (j = 0; j < count; j++)
						if (_animations[i].GetSequence(j).FirstFrameType == BossSequenceItemType.Sound)
						{
							BossSequence[] seqs = _soundSequences[i];
							if (seqs == null)
							{
								_soundSequences[i] = new BossSequence[count];
								seqs = _soundSequences[i];
							}
							seqs[j] = _animations[i].GetSequence(j);
						}
				}
			}

			// Every weapon is reached by its slot
			_weaponsById = _weapons;

			// Loaded once per boss from its name; _hpWarningSound plays as the alt phase starts.
			_getHitSound = SoundManager.LoadEvent(_name + "/GetHit");
			_hpWarningSound = SoundManager.LoadEvent(_name + "/HPWarn");
		}

		public BossSound[] Sounds { [MethodImpl(MethodImplOptions.NoInlining)] get { return _sounds; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitAttackID()
		{
			// Load always allocates _attackTable, so this returns only when Load has not run. At
			// least one table is needed, since the last table's AnimationID list is the one read.
			if (_attackTable == null)
				return;

			// Every table lists the same attacks, so the last one's order stands for all:
			// _attackAnimationID[i] is the animation index of attack i.
			_attackAnimationID = new int[_attackTable[_attackTable.Length - 1].AnimationID.Length];
			bool found = false;
			for (int i = 0; i < _attackAnimationID.Length; i++)
			{
				found = false;
				for (int j = 0; j < _animations.Length; j++)
					if (_animations[j].Name == _attackTable[_attackTable.Length - 1].AnimationID[i])
					{
						_attackAnimationID[i] = j;
						found = true;
						break;
					}
				// An attack id with no animation of that name stops loading with an
				// InvalidOperationException.
				if (!found)
					throw new InvalidOperationException();
			}
		}

		public int ParticleEmittersCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return _particleEmittersById.Length; } }
		public int CollidersCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return _collidersById.Length; } }
		public int WeaponsCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return _weaponsById.Length; } }
		public int PartsCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return _partsById.Length; } }

		/// <summary>
		/// Every boss animation restarts at frame 0, not only the chosen one, and each part, and
		/// through it each sub-part, switches to the same id. The transition timer is not set here;
		/// the alt phase switch sets it after calling.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PlayAnimation(int id)
		{
			_currentAnimation = id;

			if (_animations != null)
				for (int i = 0; i < _animations.Length; i++)
					_animations[i].Reset(0);

			if (_parts != null)
				for (int i = 0; i < _parts.Length; i++)
					_parts[i].PlayAnimation(id);
		}

		private int _introAnimation;
		private int _stunAnimation;
		private int _altStunAnimation;
		private int _outroAnimation;
		private int _phaseTransitionAnimation;

		/// <summary>
		/// The attack whose warning DrawWarning shows while it is the current animation; the -1 set
		/// by InitGameplay matches no animation.
		/// </summary>
		private int _nextAttackAnimation;
		private int _previousAttackAnimation;

		private int _animationsSinceLastStunnable;
		private const int _maxNonStunnableAnimations = 7;

		private int _currentRepeatedAnimation;
		/// <summary>
		/// Concussion sets this to 1 when a stun cuts off one of the attack animations, and the alt
		/// phase switch clears it.
		/// </summary>
		private int _remainingRepeatedAnimationCount;

		/// <summary>
		/// Concussion fills the idle repeats from the next count, adding one when the stun
		/// interrupts an animation other than a stun.
		/// </summary>
		private int _remainingIdleRepeatCount;
		private int _nextRemainingIdleRepeatCount;

		private float _nextAnimationTransitionTime;
		/// <summary>
		/// Counted down by DeltaTime in Update; at 0 or below, a visible boss moves to its next
		/// animation. Concussion sets it to float.MaxValue so that only the end of the stun can
		/// start the next one.
		/// </summary>
		private float _currentAnimationTransitionTime;

		private bool _hasFirstAttacked;
		/// <summary>
		/// Update closes min(1, gameTime / this) of the gap to the target each step: with 0.5 s and
		/// a 1/60 s step, that is 1/30 of the gap.
		/// </summary>
		private float _playerFollowTime;

		private BossAttackTable[] _attackTable;
		private BossAttackTable[] _altAttackTable;
		/// <summary>
		/// The attack table and music start as loaded, which each fight starts from: FinishSpecial
		/// replaces them for the rest of its fight
		/// </summary>
		private BossAttackTable[] _baseAttackTable;
		private float _baseMusicStartTime;

		/// <summary>
		/// Animation index of each attack, in attack table order; Concussion checks it to tell an
		/// attack from other animations.
		/// </summary>
		private int[] _attackAnimationID;

		/// <summary>
		/// Whole-number HP ceilings set by InitGameplay, read by the alt threshold and the blood
		/// share. FinishSpecial makes the alt value the ceiling for the rest of the fight.
		/// </summary>
		private int _initialHP;
		private int _altInitialHP;
		private float _hp;
		/// <summary>
		/// True for a boss set up dead. HitByBullet then takes only smashed hits, PrepareSpecial
		/// only flags the boss as bounced, and ForceAppear plays its outro.
		/// </summary>
		private bool _hasExploded;
		/// <summary>
		/// None for a living boss and Devil for a dead one; passed to the Bullet damage helpers.
		/// </summary>
		private EnemyFamily _family;
		private int _money;
		/// <summary>
		/// Set in InitGameplay and cleared by PrepareSpecial; once _altSmashResist is false,
		/// HitByBullet ignores every hit during the alt phase.
		/// </summary>
		private bool _smashResist;
		private bool _altSmashResist;

		/// <summary>
		/// While t, the remaining shake time, is positive, Draw shakes the parts sideways by sin(t
		/// × 60) × 10.5 × t / 0.65. ShakeHit starts t at 0.65 for the full 10.5 px envelope; a
		/// bullet hit starts it at 0.6, about 9.7 px.
		/// </summary>
		private const float _shakeHitTime = 0.65f;
		private const float _shakeHitForce = 10.5f;
		private float _currentShakeHitTime;

		/// <summary>
		/// Blink sets the blink time to 0.2 − 0.1 = 0.1 s at frame 0. Draw then passes frame + 1 =
		/// 1, an odd value, so the parts are tinted red for about 0.1 s, until the time runs out or
		/// the frame turns to 1.
		/// </summary>
		private const float _hitBlinkTime = 0.2f;
		private float _currentHitBlinkTime;
		private int _currentHitBlinkFrame;
		private float _currentHitBlinkFrameTime;
		private const float _hitBlinkFrameTime = 0.1f;
		private const float _timeBeforeNextBlink = 0.4f;
		private float _currentTimeBeforeNextBlink;

		/// <summary>
		/// Hit ids last seen for each kind of hit; InitGameplay sets them to uint.MaxValue so that
		/// no earlier id matches.
		/// </summary>
		private uint _lastSlashHitId;
		private uint _lastPoundSlashHitId;
		private uint _lastDashHitId;
		private uint _lastSmashHitId;
		private uint _lastExplosionId;

		/// <summary>
		/// After a hit gets through, damage and pushes are refused for 0.1 s; Update counts this
		/// down.
		/// </summary>
		private const float _laserHitCooldown = 0.1f;
		private float _currentLaserHitCooldown;

		private float _currentForcedHitDirectionTime;
		/// <summary>
		/// Speed of the bullet push, set to Player.Speed by InitGameplay.
		/// </summary>
		private float _forcedHitSpeed;
		private bool _skipOneSmashHitForceFrame;
		private const float _smashSpeedThreshold = 32.0f;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitGameplay(bool alive, Room room, bool fromSpawner)
		{
			// HP scales with GameSettings.Instance.HPModifier and is truncated. With a modifier of 1.5
			// this gives 3750, and 7500 for the alt phase.
			_initialHP = (int)(2500 * GameSettings.Instance.HPModifier);
			_altInitialHP = (int)((2500 + 2500) * GameSettings.Instance.HPModifier);
			// A boss set up dead has 0 HP, counts as already exploded and belongs to the Devil
			// family.
			_hp = alive ? _initialHP : 0;
			_hasExploded = !alive;
			_family = alive ? EnemyFamily.None : EnemyFamily.Devil;
			_money = MoneyManager.Instance.TryDropMoney(55, 225);

			_smashResist = true;

			_altSmashResist = true;

			_currentShakeHitTime = 0.0f;
			_isAltPhase = false;
			_currentHitBlinkTime = 0.0f;
			_currentHitBlinkFrame = 0;
			_currentHitBlinkFrameTime = 0.0f;
			_currentTimeBeforeNextBlink = 0.0f;
			_lastSlashHitId = uint.MaxValue;
			_lastPoundSlashHitId = uint.MaxValue;
			_lastDashHitId = uint.MaxValue;
			_lastSmashHitId = uint.MaxValue;
			_lastExplosionId = uint.MaxValue;
			_currentLaserHitCooldown = 0.0f;
			_currentForcedHitDirectionTime = 0.0f;
			_forcedHitSpeed = Player.Speed;
			_skipOneSmashHitForceFrame = false;
			_currentStunFrameTime = 0.0f;
			_currentStunFrame = 0;
			_currentStunTime = 0.0f;
			_smashable = false;
			_hasConcussion = false;
			_hasRoundSlap = false;
			_bouncedOffBoss = false;
			_currentMarkTime = 0.0f;
			_currentMarkFrame = 0;
			_currentMarkFrameTime = 0.0f;

			_forcedHitTimeSmash = 0.0f;
			_forcedHitSpeedSmash = 0.0f;
			_forceHitEasingSmash = EasingHelper.Easing.None;
			_forceHitEasingTypeSmash = default(EasingHelper.EasingType);
			_forceHitReboundFactorSmash = 0.0f;

			_baseStunTime = 1.5f;
			_altBaseStunTime = 1.0f;
			// Undoes FinishSpecial's swaps from the previous fight.
			_attackTable = _baseAttackTable;
			_musicStartTime = _baseMusicStartTime;

			_currentWarningFrame = 0;
			_currentWarningFrameTime = 0.0f;

			_currentTargetFrameTime = 0.0f;
			_currentTargetFrame = 0;
			_specialDamageTime = 0.0f;

			_currentBossMoneyTime = 0.0f;

			_slashHitCount = 0;
			_extremeTorqueDamageModifier = 0;
			_extrmeTorqueProgress = 0.0f;

			_currentBulletDamageDampener = 0;
			_currentSwordDamageModTime = _currentTranquilizingTime = 0.0f;

			_currentBloodParticleTime = 0.0f;

			_currentReinforcementsTime = 0.0f;

			// Only emitters with an id are cleared.
			if (_particleEmitters != null)
				for (int i = _particleEmittersById.Length - 1; i >= 0; i--)
					_particleEmittersById[i].Clear();

			if (_weakSpotColliders != null)
			{
				for (int i = _weakSpotColliders.Length - 1; i >= 0; i--)
				{
					_weakSpotColliders[i].IsActive = false;
					_weakSpotColliders[i].IsVisibleToPlayer = false;
				}
				for (int i = _attackColliders.Length - 1; i >= 0; i--)
				{
					_attackColliders[i].IsActive = false;
					_attackColliders[i].IsVisibleToPlayer = false;
				}
			}

			PlayAnimation(_introAnimation);
			
			if (_wallCollider != null)
				_wallCollider.IsActive = false;

			if (_sounds != null)
				for (int i = _sounds.Length - 1; i >= 0; i--)
					_sounds[i].Stop();

			PlayAnimation(_introAnimation);
			_nextAttackAnimation = -1;
			_previousAttackAnimation = -1;
			_animationsSinceLastStunnable = 0;
			_currentRepeatedAnimation = 0;
			_remainingIdleRepeatCount = 0;
			_nextRemainingIdleRepeatCount = 0;
			_nextAnimationTransitionTime = 0.0f;
			_currentAnimationTransitionTime = 0.0f;
			_hasFirstAttacked = false;
			_playerFollowTime = 0.5f;

			_nextAnimationTransitionTime = 1.0f;

			// Hidden until the level shows it, moving against the room's walls
			foreach (BossPart part in _parts)
				part.IsHidden = true;
			if (_wallCollider != null)
				_wallCollider.Collisions = room?.Collisions;
			// The aligned target starts where the boss stands, and the transforms are brought up
			// to date for the first draw.
			_alignedPosition = _position;
			UpdateTransformations();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StopSounds()
		{
			if (_sounds != null)
				for (int i = _sounds.Length - 1; i >= 0; i--)
					_sounds[i].Stop();
		}

		/// <summary>
		/// An instance that is no longer valid marks its sound inactive, so the next active sound
		/// sequence starts it again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckSoundInstances()
		{
			if (_sounds != null)
			{
				int i, count = _sounds.Length;
				for (i = 0; i < count; i++)
					_sounds[i].CheckSoundInstance();
			}
		}

		/// <summary>
		/// Frame -1 puts the current animation's particle, collider and sound sequences before
		/// their first item, so they read as inactive until Update sets their frame again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CancelAttack()
		{
			if (_particleSequences != null && _particleSequences[_currentAnimation] != null)
			{
				for (int i = 0; i < _particleSequences[_currentAnimation].Length; i++)
					if (_particleSequences[_currentAnimation][i] != null)
						_particleSequences[_currentAnimation][i].SetFrame(-1);
			}
			if (_colliderSequences != null && _colliderSequences[_currentAnimation] != null)
			{
				for (int i = 0; i < _colliderSequences[_currentAnimation].Length; i++)
					if (_colliderSequences[_currentAnimation][i] != null)
						_colliderSequences[_currentAnimation][i].SetFrame(-1);
			}
			if (_soundSequences != null && _soundSequences[_currentAnimation] != null)
			{
				for (int i = 0; i < _soundSequences[_currentAnimation].Length; i++)
					if (_soundSequences[_currentAnimation][i] != null)
						_soundSequences[_currentAnimation][i].SetFrame(-1);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PrepareSpecial()
		{
			// A living boss loses both smash resistances and shows its UI after 1 s; a dead one is
			// only marked as bounced off.
			if (!_hasExploded)
			{
				_altSmashResist = false;
				_smashResist = false;
				_timeBeforeUIAppears = 1.0f;
			}
			else
				BounceOffFromBoss();

			CancelAttack();
		}

		/// <summary>
		/// Switches UI and music timing to the alt values and hides every part. Leaving the alt
		/// phase copies the alt stun time, HP ceiling and attack table into the primary fields, so
		/// they stay in effect for the rest of the fight.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void FinishSpecial(float delayDamage)
		{
			_timeBeforeUIAppears = _altTimeBeforeUIAppears;
			_musicStartTime = _altMusicStartTime;

			foreach (BossPart part in _parts)
				part.IsHidden = true;

			// Only a boss in the alt phase takes the alt values, and it leaves that phase here.
			if (_isAltPhase)
			{
				_isAltPhase = false;

				_baseStunTime = _altBaseStunTime;

				_initialHP = _altInitialHP;

				_attackTable = _altAttackTable;
			}

			// Every weapon and particle emitter stops emitting; null entries are skipped.
			if (_weapons != null)
				for (int i = _weapons.Length - 1; i >= 0; i--)
				{
					if (_weapons[i] == null)
						continue;
					_weapons[i].IsEmitting = false;
				}

			if (_particleEmitters != null)
				for (int i = _particleEmitters.Length - 1; i >= 0; i--)
				{
					if (_particleEmitters[i] == null)
						continue;
					_particleEmitters[i].IsEmitting = false;
				}

			// Boss music is stopped even when it overrides other music. Any other track is
			// replaced by SoundEvent.None.
			if (Array.IndexOf(GameSettings.Instance.BossMusic, Level.CurrentMusic) >= 0)
				Level.StopMusicDespiteOverride();
			else
				Level.PlayMusic(SoundEvent.None);

			CancelAttack();
			// Attack sequences are cancelled before the outro starts, so none of them stays active
			// into it.
			PlayAnimation(_outroAnimation);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HitBySpecial()
		{
			CancelAttack();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BounceOffEnemies()
		{
			// Every other enemy in the current room receives BounceOffFromBoss.
			foreach (IEnemy enemy in Level.CurrentRoom.Enemies)
				if (enemy != this)
					enemy.BounceOffFromBoss();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BounceOffFromBoss()
		{
			_bouncedOffBoss = true;
		}

		#endregion

		#region Information

		public bool HasBouncedOffBoss { [MethodImpl(MethodImplOptions.NoInlining)] get { return _bouncedOffBoss; } }
		/// <summary>
		/// Reports _smashable, which Update sets from the current animation's wall-collider
		/// sequence.
		/// </summary>
		public bool IsSmashed { [MethodImpl(MethodImplOptions.NoInlining)] get { return _smashable; } }

		/// <summary>
		/// 1.5 s at first and 1 s in the alt phase; FinishSpecial makes the alt value the base.
		/// </summary>
		private float _baseStunTime;
		private float _altBaseStunTime;

		/// <summary>
		/// Every 0.08 s the stun icon moves one 16 px column, wrapping at BossStunEffectFrameCount.
		/// </summary>
		private const float _stunFrameTime = 0.08f;
		private float _currentStunFrameTime;
		private int _currentStunFrame;
		private float _currentStunTime;

		private bool _smashable;
		private bool _hasConcussion;
		private bool _hasRoundSlap;
		private bool _bouncedOffBoss;

		private float _currentMarkTime;
		private int _currentMarkFrame;
		/// <summary>
		/// Mark shows the icon for 1 s, advancing one frame per 0.05 s and wrapping at
		/// BossMarkFrameCount.
		/// </summary>
		private const float _markFrameTime = 0.05f;
		private float _currentMarkFrameTime;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Mark()
		{
			_currentMarkTime = 1.0f;
			_currentMarkFrame = 0;
			_currentMarkFrameTime = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShakeHit()
		{
			_currentShakeHitTime = _shakeHitTime;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Concussion()
		{
			// A fresh stun adds one idle repeat and, if it cut off an attack, one repeat of that
			// attack; a stun during a stun only resets the idle count.
			if (_currentAnimation != _stunAnimation && _currentAnimation != _altStunAnimation)
			{
				_remainingIdleRepeatCount = _nextRemainingIdleRepeatCount + 1;
				_remainingRepeatedAnimationCount = _attackAnimationID.Contains(_currentAnimation) ? 1 : 0;
			}
			else
				_remainingIdleRepeatCount = _nextRemainingIdleRepeatCount;

			// Unlike PlayAnimation, only the parts restart; the boss's own animations keep their
			// frames.
			_currentAnimation = _isAltPhase ? _altStunAnimation : _stunAnimation;
			if (_parts != null)
				for (int i = _parts.Length - 1; i >= 0; i--)
					_parts[i].PlayAnimation(_isAltPhase ? _altStunAnimation : _stunAnimation);

			// The stun lasts the base or the alt stun time, depending on the phase.
			_currentStunTime = _isAltPhase ? _altBaseStunTime : _baseStunTime;
			_currentStunFrame = 0;
			_currentStunFrameTime = 0;

			_currentHitBlinkTime = 0.0f;
			_currentHitBlinkFrame = 0;
			_currentHitBlinkFrameTime = 0.0f;

			// The wall collider goes off, and the stun animation's wall sequences are set before
			// their first item.
			if (_wallCollider != null)
			{
				_wallCollider.IsActive = false;
				if (_colliderSequences[_currentAnimation] != null)
					for (int i = _colliderSequences[_currentAnimation].Length - 1; i >= 0; i--)
						if (_colliderSequences[_currentAnimation][i] != null && _colliderSequences[_currentAnimation][i].FirstFrameType == BossSequenceItemType.WallCollider)
							_colliderSequences[_currentAnimation][i].SetFrame(-1);
			}
			// All colliders, emitters and weapons go quiet at once, without waiting for the
			// sequences in Update.
			if (_weakSpotColliders != null)
			{
				for (int i = _weakSpotColliders.Length - 1; i >= 0; i--)
				{
					_weakSpotColliders[i].IsActive = false;
					_weakSpotColliders[i].IsVisibleToPlayer = false;
				}
				for (int i = _attackColliders.Length - 1; i >= 0; i--)
				{
					_attackColliders[i].IsActive = false;
					_attackColliders[i].IsVisibleToPlayer = false;
				}
			}
			if (_particleEmitters != null)
				for (int i = _particleEmitters.Length - 1; i >= 0; i--)
					_particleEmitters[i].IsEmitting = false;
			if (_weapons != null)
				for (int i = _weapons.Length - 1; i >= 0; i--)
					_weapons[i].IsEmitting = false;

			// float.MaxValue keeps the animation timer from firing; Update starts the next
			// animation when the stun time runs out.
			_currentAnimationTransitionTime = float.MaxValue;
			_nextAnimationTransitionTime = 0;

			_currentBulletDamageDampener = 0.0f;
		}

		#endregion

		#region Game logic

		#region Bullets

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HitByBullet(float damage, float recoil, float recoilTime, Vector2 hitDirection, bool isExplosion, bool smashed, float smashForce, uint fireID)
		{
			// && binds tighter than ||, so the hit is dropped when it is a non-smashed hit on an
			// exploded boss, or when the boss is in its alt phase with its alt smash resistance
			// gone.
			if (_hasExploded && !smashed || _isAltPhase && !_altSmashResist)
				return;
			_forcedHitDirection = hitDirection;

			// On a smashable boss, a hit that IsSmashOnCooldown lets through concusses the boss in
			// the alt phase or marks it for 1 s otherwise; a hit on cooldown is dropped. Any other
			// hit shakes the boss.
			if (_smashable)
			{
				if (!IsSmashOnCooldown(fireID, isExplosion))
				{
					if (_isAltPhase)
						Concussion();
					else
					{
						_currentMarkTime = 1.0f;
						_currentMarkFrame = 0;
						_currentMarkFrameTime = 0;
					}
				}
				else
					return;
			}
			else
				_currentShakeHitTime = 0.6f;

			Player player = Player.Instance;

			// Damage and push apply only while the laser cooldown is at or below 0. A hit that gets
			// past the early returns with the cooldown run out starts it again at 0.1 s at the end.
			if (_currentLaserHitCooldown <= 0.0f)
			{
				if (!isExplosion)
				{
					// Bullet damage, through the drone's mods and raised by the torque bonus (a
					// share, 0 at first), builds fractional torque progress, and only whole units come
					// off HP. Example: progress 2.7 removes 2 HP, and the 0.7 left over is dropped
					// to 0.
					if (!smashed)
						damage = Bullet.HitWithMods(damage, _currentStunTime > 0.0f, _family, true, ref _currentSwordDamageModTime, ref _currentTranquilizingTime);
					_extrmeTorqueProgress += damage * (1 + _extremeTorqueDamageModifier);
					if (_extrmeTorqueProgress >= 1.0f)
					{
						int extremeTorqueDamage = (int)_extrmeTorqueProgress;
						_hp -= extremeTorqueDamage;
						GameStates.Instance.DealDamage(extremeTorqueDamage);
						_extrmeTorqueProgress = _extrmeTorqueProgress - extremeTorqueDamage;
						if ((int)_extrmeTorqueProgress == 0)
							_extrmeTorqueProgress = 0;
						else
							_extremeTorqueDamageModifier = 0;
					}
					else
					{
						// A hit that leaves less than a whole unit cuts the torque bonus to a
						// third, and to 0 once it falls under 1: 6 becomes 2, then 0.67, which is
						// set to 0.
						_extremeTorqueDamageModifier /= 3;
						if ((int)_extremeTorqueDamageModifier == 0)
							_extremeTorqueDamageModifier = 0;
					}
				}
				else
				{
					// Explosion damage is scaled by GetExplosionResistance's factor and truncated.
					damage *= GetExplosionResistance();

					int dmg = (int)damage;
					// Under 1 HP of damage, a smashed explosion still deals 1; any other such hit
					// is dropped before pushes and the cooldown.
					if (dmg <= 0)
					{
						if (smashed)
							dmg = 1;
						else
							return;
					}

					// Taken and counted once; a boss not yet exploded keeps at least 1 HP.
					GameStates.Instance.DealDamage(dmg);
					_hp -= dmg;
					if (!_hasExploded && _hp <= 0)
					{
						_hp = 1;
					}
				}
			}

			if (_currentLaserHitCooldown <= 0.0f)
			{
				if (!isExplosion)
				{
					// A bullet turns the boss by recoil × damage × DeltaTime, signed by the
					// player's Y. C# % keeps the sign, so the angle stays within (−2π, 2π).
					_rotation = (_rotation + recoil * Math.Sign(player.Position.Y) * damage * DeltaTime) % MathHelper.TwoPi;
					if (!_smashable)
					{
						// Each hit adds recoilTime × damage of push, at most 0.8 × DeltaTime, and
						// the total is capped at 0.3 s. Example: recoilTime 0.01 and damage 5 ask
						// for 0.05 s, but with DeltaTime 1/60 only about 0.0133 s is added.
						float pushTime = recoilTime * damage;
						float maxPushTime = 0.8f * DeltaTime;

						if (pushTime > maxPushTime)
							pushTime = maxPushTime;

						_currentForcedHitDirectionTime += pushTime;
						if (_currentForcedHitDirectionTime > 0.3f)
						{
							_currentForcedHitDirectionTime = 0.3f;
						}
					}
				}
				else
				{
					// An explosion turns the boss by a fixed 0.075 rad and, unless it is
					// smashable, starts a smash push at speed 32 whose time comes from the
					// player's recoil time for that speed.
					_rotation = (_rotation + 0.075f * Math.Sign(player.Position.Y)) % MathHelper.TwoPi;
					if (!_smashable)
					{
						if (isExplosion)
						{
							_forcedHitTimeSmash = 0.4f;
							_forcedHitSpeedSmash = 32.0f;

							SetEasingSmash(hitDirection);
							_forcedHitTimeSmash = player.CalculateRecoilTime(32.0f);
						}
					}
				}

				// The slash id is kept only for bullets; the smash id is kept for every hit that
				// reaches here.
				if (!isExplosion)
					_lastSlashHitId = fireID;
			}
			_lastSmashHitId = fireID;

			// Only a hit that found the cooldown run out starts it again, so hits during the
			// cooldown do not extend it.
			if (_currentLaserHitCooldown <= 0.0f)
				_currentLaserHitCooldown = _laserHitCooldown;

			if (_hp <= 0)
				TakeDamage(0.0f, hitDirection);
		}

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Blink()
		{
			_currentTimeBeforeNextBlink = _timeBeforeNextBlink - _hitBlinkFrameTime;
			_currentHitBlinkFrameTime = 0;
			_currentHitBlinkTime = _hitBlinkTime - _hitBlinkFrameTime;
			_currentHitBlinkFrame = 0;
		}

		private bool _isAltPhase;

		public bool IsAlive { [MethodImpl(MethodImplOptions.NoInlining)] get { return _hp > 0; } }
		public bool IsExploding { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }
		public bool HasBeenSmashedWhileExploding { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }
		public bool IsDisposed { [MethodImpl(MethodImplOptions.NoInlining)] get { return false; } }
		/// <summary>
		/// A boss with no parts never counts as hiding.
		/// </summary>
		public bool IsHiding { [MethodImpl(MethodImplOptions.NoInlining)] get { return _parts.Length > 0 && _parts[0].IsHidden; } }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ForceAppear()
		{
			_hasFirstAttacked = false;
			UIManager.Instance.InitBossLife();
			// A living boss shows its parts, starts its next animation and schedules its first
			// reinforcements after 5 s times the factor. A dead one plays its outro sound and
			// animation with its parts still hidden; the life bar is reset either way.
			if (!_hasExploded)
			{
				foreach (BossPart part in _parts)
					part.IsHidden = false;

				StartNextAnimation(true);
				_currentReinforcementsTime = 5.0f * GetReinforcementTimeFactor();
			}
			else
			{
				SoundManager.PlayLevelSound(_name + "/Outro");
				PlayAnimation(_outroAnimation);
			}
		}
		public bool HasExploded { [MethodImpl(MethodImplOptions.NoInlining)] get { return _hasExploded; } }
		// Seen by the player through any of its weak spots
		public bool IsVisibleToPlayer { [MethodImpl(MethodImplOptions.NoInlining)] get { return Array.Exists(_weakSpotColliders, c => c.IsVisibleToPlayer); } }
		/// <summary>
		/// Each direction flag is true when some weak spot the player sees lies on that side of the
		/// player, as BossCollider.UpdateVisibility sorts them: E is to the player's right, S below
		/// on screen.
		/// </summary>
		public bool IsVisibleToPlayerE { [MethodImpl(MethodImplOptions.NoInlining)] get { return Array.Exists(_weakSpotColliders, c => c.IsVisibleToPlayerE); } }
		public bool IsVisibleToPlayerNE { [MethodImpl(MethodImplOptions.NoInlining)] get { return Array.Exists(_weakSpotColliders, c => c.IsVisibleToPlayerNE); } }
		public bool IsVisibleToPlayerN { [MethodImpl(MethodImplOptions.NoInlining)] get { return Array.Exists(_weakSpotColliders, c => c.IsVisibleToPlayerN); } }
		public bool IsVisibleToPlayerNW { [MethodImpl(MethodImplOptions.NoInlining)] get { return Array.Exists(_weakSpotColliders, c => c.IsVisibleToPlayerNW); } }
		public bool IsVisibleToPlayerW { [MethodImpl(MethodImplOptions.NoInlining)] get { return Array.Exists(_weakSpotColliders, c => c.IsVisibleToPlayerW); } }
		public bool IsVisibleToPlayerSW { [MethodImpl(MethodImplOptions.NoInlining)] get { return Array.Exists(_weakSpotColliders, c => c.IsVisibleToPlayerSW); } }
		public bool IsVisibleToPlayerS { [MethodImpl(MethodImplOptions.NoInlining)] get { return Array.Exists(_weakSpotColliders, c => c.IsVisibleToPlayerS); } }
		public bool IsVisibleToPlayerSE { [MethodImpl(MethodImplOptions.NoInlining)] get { return Array.Exists(_weakSpotColliders, c => c.IsVisibleToPlayerSE); } }
		public bool CantBeTouched { [MethodImpl(MethodImplOptions.NoInlining)] get { return _hasExploded || IsHiding; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckSmashAnticipationDelay(float delay, uint smashId)
		{
			// Only the latest smash is affected: its push lasts delay longer and skips one step in
			// Update.
			if (_lastSmashHitId == smashId)
			{
				_forcedHitTimeSmash += delay;
				_skipOneSmashHitForceFrame = true;
			}
		}

		public RectangleCollider HitCollider { [MethodImpl(MethodImplOptions.NoInlining)] get { return _wallCollider; } }
		/// <summary>
		/// A weak spot is open
		/// </summary>
		public bool IsVulnerable { [MethodImpl(MethodImplOptions.NoInlining)] get { return !CantBeTouched && Array.Exists(_weakSpotColliders, c => c.IsActive); } }
		public BossCollider[] BossColliders { [MethodImpl(MethodImplOptions.NoInlining)] get { return _weakSpotColliders; } }

		private float _forcedHitTimeSmash;
		private float _forcedHitSpeedSmash;
		private EasingHelper.Easing _forceHitEasingSmash;
		private EasingHelper.EasingType _forceHitEasingTypeSmash;
		private float _forceHitReboundFactorSmash;
		private Vector2 _forcedHitDirection;
		/// <summary>
		/// Target for animations that are not DontMove; set from _position by InitGameplay.
		/// </summary>
		private Vector2 _alignedPosition;

		private float _currentWarningFrameTime;
		private int _currentWarningFrame;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(float gameTime, Player player, Room room)
		{
			// A frozen frame stands still, as do the frames a tranquilized boss skips
			if (gameTime <= 0.0f || Bullet.SkipsTranquilizedFrame(gameTime, ref _currentTranquilizingTime, ref _currentTranquilizedFrameTime))
				return;

			// These counters go on below 0; the checks treat them as over at 0 or below.
			_currentLaserHitCooldown -= gameTime;
			_currentShakeHitTime -= gameTime;
			_currentTimeBeforeNextBlink -= gameTime;
			if (_currentHitBlinkTime > 0.0f)
			{
				_currentHitBlinkTime -= gameTime;
				// Whole 0.1 s steps are consumed, so a long step can advance several frames: 0.25
				// s gives 2 frames and leaves 0.05 s.
				for (_currentHitBlinkFrameTime += gameTime; _currentHitBlinkFrameTime >= _hitBlinkFrameTime; _currentHitBlinkFrameTime -= _hitBlinkFrameTime)
					_currentHitBlinkFrame++;
			}
			if (_currentMarkTime > 0.0f)
			{
				_currentMarkTime -= gameTime;
				for (_currentMarkFrameTime += gameTime; _currentMarkFrameTime >= _markFrameTime; _currentMarkFrameTime -= _markFrameTime)
					_currentMarkFrame = (_currentMarkFrame + 1) % TextureManager.BossMarkFrameCount;
			}
			// The warning frame does not wrap; DrawWarning stops drawing once it reaches
			// BossWarningFrameCount.
			for (_currentWarningFrameTime += gameTime; _currentWarningFrameTime >= _warningFrameTime; _currentWarningFrameTime -= _warningFrameTime)
				_currentWarningFrame++;
			for (_currentTargetFrameTime += gameTime; _currentTargetFrameTime >= _targetFrameTime; _currentTargetFrameTime -= _targetFrameTime)
				_currentTargetFrame = (_currentTargetFrame + 1) % TextureManager.TargetFrameCount;

			// Stunned until its stun time is over, then on with its next animation
			if (_currentStunTime > 0.0f)
			{
				_currentStunTime -= gameTime;
				for (_currentStunFrameTime += gameTime; _currentStunFrameTime >= _stunFrameTime; _currentStunFrameTime -= _stunFrameTime)
					_currentStunFrame = (_currentStunFrame + 1) % TextureManager.BossStunEffectFrameCount;
				// The stun ends on the step its time runs out, which starts the next animation at
				// once.
				if (_currentStunTime <= 0.0f)
					StartNextAnimation(false);
			}

			// At the alt table's HP threshold the boss turns to its alt phase, through its
			// transition
			if (!IsHiding && !_isAltPhase && _altAttackTable.Length > 0 && _attackTable != _altAttackTable && _hp <= _initialHP * _altAttackTable[0].HPThreshold)
			{
				// The threshold is a share of _initialHP: with 2500 HP and a threshold of 0.5, the
				// switch comes at 1250 HP. The _attackTable != _altAttackTable test keeps a boss
				// that FinishSpecial has already moved to the alt table from switching again.
				_isAltPhase = true;
				SoundManager.PlayLevelSound(_hpWarningSound);
				CancelAttack();
				_currentStunTime = 0.0f;
				PlayAnimation(_phaseTransitionAnimation);
				// The transition plays for its own animation's duration before the next animation
				// starts.
				_currentAnimationTransitionTime = _animations[_phaseTransitionAnimation].Duration;
				_remainingIdleRepeatCount = _remainingRepeatedAnimationCount = 0;
			}

			Animation animation = _animations[_currentAnimation];
			// Animations step by DeltaTime, while the other timers here step by gameTime.
			animation.Update(DeltaTime);
			if ((animation.Type & AnimationType.Rotation) != 0)
				_animationRotation = animation.Rotation;
			_currentAnimationTransitionTime -= DeltaTime;
			if (_currentAnimationTransitionTime <= 0.0f && !IsHiding)
			{
				StartNextAnimation(false);
				// Fetched again because StartNextAnimation changes the current animation.
				animation = _animations[_currentAnimation];
			}

			// The sequences of the animation drive, the k-th of each kind, the k-th weapon,
			// named emitter, named collider (or the wall collider) and sound; unnamed emitters
			// and colliders stay on
			int frame = animation.Frame;
			// Each step, named emitters and colliders are switched off, unnamed ones on, and
			// _smashable is cleared, so only sequences active on this step turn the named ones on.
			foreach (ParticleEmitter emitter in _particleEmitters)
				emitter.IsEmitting = !emitter.HasId;
			foreach (BossCollider collider in _weakSpotColliders)
				collider.IsActive = collider.Name == null;
			foreach (BossCollider collider in _attackColliders)
				collider.IsActive = collider.Name == null;
			_smashable = false;
			DriveSequences(_fireSequences, frame, (sequence, k) =>
			{
				// A weapon starts on the step its sequence starts and stops once the sequence is
				// inactive; in between, its state is left alone.
				if (sequence.IsStarting)
					_weaponsById[k].IsEmitting = true;
				else if (!sequence.IsActive)
					_weaponsById[k].IsEmitting = false;
			});
			DriveSequences(_particleSequences, frame, (sequence, k) => _particleEmittersById[k].IsEmitting = sequence.IsActive);
			DriveSequences(_colliderSequences, frame, (sequence, k) =>
			{
				// A wall-collider sequence sets the wall collider and _smashable together.
				if (sequence.FirstFrameType == BossSequenceItemType.WallCollider)
					_smashable = _wallCollider.IsActive = sequence.IsActive;
				else
					_collidersById[k].IsActive = sequence.IsActive;
			});
			// Runs before the sound sequences so that a finished instance counts as inactive and
			// can start again.
			CheckSoundInstances();
			DriveSequences(_soundSequences, frame, (sequence, k) => _sounds[k].Update(sequence.IsActive, sequence.IsOneShot));

			// Hidden, it only plays its animation
			if (IsHiding)
				return;

			// Where the animation takes it, after the player on the axes it follows, and pushes
			Vector2 target = animation.Alignment == AnimationAlignmentType.DontMove ? _position : _alignedPosition;
			if ((animation.Following & AnimationFollowingType.X) != 0)
				target.X = player.Position.X;
			if ((animation.Following & AnimationFollowingType.Y) != 0)
				target.Y = player.Position.Y;
			// Example: a 30 px gap with a 0.05 s step and a 0.5 s follow time moves the boss 3 px.
			Vector2 move = (target - _position) * Math.Min(1.0f, gameTime / _playerFollowTime);
			// A skipped step applies no smash push and does not count its time down.
			if (_skipOneSmashHitForceFrame)
				_skipOneSmashHitForceFrame = false;
			else if (_forcedHitTimeSmash > 0.0f)
			{
				_forcedHitTimeSmash -= gameTime;
				move += _forcedHitDirection * _forcedHitSpeedSmash * gameTime;
			}
			// The bullet push moves at _forcedHitSpeed along the same direction as the smash push.
			if (_currentForcedHitDirectionTime > 0.0f)
			{
				_currentForcedHitDirectionTime -= gameTime;
				move += _forcedHitDirection * _forcedHitSpeed * gameTime;
			}
			if (_wallCollider != null)
			{
				_wallCollider.Position = _position;
				// A blocked axis turns that part of the push around, scaled by the rebound factor:
				// a factor of 0.5 turns x 1 into −0.5, and a factor of 0 stops it on that axis.
				if (_wallCollider.MoveX(move.X))
					_forcedHitDirection.X *= -_forceHitReboundFactorSmash;
				if (_wallCollider.MoveY(move.Y))
					_forcedHitDirection.Y *= -_forceHitReboundFactorSmash;
				_position = _wallCollider.Position;
			}
			else
				_position += move;
			// Parts are placed from the new position before weapons and colliders use it.
			UpdateTransformations();

			// Weapons fire from the boss along the direction to the player; emitters follow its
			// position.
			foreach (BulletEmitter weapon in _weapons)
				weapon.Update(gameTime, _position, player.Position - _position);
			foreach (ParticleEmitter emitter in _particleEmitters)
				emitter.Update(false, gameTime, _position);

			// Its colliders follow it; an attack collider hurts the player it touches
			foreach (BossCollider collider in _weakSpotColliders.Concat(_attackColliders))
			{
				// Collider positions follow the boss position without its rotation.
				collider.Position = _position + collider.RelativePosition;
				collider.UpdateVisibility(player, room);
				// The point of the player's bounds nearest the collider's centre; contact means it
				// lies within the radius.
				Rectangle bounds = player.Collider.Bounds;
				Vector2 nearest = Vector2.Clamp(collider.Position, new Vector2(bounds.Left, bounds.Top), new Vector2(bounds.Right, bounds.Bottom));
				// The hit points from the collider toward the player, or along +Y when both
				// positions coincide, so Normalize never gets a zero vector.
				if (collider.Type == BossColliderType.Attack && collider.IsActive && Vector2.Distance(nearest, collider.Position) <= collider.Radius)
					player.Hit(new HitSource(HitSourceType.Boss, _catalogId, this), player.Position == collider.Position ? Vector2.UnitY : Vector2.Normalize(player.Position - collider.Position));
			}

			// The drone's mod that hurts it over time, a bit at a time
			float modDamage = Bullet.DamageOverTimeTick(gameTime, _family, _position, _modParticleTime, ref _currentSwordDamageModTime, ref _currentModParticleTime);
			if (modDamage > 0.0f)
				TakeDamage(modDamage, Vector2.Zero);

			// Below a share of its HP it bleeds, more often as it weakens
			float share = _hp / _initialHP;
			// The timer counts down only under a share of 0.75, because && skips the decrement
			// otherwise. The next drop comes Lerp(0.1, 0.8, share / 0.75) s later: 0.45 s at share
			// 0.375, and about 0.1 s near 0.
			if (share < _bloodThreshold && (_currentBloodParticleTime -= gameTime) <= 0.0f)
			{
				Level.SpawnParticle((int)ParticleType.Blood, _position);
				_currentBloodParticleTime = MathHelper.Lerp(_maxBloodTime, _minBloodTime, share / _bloodThreshold);
			}

			// Reinforcements once it has attacked, a wave at a time
			if (_hasFirstAttacked && (_currentReinforcementsTime -= gameTime) <= 0.0f && room.AreReinforcementsCleared)
			{
				// The timer counts down only after the first attack and keeps falling while the
				// room still has reinforcements, so a wave comes as soon as they are cleared. The
				// next wait is a random Lerp between 1 and 4 s, times the factor.
				room.InitReinforcementsWave(_minReinforcementsWave + Randomizer.Instance.Main.Next(_maxReinforcementsWave - _minReinforcementsWave + 1), player.Position);
				_currentReinforcementsTime = MathHelper.Lerp(_minReinforcementsTime, _maxReinforcementsTime, Randomizer.Instance.Main.NextFloat()) * GetReinforcementTimeFactor();
			}
		}

		/// <summary>
		/// The sequences of a table in the current animation, set to the frame, each with its rank
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DriveSequences(BossSequence[][] table, int frame, Action<BossSequence, int> drive)
		{
			// A null table or row, as when the current animation has no sequence of that kind,
			// does nothing.
			if (table == null || table[_currentAnimation] == null)
				return;
			// The rank counts only non-null entries: a row [null, fire, null, fire] drives weapons
			// 0 and 1.
			int rank = 0;
			foreach (BossSequence sequence in table[_currentAnimation])
				if (sequence != null)
				{
					sequence.SetFrame(frame);
					drive(sequence, rank++);
				}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateTransformations()
		{
			// The boss position is read back from the wall collider after its Update, then every
			// part is placed from it and the summed rotation.
			if (_wallCollider != null)
			{
				_wallCollider.Position = _position;
				_wallCollider.Update();
				_position = _wallCollider.Position;
			}
			_drawingRotation = _rotation + _animationRotation;
			foreach (BossPart part in _parts)
				part.UpdateTransformations(_position, _drawingRotation);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DropMoney(Vector2 direction, int moneyAmount = 0)
		{
			// Boss coins, the biggest first, thrown all around
			MoneyManager.Instance.Pool.Add(moneyAmount, ScourgeBringer.Money.BossTypeStart, _position, MathHelper.Pi, MathHelper.TwoPi);
			// Then every other enemy bounces off, and the level learns the boss is defeated.
			BounceOffEnemies();
			Level.NotifyBossDefeated();
			Level.ResetEnemyCount();
		}

		public float DrawingRotation { [MethodImpl(MethodImplOptions.NoInlining)] get { return _drawingRotation; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition)
		{
			// Its parts in their order, shaken and blinking from hits; stun and mark over it
			float shake = _currentShakeHitTime > 0.0f ? (float)Math.Sin(_currentShakeHitTime * 60.0f) * _shakeHitForce * _currentShakeHitTime / _shakeHitTime : 0.0f;
			// 0 when no blink is running, otherwise the blink frame plus 1; BossPart tints odd
			// values red.
			int blinkFrame = _currentHitBlinkTime > 0.0f ? _currentHitBlinkFrame + 1 : 0;
			if (_partsByDrawingOrder != null)
				foreach (BossPart part in _partsByDrawingOrder)
					part?.Draw(spriteBatch, blinkFrame, scenePosition, new Vector2(shake, 0.0f));
			if (IsHiding)
				return;
			Texture2D effects = TextureManager.Instance[Bullet.TextureId, TextureType.Common];
			// Example: position (100, 100) and scene (0, 0) put the icon cell's corner at (92,
			// 60).
			Vector2 above = _position - scenePosition - new Vector2(8, IconSize / 2 + 16);
			if (_currentStunTime > 0.0f)
				spriteBatch.Draw(effects, above, new Rectangle(_currentStunFrame * 16, 0, 16, 16), Color.Yellow);
			if (_currentMarkTime > 0.0f)
				spriteBatch.Draw(effects, above, new Rectangle(_currentMarkFrame * 16, 16, 16, 16), Color.Magenta);
			DrawWarning(spriteBatch, scenePosition);
		}

		/// <summary>
		/// The warning over it as an attack starts
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DrawWarning(SpriteBatch spriteBatch, Vector2 scenePosition)
		{
			// Drawn 56 px above the position, only while the current animation is the announced
			// attack, the boss is visible and frames remain.
			if (_currentWarningFrame >= TextureManager.BossWarningFrameCount || _currentAnimation != _nextAttackAnimation || IsHiding)
				return;
			spriteBatch.Draw(TextureManager.Instance[TextureManager.WarningSpecialTextureId, TextureType.Common], _position - scenePosition - new Vector2(8, IconSize / 2 + 32),
				new Rectangle(_currentWarningFrame * 16, 0, 16, 16), Color.OrangeRed);
		}

		private const float _warningFrameTime = 0.08f;

		private const float _targetFrameTime = 0.05f;
		private float _currentTargetFrameTime;
		private int _currentTargetFrame;

		/// <summary>
		/// The marker is centred by its (8, 8) origin and scales with the spot: a radius of 24
		/// draws it at 3×, and under 8 it stays at 1×.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DrawSpecialTarget(SpriteBatch spriteBatch, Vector2 scenePosition, Vector2 playerAiming, Vector2 playerPosition)
		{
			// On each open weak spot, turning with the player's aim
			foreach (BossCollider collider in _weakSpotColliders)
				if (collider.IsActive)
					spriteBatch.Draw(TextureManager.Instance[Bullet.TextureId, TextureType.Common], collider.Position - scenePosition, new Rectangle(_currentTargetFrame * 16, 32, 16, 16),
						Color.Red, (float)Math.Atan2(playerAiming.Y, playerAiming.X), new Vector2(8), Math.Max(1.0f, collider.Radius / 8.0f), SpriteEffects.None, 0.0f);
		}

		private float _specialAttackDamage;
		private float _specialDamageTime;

		private const float _bossMoneyTime = 0.05f;
		private float _currentBossMoneyTime;

		private float _slashHitCount;

		private float _extremeTorqueDamageModifier;
		private float _extrmeTorqueProgress;

		private float _currentBulletDamageDampener;
		private const float _bulletDamageDampenerPerHit = 0.875f;
		private const float _bulletDamageDampenerReloadSpeed = 2.0f;

		private float _currentBloodParticleTime;
		private const float _bloodThreshold = 0.75f;

		private const float _minBloodTime = 0.8f;
		/// <summary>
		/// _maxBloodTime is the shorter wait, used as HP nears 0.
		/// </summary>
		private const float _maxBloodTime = 0.1f;

		private float _currentReinforcementsTime;
		/// <summary>
		/// Bounds of the random wait between reinforcement waves, in seconds, before the factor is
		/// applied.
		/// </summary>
		private const float _minReinforcementsTime = 1.0f;
		private const float _maxReinforcementsTime = 4.0f;

		/// <summary>
		/// Bounds of the wave index passed to the room.
		/// </summary>
		private const int _minReinforcementsWave = 0;
		private const int _maxReinforcementsWave = 2;

		/// <summary>
		/// The scene offset puts the boss centre at position + (24, 24), the middle of a 48 px icon
		/// whose corner is position, with no blink or shake.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DrawGameover(SpriteBatch spriteBatch, Vector2 position)
		{
			// Its parts around the middle of an icon
			if (_partsByDrawingOrder != null)
				foreach (BossPart part in _partsByDrawingOrder)
					part?.Draw(spriteBatch, 0, _position - position - new Vector2(IconSize / 2), Vector2.Zero);
		}

		/// <summary>
		/// Its parts go on with their animations on the gameover screen
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateGameover(float gameTime)
		{
			// The step comes from the fixed BossConsts.BOSS_DT in BossPart.UpdateTransformations,
			// not from gameTime.
			UpdateTransformations();
		}

		#endregion
	}

	/// <summary>
	/// One stage of attack odds per HP threshold. As a value type, assigning it copies its fields
	/// but shares its arrays.
	/// </summary>
	internal struct BossAttackTable
	{
		/// <summary>
		/// Share of the initial HP; Update reads only the first alt table's value.
		/// </summary>
		public float HPThreshold;
		public int[] AnimationID;
		public float[] AnimationChanceStart;
		public int[] AttackRepeat;
		public int[] PostAttackIdleRepeat;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(BinaryReader reader)
		{
			// Layout: f32 HP threshold (share of the initial HP), i32 attack count, then for each
			// attack i32 animation name, f32 chance start (rising, from 0), i32 repeats, i32 idle
			// repeats after it
			HPThreshold = reader.ReadSingle();
			int count = reader.ReadInt32();
			AnimationID = new int[count];
			AnimationChanceStart = new float[count];
			AttackRepeat = new int[count];
			PostAttackIdleRepeat = new int[count];
			for (int i = 0; i < count; i++)
			{
				// Matched against animation names by InitAttackID.
				AnimationID[i] = reader.ReadInt32();
				AnimationChanceStart[i] = reader.ReadSingle();
				AttackRepeat[i] = reader.ReadInt32();
				PostAttackIdleRepeat[i] = reader.ReadInt32();
			}
		}
	}
}
