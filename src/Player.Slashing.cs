using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ScourgeBringer {
	internal sealed class SlashModel {
		public int TextureId;
		public float FrameTime;
	}

	/// <summary>
	/// Init does not reset Orientation, so a reused slot keeps its earlier value until it is set
	/// again.
	/// </summary>
	internal sealed class Slash {
		public float Rotation;
		public float CurrentFrameTime;
		public int CurrentFrame;
		public SpriteEffects Orientation;
		public SlashModel Model;
		public void Init(float rotation, SlashModel model) {
			this.Rotation = rotation;
			this.Model = model;
			this.CurrentFrame = 0;
			this.CurrentFrameTime = model.FrameTime;
		}
	}
	/// <summary>
	/// This is a ring buffer of 10 slots, and _startSlash indexes the oldest live slash. Every
	/// literal 10 here must match _maxSlashes.
	/// </summary>
	internal sealed class SlashPool {
		private const int _maxSlashes = 10;
		private Slash[] _slashes;
		private int _activeSlashes;
		private int _startSlash;
		public SlashPool() {
			_slashes = new Slash[10];
		}
		public int Count {
			get {
				return _activeSlashes;
			}
		}
		public void Clear() {
			_activeSlashes = 0;
			_startSlash = 0;
		}
		public void Add(SlashModel model, float rotation) {
			Slash slash;
			// When the pool is full, the oldest slash is overwritten and the head advances, so
			// Count stays at 10.
			if (_activeSlashes >= 10) {
				slash = _slashes[_startSlash];
				_startSlash = (_startSlash + 1) % 10;
			} else {
				// Slots are created on first use and kept after Clear or expiry, so refilling
				// allocates nothing.
				if (_slashes[_activeSlashes] == null) {
					_slashes[_activeSlashes] = new Slash();
				}
				slash = _slashes[_activeSlashes];
				_activeSlashes += 1;
			}
			slash.Init(rotation, model);
		}
		public void Update(float gameTime) {
			for (var i = 0; i < _activeSlashes; i += 1) {
				var slash = _slashes[(_startSlash + i) % 10];
				slash.CurrentFrameTime -= gameTime;
				if (slash.CurrentFrameTime <= 0) {
					slash.CurrentFrame += 1;
					// Each slash shows frames 0 to 6. On reaching 7 the head slot is dropped, and
					// i steps back so the following slash is not skipped.
					if (slash.CurrentFrame >= 7) {
						_activeSlashes -= 1;
						_startSlash = (_startSlash + 1) % 10;
						i -= 1;
					} else {
						// The frame time is added rather than assigned, which carries the
						// overshoot forward. At most one frame advances per update.
						slash.CurrentFrameTime += slash.Model.FrameTime;
					}
				}
			}
		}
		public void Draw(SpriteBatch spriteBatch, Vector2 position, Vector2 scenePosition) {
			for (var i = 0; i < _activeSlashes; i += 1) {
				var slash = _slashes[(_startSlash + i) % 10];
				// Sheet cells are 32x32, with the frame as the column and the model's TextureId as
				// the row. Rotation is about the cell centre (16, 16).
				Reflection.Slash.DrawCentered(spriteBatch, position - scenePosition, new Rectangle(slash.CurrentFrame * 32, slash.Model.TextureId * 32, 32, 32), Color.White, slash.Rotation, new Vector2(16, 16), slash.Orientation, 0);
			}
		}
	}
}
