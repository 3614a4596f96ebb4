/*
 * Names the easing curve families an animation can follow.
 */
namespace ScourgeBringer.EasingHelper;
enum Easing {
    None,
    Linear,
    Back,
    Bounce,
    Circ,
    Cubic,
    Elastic,
    Expo,
    Quad,
    Quart,
    Quint,
    Sine,
}
