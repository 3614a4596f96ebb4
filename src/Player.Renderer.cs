using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace ScourgeBringer {
	internal sealed partial class Player {
		public void Draw(SpriteBatch spriteBatch, Vector2 scenePosition) {
			// Nothing is drawn during blink phases, so the sprite flickers while invulnerable.
			if (this.IsInvulnerable && _invulnerabilityBlink) {
				return;
			}
			// Drawing continues until the timer drops past -0.16. The radius is 64 * t / 0.32, so
			// t = 0.16 gives 32. These 0.16 literals repeat _bubbleParticleTime and must change
			// with it.
			if (_currentBubbleParticleTime > -0.16f) {
				// Drawn before because of sizes
				var totalPart = 0.16f * 2;
				var currParticlePath = _currentBubbleParticleTime / totalPart;
				var size = 64 * currParticlePath;
				spriteBatch.DrawFilledCircleLight(this.Collider.Position - new Vector2(0, -9) - scenePosition, size, Color.White);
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
