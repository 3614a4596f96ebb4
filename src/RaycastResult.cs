/*
 * Pairs a float distance with the CollisionDirection of a ray test.
 */
namespace ScourgeBringer
{
    struct RaycastResult
    {
        public float Distance;
        public CollisionDirection Collision;
    }
}
