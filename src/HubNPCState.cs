/*
 * Names the two hub NPC states; Sleeping, value zero, is the default.
 */
namespace ScourgeBringer
{
    enum HubNPCState
    {
        Sleeping,
        Awake,
    }
}
