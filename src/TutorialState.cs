/*
 * Steps of the tutorial grouped by lesson, from arrival through jumping, wall running, slashing,
 * dashing, smashing, blasting and the altar to the portal; several lessons wait, show a dialog,
 * then finish, some with a combat step.
 */
namespace ScourgeBringer;
enum TutorialState {
    ArrivalWaiting,
    Arrival,

    EntranceWaiting,
    EntranceDialog,
    EntranceFinished,

    JumpingDoubleJump,
    JumpingTransition,
    JumpingJumpDown,
    JumpingFinished,

    WallRunning,

    SlashingWaiting, 
    SlashingDialog,
    SlashingFinished,

    DashingWaiting,
    DashingDialog,
    DashingCombat,
    DashingWaitingMore,
    DashingDialogMore,
    DashingFinished,

    SmashingWaiting,
    SmashingDialog,
    SmashingFinish,

    BlastingWaiting,
    BlastingDialog,
    BlastingCombat,
    BlastingDialogMore,
    BlastingFinished,

    AltarPickingUp,
    AltarFinished,

    PortalCombat,
    PortalOpening,
    PortalDialog,
    PortalFinished,
}
