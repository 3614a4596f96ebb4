/*
 * Represents one node in a boss's tree of drawn parts. Load reads a part and, recursively, its
 * sub-parts, giving each one a depth one more than its parent. PlayAnimation passes the boss's
 * animation id down the tree, and UpdateTransformations composes each part's position and rotation
 * from its parent's before recursing. Draw draws a part and then its sub-parts, so children appear
 * over parents, and a hidden part hides its whole subtree. The weapon, emitter and collider counts
 * report 0 while those arrays are null.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
	internal sealed partial class BossPart
	{
		private string _name;
		public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return _name; } }
		private int _textureId;
		/// <summary>
		/// Added to the parent's drawing rotation and the animation's own rotation.
		/// </summary>
		private float _relativeRotation;
		/// <summary>
		/// A fixed part's offset does not turn with its parent, though its drawing rotation still
		/// does.
		/// </summary>
		private bool _isFixed;
		public bool IsFixed { [MethodImpl(MethodImplOptions.NoInlining)] get { return _isFixed; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BossPart()
		{
			
		}

		private float _drawingRotation;
		private int _drawingSprite;
		/// <summary>
		/// Boss reads it to order the top-level parts; -1 keeps a part out of that order.
		/// </summary>
		private int _drawingPriority;
		private int _partDepth;
		private BossPart[] _subParts;
		private Animation[] _animations;
		private int _currentAnimation;
		private float _animationRotation;
		private int _animationSprite;
		private Vector2 _animationTranslation;
		private Vector2 _relativePosition;
		private Vector2 _drawingPosition;
		private BulletEmitter[] _weapons;
		private ParticleEmitter[] _particleEmitters;
		private BossCollider[] _weakSpotColliders;
		private BossCollider[] _attackColliders;

		/// <summary>
		/// Must be set before Load, which hands depth + 1 to each sub-part; top-level parts stay at
		/// 0.
		/// </summary>
		public int Depth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_partDepth = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadAssets()
		{
			// Only the current animation's assets are loaded, plus each sub-part's.
			_animations[_currentAnimation].LoadAssets();

			if (_subParts != null)
				for (int i = _subParts.Length - 1; i >= 0; i--)
					_subParts[i].LoadAssets();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(BinaryReader reader, Boss parent)
		{
			// Layout: string name, i32 boss texture id, f32 relative rotation, bool fixed, i32
			// drawing priority (-1: not drawn), f32 x, f32 y from its parent; i32 animation count
			// (one at each of the boss's animation indices), each as Animation.Load reads; i32
			// sub-part count, each as this reads
			_name = reader.ReadString();
			_textureId = reader.ReadInt32();
			_relativeRotation = reader.ReadSingle();
			_isFixed = reader.ReadBoolean();
			_drawingPriority = reader.ReadInt32();
			_relativePosition = new Vector2(reader.ReadSingle(), reader.ReadSingle());
			_animations = new Animation[reader.ReadInt32()];
			for (int i = 0; i < _animations.Length; i++)
			{
				_animations[i] = new Animation();
				_animations[i].Load(reader);
			}
			int count = reader.ReadInt32();
			// The sub-part array stays null when there are none.
			if (count > 0)
				_subParts = new BossPart[count];
			for (int i = 0; i < count; i++)
			{
				_subParts[i] = new BossPart();
				_subParts[i].Depth = _partDepth + 1;
				_subParts[i].Load(reader, parent);
			}
		}

		public BossPart[] SubParts { [MethodImpl(MethodImplOptions.NoInlining)] get { return _subParts; } }
		public int DrawingPriority { [MethodImpl(MethodImplOptions.NoInlining)] get { return _drawingPriority; } }
		public int SubPartsCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return _subParts == null ? 0 : _subParts.Length; } }
		public int ParticleEmittersCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return _particleEmitters == null ? 0 : _particleEmitters.Length; } }
		public int CollidersCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return _weakSpotColliders == null ? 0 : _weakSpotColliders.Length; } }
		public int WeaponsCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return _weapons == null ? 0 : _weapons.Length; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PlayAnimation(int id)
		{
			_currentAnimation = id;
			if (_animations != null)
			{
				// Only the chosen animation restarts here, and the id must be an index into this
				// part's animations.
				_animations[id].Reset(0);
			}
			if (_subParts != null)
			{
				int i, count = _subParts.Length;
				for (i = 0; i < count; i++)
					_subParts[i].PlayAnimation(id);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateTransformations(Vector2 parentPosition, float parentRotation)
		{
			_drawingRotation = parentRotation + _relativeRotation + _animationRotation;

			// Every animation index is animated on each call, with the fixed step
			// BossConsts.BOSS_DT rather than frame time.
			for (int i = 0; i < _animations.Length; i++)
				Animate(i, BossConsts.BOSS_DT);

			_drawingSprite = _animationSprite;

			// A fixed part keeps its offset when its parent turns
			_drawingPosition = parentPosition + Vector2.Transform(_relativePosition + _animationTranslation, Matrix.CreateRotationZ(_isFixed ? 0.0f : parentRotation));
			if (_subParts != null)
				for (int i = 0; i < _subParts.Length; i++)
					_subParts[i].UpdateTransformations(_drawingPosition, _drawingRotation);
		}

		public float DrawingRotation { [MethodImpl(MethodImplOptions.NoInlining)] get { return _drawingRotation; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Draw(SpriteBatch spriteBatch, int blinkFrame, Vector2 scenePosition, Vector2 shake)
		{
			// Sprites are square cells as high as the texture, side by side; a hit blink tints it
			if (IsHidden)
				return;
			Texture2D texture = TextureManager.Instance[_textureId, TextureType.Bosses];
			// Sprite n is taken at x = n × height: in a texture 64 px high, sprite 3 starts at x
			// 192. The origin at half the size turns the sprite about its centre.
			int size = texture.Height;
			spriteBatch.Draw(texture, _drawingPosition + shake - scenePosition, new Rectangle(_drawingSprite * size, 0, size, size), blinkFrame % 2 == 1 ? Color.Red : Color.White,
				_drawingRotation, new Vector2(size / 2.0f), 1.0f, SpriteEffects.None, 0.0f);
			if (_subParts != null)
				for (int i = 0; i < _subParts.Length; i++)
					_subParts[i].Draw(spriteBatch, blinkFrame, scenePosition, shake);
		}
	}
}
