/*
 * Count, equal to three, follows the three part types.
 */
namespace ScourgeBringer
{
    enum NPCPartType
    {
        NPC,
        Drone,
        Sleeping,
        Count
    }
}
