/*
 * Levels of an unsettling effect: none, high or low.
 */
namespace ScourgeBringer;
enum UnsettlingState {
    None,
    High,
    Low,
}
