using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// Manages disclaimer screen
    /// </summary>
    sealed class DisclaimerManager
    {
        #region singleton

        static DisclaimerManager _instance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        DisclaimerManager()
        {
        }

        /// <summary>
        /// Gets the unique instance of disclaimer manager
        /// </summary>
        public static DisclaimerManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_instance == null)
                    _instance = new DisclaimerManager();

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Player asked to go on to the title screen
        /// </summary>
        public bool HasFinished { get; private set; }

        /// <summary>
        /// Input received to leave the disclaimer
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Proceed()
        {
            HasFinished = true;
        }

        /// <summary>
        /// Draws the disclaimer screen
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
            TextureManager.Instance.Font.DrawString(spriteBatch, LanguageManager.Instance.Get(PlatformsString.DISCLAIMER_PROCEED),
                new Vector2(GameMain.SceneWidth / 2, GameMain.SceneHeight / 2), Color.White, TextAlignment.Centered);
        }
    }
}
