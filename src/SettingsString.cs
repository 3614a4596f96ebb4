/*
 * Names every settings screen text by a number from 0 upward, with each option label placed next
 * to its choices and warnings; Count is 92 for as long as it stays last.
 */
namespace ScourgeBringer
{
    enum SettingsString
    {
        LANGUAGE,
        LANGUAGE_NAME,

        PROMPTS,
        SCREENSHAKE,
        VIBRATION,
        GAMEOVERSTATS,
        TIMER,
        ANALYTICS,

        RESOLUTION,
        FULLSCREEN,
        FULLSCREEN_BORDERLESS,
        FULLSCREEN_YES,
        FULLSCREEN_NO,
        FRAMERATE,
        FRAMERATE_VSYNC,
        FRAMERATE_60FPS,
        FRAMERATE_75FPS,
        FRAMERATE_144FPS,
        FRAMERATE_165FPS,
        FRAMERATE_240FPS,
        FRAMERATE_UNCAPPED,
        PIXELPERFECT,

        MUSIC,
        SFX,
        
        HOLD_MAP,
        HOLD_MAP_ON,
        HOLD_MAP_OFF,
        MOUSE_AIM,
        MOUSE_AIM_FIREONLY,
        MOUSE_AIM_FIRESLASH,
        UP,
        DOWN,
        LEFT,
        RIGHT,
        JUMP,
        SLASH,
        SMASH,
        DASH,
        SHOOT,
        BLOCKMOVE,
        SUPER,
        MAP,
        RESET,
        AUTOMASH,
        SPEED,
        LOWHEALTH,
        FONTTYPE,
        FONTTYPE_PIXEL,
        FONTTYPE_HD,
        /// <summary>
        /// ON and OFF sit at 49 and 50 and are separate entries from HOLD_MAP_ON and HOLD_MAP_OFF
        /// at 25 and 26.
        /// </summary>
        ON,
        OFF,

        GAME,
        VIDEOAUDIO,
        AUDIO,
        CONTROLS,
        ACCESSIBILITY,
        
        BACK,
        APPLY,
        SELECT,

        REPLAY_INTRO,
        /// <summary>
        /// REPLAY_ALWAYS, REPLAY_ONCE and REPLAY_NEVER are 60 to 62, in the order of
        /// ReplayIntroType, so each is 60 plus that value: Once (1) gives 61.
        /// </summary>
        REPLAY_ALWAYS,
        REPLAY_ONCE,
        REPLAY_NEVER,

        BULLETS_SPEED,
        HP_REGEN,
        HP_REGEN_NONE,
        HP_REGEN_MORE,
        HP_REGEN_GODMODE,
        HP_REGEN_WARNING,

        HP_REGEN_WARNING_PS,
        HP_REGEN_WARNING_GENERIC,

        RIGHT_STICK_PS,
        RIGHT_STICK_XBOX,
        RIGHT_STICK_NINTENDO,
        /// <summary>
        /// AIM_OFF, AIM_ONLY and AIM_SHOOT are 74 to 76, in the order of RightStickType Disabled,
        /// Aim and AimShoot, so Aim (1) gives 75.
        /// </summary>
        RIGHT_STICK_AIM_OFF,
        RIGHT_STICK_AIM_ONLY,
        RIGHT_STICK_AIM_SHOOT,
        RIGHT_STICK_WARNING,

        VIDEO,
        MUSIC_STYLE,
        MUSIC_STYLE_DYNAMIC,
        MUSIC_STYLE_EXPLORATION,
        MUSIC_STYLE_COMBAT,

        REPLAY_INTRO_WARNING,
        ADAPTIVE_DIFFICULTY,
        ADAPTIVE_DIFFICULTY_WARNING,

        CHALLENGE_TOAST,
        FLASH_REDUCTION,
        FLASH_REDUCTION_WARNING,

        DIFFICULTY_EASY,
        DIFFICULTY_HARD,
        DIFFICULTY_ADAPTIVE,

        Count
    }
}
