using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// Manages loading screen
    /// </summary>
    sealed class LoadingManager
    {
        #region singleton

        /// <summary>
        /// Shared by every caller. It is created on the first read of Instance and then kept for
        /// the life of the process.
        /// </summary>
        static LoadingManager _instance;

        /// <summary>
        /// Texture ID of the loading texture
        /// </summary>
        public const int TextureId = 1;

        int _currentGizmoFrame;

        /// <summary>
        /// Time between gizmo frame changes
        /// </summary>
        const float _gizmoFrameTime = 0.1f;

        /// <summary>
        /// At 0.1 s per frame, the gizmo animation advances 10 frames per second.
        /// </summary>
        float _currentGizmoFrameTime;
        /// <summary>
        /// Grows at Pi radians per second, so the gizmo makes one full turn every 2 seconds.
        /// </summary>
        float _currentGizmoRotation;

        /// <summary>
        /// Rotation speed of the gizmo
        /// </summary>
        const float _gizmoRotationSpeed = MathHelper.Pi;

        /// <summary>
        /// Fixed gizmo position. X and Y are separate constants and have to be edited together to
        /// move it.
        /// </summary>
        const int _gizmoX = 440;
        const int _gizmoY = 234;

        /// <summary>
        /// Private, so Instance is the only way to get a LoadingManager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        LoadingManager()
        {
        }

        /// <summary>
        /// Gets the unique instance of loading manager
        /// </summary>
        public static LoadingManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Plain null check, so the first caller of Instance pays the construction cost.
                if (_instance == null)
                    _instance = new LoadingManager();

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Updates the loading state
        /// </summary>
        /// <param name="gameTime">Elapsed time since last call</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime)
        {
            _currentGizmoRotation = (_currentGizmoRotation + _gizmoRotationSpeed * gameTime) % MathHelper.TwoPi;
            _currentGizmoFrameTime += gameTime;
            while (_currentGizmoFrameTime >= _gizmoFrameTime)
            {
                _currentGizmoFrameTime -= _gizmoFrameTime;
                _currentGizmoFrame++;
            }
        }

        /// <summary>
        /// Draws the loading screen
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
            // The gizmo sheet is a row of square frames
            var texture = TextureManager.Instance[TextureId, TextureType.Common];
            int size = texture.Height;
            var source = new Rectangle(_currentGizmoFrame % (texture.Width / size) * size, 0, size, size);
            spriteBatch.Draw(texture, new Vector2(_gizmoX, _gizmoY), source, Color.White, _currentGizmoRotation,
                new Vector2(size / 2f), 1f, SpriteEffects.None, 0f);
        }
    }
}
