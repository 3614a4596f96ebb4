/*
 * Whether an easing curve shapes the start, the end or both.
 */
namespace ScourgeBringer.EasingHelper;
enum EasingType {
    In,
    Out,
    InOut,
}
