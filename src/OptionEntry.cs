/*
 * Names each settings entry, with None at zero.
 */
namespace ScourgeBringer
{
    internal enum OptionEntry
    {
        None,

        Language, Screenshake, Vibration, GameoverStats, ReplayIntro, Timer, Analytics, ChallengeToast,
        Resolution, Fullscreen, Framerate, PixelPerfect,
        Music, Sfx, MusicStyle,
        /// <summary>
        /// Up through Map are twelve contiguous values, the gameplay bindings that IsActionDown and
        /// IsActionPressed take.
        /// </summary>
        HoldMap, RightStick, ButtonPrompts, MouseAiming, Up, Down, Left, Right, Jump, Slash, Smash, Dash, Fire, BlockMove, Special, Map, AutoButton,
        GameSpeed, BulletsSpeed, LowHealth, HDFont,
        HPAssist, AdaptiveDifficulty,
        ReduceFlashes, DashInvulnerability,
    }
}
