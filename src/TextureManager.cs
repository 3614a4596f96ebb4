/*
 * Keeps the game's textures in fixed-size arrays by kind and id, along with two fonts and a few
 * colours. Initialize must run first: it makes two ContentManagers, one for per-level textures
 * that Unload(false) drops and one persistent for the common sheets and fonts. LoadTexture fills
 * one slot of its type's array from the path "Type/id", and the indexer reads it back, so a
 * texture is null until loaded. Static helpers turn a door state and frame into source rectangles
 * on the door sheet.
 */
using System;
using System.Runtime.CompilerServices;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using MonoGameLibrary.Font;

namespace ScourgeBringer
{
    sealed class TextureManager
    {
        internal static TextureManager _instance;
        private TextureManager() { }
        public static TextureManager Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return _instance ??= new TextureManager(); } }

        /// <summary>
        /// Per-level textures; the persistent manager below keeps commons and fonts until
        /// Unload(true).
        /// </summary>
        ContentManager _content;
        ContentManager _persistantContent;
        GraphicsDevice _graphicsDevice;

        /// <summary>
        /// Array sizes: every id of a kind must be below its count.
        /// </summary>
        public const int TilesetsAndBackgroundsCount = 8;
        public const int CommonsCount = 15;
        public const int BossesCount = 7;
        public const int EnemiesCount = 8;

        // Buffers
        Texture2D[] _backgrounds;
        Texture2D[] _tilesets;
        Texture2D[] _doors;
        Texture2D[] _commons;
        Texture2D[] _bosses;
        Texture2D[] _enemies;
        BMFont _pixelatedFont;
        BMFont _highdefFont;

        // Doors
        private const int _doorsBeginX = 0;
        private const int _doorsBeginY = 0;
        private const int _doorsSpaceWidth = 432;
        private const int _openingFrames = 10;
        private const int _closingFrames = 6;
        private const int _closedFrames = 1;
        private const int _openedFrames = 1;
        private const int _singleBlinkingFrames = 3;
        public const int DoorArrawFrames = 5;
        /// <summary>
        /// A door frame is an upright door, one tile wide and Door.Length tiles tall; a sheet row,
        /// _doorsSpaceWidth wide, holds the opening, closing, closed red, closed green, opened,
        /// blinking and arrow frames in that order.
        /// </summary>
        public const int DoorWidth = Room.TileSize;
        /// <summary>
        /// Door.Length tiles of 16 px tall, so the sheet row is that tall.
        /// </summary>
        public const int DoorHeight = Room.TileSize * Door.Length;

        // Spawner
        public const int SpawnerTextureId = 0;
        public const int SpawnerFramesCount = 13;
        public const int SpawnerChargeFramesCount = 4;

        // Colors
        Color _backgroundColor = new Color(28, 17, 25);
        Color _promptColor = new Color(65, 87, 70);
        Color[][] _roomBackgroundColors = new Color[TilesetsAndBackgroundsCount][];

        // Fx
        public const int StunEffectFrameCount = 11;
        public const int BossStunEffectFrameCount = 11;
        public const int MarkFrameCount = 13;
        public const int BossMarkFrameCount = 13;

        public const int WarningSpecialTextureId = 0;
        public const int WarningFrameCount = 7;
        public const int BossWarningFrameCount = 7;

        public const int TargetFrameCount = 6;
        public const int EnemyGlowTexture = 6;
        public const int HitParticleFrameCount = 7;

        // Drops
        public const int DropTextureId = 3;
        public const int DropPriceFontTextureId = 0;
        int[] _dropBackgoundFrameCount;
        int[] _dropFrameCount;
        int[] _weaponBackgroundFrameCount;
        /// <summary>
        /// 3 x 3 = 9 colours.
        /// </summary>
        Color[] _dropTooltipColors = new Color[3
            /* Power, Offensive, Defensive */
            * 3
            /* Command, Cross, Trait */
        ];

        // UI
        public const int UITextureId = 0;
        public const int PauseSettingsTextureId = 2;
        public const int ButtonPromptTextureId = 2;
        public const int SpecialBarFrameCount = 9;
        public const int MenuUITextureId = 3;
        Color _warningLaserColor;

        // Bestiary
        public const int BestiaryTextureId = 14;

        /// <summary>
        /// Creates both managers and the empty texture arrays; no texture loads here.
        /// </summary>
        public void Initialize(IServiceProvider serviceProvider, string rootDirectory, GraphicsDevice graphicsDevice)
        {
            _content = new ContentManager(serviceProvider, rootDirectory);
            _persistantContent = new ContentManager(serviceProvider, rootDirectory);
            _graphicsDevice = graphicsDevice;
            _backgrounds = new Texture2D[TilesetsAndBackgroundsCount];
            _tilesets = new Texture2D[TilesetsAndBackgroundsCount];
            _doors = new Texture2D[TilesetsAndBackgroundsCount];
            _commons = new Texture2D[CommonsCount];
            _bosses = new Texture2D[BossesCount];
            _enemies = new Texture2D[EnemiesCount];
        }

        /// <summary>
        /// Loads the fonts of the current language: Chinese, Japanese and Korean need the Unicode font
        /// </summary>
        public void LoadFont()
        {
            var language = LanguageManager.Instance.Language;
            // CHT takes the Unicode font as well; both fonts then load the same asset.
            bool unicode = language == Language.CN || language == Language.JP || language == Language.KR || language == Language.CHT;
            _pixelatedFont = new BMFont(_persistantContent, unicode ? "Fonts/Unicode" : "Fonts/Pixelated");
            _highdefFont = new BMFont(_persistantContent, unicode ? "Fonts/Unicode" : "Fonts/HighDefinition");
        }

        /// <summary>
        /// Loads every common sheet, 0 to 14, into the persistent manager.
        /// </summary>
        public void LoadPersistantTextures()
        {
            for (int id = 0; id < CommonsCount; id++)
                _commons[id] = _persistantContent.Load<Texture2D>(TexturePath(id, TextureType.Common));
        }

        public void LoadTexture(int id, TextureType type)
        {
            // The id must be below the size of its type's array or the store throws.
            Buffer(type)[id] = _content.Load<Texture2D>(TexturePath(id, type));
        }

        /// <summary>
        /// The enum's name, a slash and the id, such as Tileset/3.
        /// </summary>
        static string TexturePath(int id, TextureType type) => type + "/" + id;

        /// <summary>
        /// Any type other than these five maps to the commons.
        /// </summary>
        Texture2D[] Buffer(TextureType type)
        {
            switch (type)
            {
                case TextureType.Background: return _backgrounds;
                case TextureType.Tileset: return _tilesets;
                case TextureType.Doors: return _doors;
                case TextureType.Bosses: return _bosses;
                case TextureType.Enemies: return _enemies;
                default: return _commons;
            }
        }

        public Texture2D this[int id, TextureType type]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Buffer(type)[id]; }
        }

        /// <summary>
        /// Level textures always go; the persistent ones only with all.
        /// </summary>
        public void Unload(bool all)
        {
            _content.Unload();
            if (all)
                _persistantContent.Unload();
        }

        /// <summary>
        /// Frames per door state; any state not listed has one.
        /// </summary>
        public static int DoorFrameCount(DoorState state)
        {
            switch (state)
            {
                case DoorState.Opening: return _openingFrames;
                case DoorState.ClosingBlinkingRed:
                case DoorState.ClosingBlinkingGreen: return _closingFrames;
                case DoorState.ClosedBlinkingGreen: return _singleBlinkingFrames;
                case DoorState.Opened: return _openedFrames;
                default: return _closedFrames;
            }
        }

        /// <summary>
        /// The first column of each state plus the frame, 16 px a column: ClosedRed frame 0 is at x
        /// 256, Opened at 288, and any state not listed starts at 0.
        /// </summary>
        public static Rectangle DoorSource(DoorState state, int frame)
        {
            int first = 0;
            switch (state)
            {
                case DoorState.ClosingBlinkingRed:
                case DoorState.ClosingBlinkingGreen: first = _openingFrames; break;
                case DoorState.ClosedRed: first = _openingFrames + _closingFrames; break;
                case DoorState.ClosedGreen: first = _openingFrames + _closingFrames + _closedFrames; break;
                case DoorState.Opened: first = _openingFrames + _closingFrames + 2 * _closedFrames; break;
                case DoorState.ClosedBlinkingGreen: first = _openingFrames + _closingFrames + 2 * _closedFrames + _openedFrames; break;
            }
            return new Rectangle(_doorsBeginX + (first + frame) * DoorWidth, _doorsBeginY, DoorWidth, DoorHeight);
        }

        /// <summary>
        /// Arrows take the last five columns of the 432 px row: frame 0 at 432 - 5 x 16 = 352,
        /// frame 4 at 416.
        /// </summary>
        public static Rectangle DoorArrowSource(int frame) =>
            new Rectangle(_doorsBeginX + _doorsSpaceWidth - (DoorArrawFrames - frame) * DoorWidth, _doorsBeginY, DoorWidth, DoorHeight);

        public Color BackgroundColor { [MethodImpl(MethodImplOptions.NoInlining)] get { return _backgroundColor; } }

        public Color PromptColor { [MethodImpl(MethodImplOptions.NoInlining)] get { return _promptColor; } }

        public Color[][] RoomBackgroundColors { [MethodImpl(MethodImplOptions.NoInlining)] get { return _roomBackgroundColors; } }

        public Color[] DropTooltipColors { [MethodImpl(MethodImplOptions.NoInlining)] get { return _dropTooltipColors; } }

        /// <summary>
        /// The high-definition font when the user prefers it, else the pixelated one.
        /// </summary>
        public BMFont Font { [MethodImpl(MethodImplOptions.NoInlining)] get { return UserPreferences.Instance.HDFont ? _highdefFont : _pixelatedFont; } }

        public Color WarningLaserColor { [MethodImpl(MethodImplOptions.NoInlining)] get { return _warningLaserColor; } }
    }
}
