using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ScourgeBringer {
	internal sealed partial class Player {
		/// <summary>
		/// The player sheet (Common _textureId) has 16 px cells: a row of _frameCount frames for each
		/// PlayerState, then rows of up to 12 frames for the upgrade spin, the drone, its reload and
		/// empty feedback, and its spin
		/// </summary>
		private const int _frameSize = 16;
		private const int _frameCount = 8;
		private const int _spinFrameCount = 12;
		private const int _spinRow = (int)PlayerState.Count;
		private const int _droneRow = _spinRow + 1;
		private const int _droneReloadRow = _spinRow + 2;
		private const int _droneEmptyRow = _spinRow + 3;
		private const int _droneSpinRow = _spinRow + 4;

		private void DrawFrame(SpriteBatch spriteBatch, Vector2 position, int frame, int row, Color color) {
			var texture = TextureManager.Instance[_textureId, TextureType.Common];
			spriteBatch.Draw(texture, new Vector2((int)position.X, (int)position.Y), new Rectangle(frame * _frameSize, row * _frameSize, _frameSize, _frameSize), color, 0, new Vector2(_frameSize / 2), 1, _orientation, 0);
		}

		public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition) {
			_scenePosition = scenePosition;
			for (var i = 0; i < _currentBonusFeedbackItems; i += 1) {
				_bonusFeedbackItems[i].Draw(spriteBatch, TextureManager.Instance[TextureManager.UITextureId, TextureType.Common], this.Position, scenePosition, i);
			}
			// Nothing is drawn during blink phases, so the sprite flickers while invulnerable.
			if (this.IsInvulnerable && _invulnerabilityBlink) {
				return;
			}
			// Drawing continues until the timer drops past -_bubbleParticleTime. The radius is
			// 64 * t / (2 * _bubbleParticleTime), so t = _bubbleParticleTime gives 32.
			if (_currentBubbleParticleTime > -_bubbleParticleTime) {
				// Drawn before because of sizes
				var totalPart = _bubbleParticleTime * 2;
				var currParticlePath = _currentBubbleParticleTime / totalPart;
				var size = 64 * currParticlePath;
				spriteBatch.DrawFilledCircleLight(this.Collider.Position - new Vector2(0, -9) - scenePosition, size, Color.White);
			}
			_poundSlashPool.Draw(spriteBatch, scenePosition);
			var upgrading = (_upgradeState & ~PlayerUpgradeState.Drone) != PlayerUpgradeState.None;
			// Red for a moment after a hit
			var color = this.IsInvulnerable && _invulnerabilityTime - _currentInvulnerabilityTime < _hitBlinkTime ? Color.Red : Color.White;
			this.DrawFrame(spriteBatch, this.Position - scenePosition, upgrading ? _currentUpgradeSpinningFrame % _spinFrameCount : _currentFrame, upgrading ? _spinRow : (int)_animationState, color);
			_slashPool.Draw(spriteBatch, this.Position, scenePosition);
			if (_upgradeState.Has(PlayerUpgradeState.Drone)) {
				var spinning = (_upgradeState & ~PlayerUpgradeState.Drone) == PlayerUpgradeState.Upgrading;
				var frame = spinning ? _currentUpgradeDroneSpinningFrame % _spinFrameCount : _droneCurrentFrame;
				var row = spinning ? _droneSpinRow : _droneRow;
				if (!spinning && _currentDroneFeedbackFrame > 0) {
					// The reload or empty feedback plays its frames through
					frame = (_droneReloadFeedback ? _droneFeedbackReloadFrameCount : _droneFeedbackEmptyFrameCount) - _currentDroneFeedbackFrame;
					row = _droneReloadFeedback ? _droneReloadRow : _droneEmptyRow;
				}
				this.DrawFrame(spriteBatch, _dronePosition - scenePosition, frame, row, Color.White);
				if (_droneCurrentFireLightTime > 0) {
					spriteBatch.DrawFilledCircleLight(_dronePosition - scenePosition, 8 * _droneCurrentFireLightTime / _droneFireLightTime, Color.White);
				}
			}
			if (_currentSpecialAimBumpTime > 0) {
				this.DrawSuperAttackRange(spriteBatch, scenePosition);
			}
		}

		public void DrawSuperAttackRange(SpriteBatch spriteBatch, Vector2 scenePosition) {
			if (this.IsInvulnerable && _invulnerabilityBlink) {
				return;
			}
			var time = _currentSpecialAimBumpTime / 0.2f;
			var curve = EasingHelper.Cubic.InOut(1.4f * time);
			// Curve values past 1 fold back, so 1.2 becomes 0.8. The radius peaks at 32 and then
			// shrinks.
			if (curve > 1f) curve = 1 - (curve - 1);
			var size = 32 * curve;
			spriteBatch.DrawFilledCircleLight(this.Collider.Position - new Vector2(0, -12) - scenePosition, size, Color.Red);
		}
	}
}
