/*
 * An upgrade tower's activation states; Count equals the five states before it.
 */
namespace ScourgeBringer;
enum UpgradeTowerState {
    Idle,
    Activating,
    Activated,
    Deactivating,
    Deactivated,
    Count,
    None,
}
