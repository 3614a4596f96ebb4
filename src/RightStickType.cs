/*
 * Right stick modes 0 to 2, in the same order as SettingsString RIGHT_STICK_AIM_OFF, AIM_ONLY and
 * AIM_SHOOT.
 */
namespace ScourgeBringer
{
    enum RightStickType
    {
        Disabled,
        Aim,
        AimShoot
    }
}
