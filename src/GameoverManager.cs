/*
 * Builds and draws the gameover screen. Reset runs when the screen is entered: it records what
 * dealt the last hit, ends and saves the run, and plays the death sound. Update advances a timer
 * that reveals the stats one row at a time and blinks the continue prompt. Proceed starts a new
 * run through a faded screen request. All state lives in one lazily created instance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// Manages gameover screen: what ended the run and the run's stats
    /// </summary>
    sealed class GameoverManager
    {
        #region singleton

        static GameoverManager _instance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        GameoverManager()
        {
        }

        /// <summary>
        /// Gets the unique instance of gameover manager
        /// </summary>
        public static GameoverManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Created on first access and then reused.
                if (_instance == null)
                    _instance = new GameoverManager();

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Time between two stats showing, one line after the other
        /// </summary>
        const float _statTime = 0.1f;
        /// <summary>
        /// Rows start at scene y 110, 10 pixels apart, so the thirteenth and last row lands at y
        /// 230.
        /// </summary>
        const int _statsY = 110;
        const int _statHeight = 10;

        float _currentTime;

        /// <summary>
        /// The enemy or the trap that dealt the last hit
        /// </summary>
        IEnemy _enemy;
        GameoverTrapType _trap;

        /// <summary>
        /// Ends the run in the progress and reads what ended it
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            var states = GameStates.Instance;
            var hit = states.LastHit;
            _enemy = hit.Enemy;
            // A trap's hit carries its GameoverTrapType as id
            _trap = hit.Type == HitSourceType.SpecialTile && hit.ID > 0 && hit.ID < (int)GameoverTrapType.Count ? (GameoverTrapType)hit.ID : GameoverTrapType.None;
            _currentTime = 0;
            // The run is marked over before it is stored and saved, so the saved state already
            // records the gameover.
            states.SetGameover();
            states.StoreRunState();
            states.SaveStates(false, DataManager.Instance.CanBackupGameState);
            SoundManager.PlayLevelSound(SoundEvent.DeathScreenDeathScreen);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime)
        {
            _currentTime += gameTime;
            // The enemy that dealt the last hit, if any, keeps animating here on real frame time.
            _enemy?.UpdateGameover(gameTime);
        }

        /// <summary>
        /// Input received to continue: a new run begins, as New game does
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Proceed()
        {
            // After the fade out, EnterScreen(Gameplay) resets pause and hub state and calls
            // Level.NewRun.
            GameStates.Instance.SetNewGame(false);
            GameMain.Instance.RequestScreen(ScreenType.Gameplay);
        }

        /// <summary>
        /// The run's stats, each key with its value; the time's is drawn as hours
        /// </summary>
        public static (GameplayString, string)[] Stats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var states = GameStates.Instance;
                // Rows are rebuilt on every read, in display order. The time row's value is null
                // so Draw formats CurrentGameTime as hours, and the blessings count is the number
                // of UpgradesOrder entries that are zero or more.
                return new (GameplayString, string)[]
                {
                    (GameplayString.Gameover_ATTEMPT, states.TotalAttempts.ToString()),
                    (GameplayString.Gameover_TIME, null),
                    (GameplayString.Gameover_JUDGES, states.CurrentStatsJudges.ToString()),
                    (GameplayString.Gameover_BLOOD, states.CurrentStatsMoney.ToString()),
                    (GameplayString.Gameover_ROOMS, states.CurrentStatsExploredRooms.ToString()),
                    (GameplayString.Gameover_SWORDBONUS, states.PlayerSwordDmgBonus + "%"),
                    (GameplayString.Gameover_DRONEBONUS, states.PlayerDroneDmgBonus + "%"),
                    (GameplayString.Gameover_STUNBONUS, states.PlayerStunDmgBonus + "%"),
                    (GameplayString.Gameover_AMMOBONUS, states.PlayerMaxAmmoBonus + "%"),
                    (GameplayString.Gameover_RELOADBONUS, states.PlayerReloadBonus + "%"),
                    (GameplayString.Gameover_FURYSLASHBONUS, states.PlayerSpecialSlash.ToString()),
                    (GameplayString.Gameover_FURYRELOADBONUS, states.PlayerSpecialCooldownBonus + "%"),
                    (GameplayString.Gameover_BLESSINGS, Array.FindAll(states.UpgradesOrder, upgrade => upgrade >= 0).Length.ToString()),
                };
            }
        }

        /// <summary>
        /// Draws the gameover screen
        /// </summary>
        /// <param name="spriteBatch">Sprite batch use to draw</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
            var font = TextureManager.Instance.Font;
            var language = LanguageManager.Instance;
            var states = GameStates.Instance;
            int center = GameMain.SceneWidth / 2;
            font.DrawString(spriteBatch, language.Get(GameplayString.Gameover_JUDGEBY), new Vector2(center, 30), Color.White, TextAlignment.Centered);
            // An enemy is shown in preference to a trap. The trap's 32x32 sprite comes from row y
            // 160 of the UI texture and is drawn at center - 16 so it sits centered.
            if (_enemy != null)
                _enemy.DrawGameover(spriteBatch, new Vector2(center, 72));
            else if (_trap != GameoverTrapType.None)
                spriteBatch.Draw(TextureManager.Instance[TextureManager.UITextureId, TextureType.Common], new Vector2(center - 16, 48), new Rectangle(((int)_trap - 1) * 32, 160, 32, 32), Color.White);

            if (UserPreferences.Instance.GameoverStats)
            {
                var stats = Stats;
                // Row i appears once i * 0.1 s have passed, so at 0.35 s rows 0 to 3 show, and all
                // 13 show by 1.2 s.
                for (int i = 0; i < stats.Length && i * _statTime <= _currentTime; i++)
                {
                    var y = _statsY + i * _statHeight;
                    // Labels start 100 pixels left of center; values are right aligned to end 100
                    // pixels right of it.
                    font.DrawString(spriteBatch, language.Get(stats[i].Item1), new Vector2(center - 100, y), Color.White);
                    if (stats[i].Item2 == null)
                        UIManager.Instance.DrawTimeHours(font, spriteBatch, states.CurrentGameTime, new Vector2(center + 100, y), Color.White);
                    else
                        font.DrawString(spriteBatch, stats[i].Item2, new Vector2(center + 100, y), Color.White, TextAlignment.Right);
                }
            }
            // The prompt switches between white and pink every half second, based on _currentTime
            // modulo 1.
            font.DrawString(spriteBatch, language.Get(GameplayString.Gameover_CONTINUE), new Vector2(center, GameMain.SceneHeight - 16),
                _currentTime % 1f < 0.5f ? Color.White : new Color(255, 90, 160), TextAlignment.Centered);
        }
    }
}
