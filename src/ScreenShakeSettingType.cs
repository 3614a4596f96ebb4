/*
 * Screen shake setting choices 0 to 2, with Disabled as the default zero value.
 */
namespace ScourgeBringer
{
    enum ScreenShakeSettingType
    {
        Disabled,
        Enabled,
        Vlambeer,
    }
}
