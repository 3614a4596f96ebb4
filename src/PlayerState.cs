/*
 * Player movement and attack states, numbered from 0.
 */
namespace ScourgeBringer
{
    enum PlayerState
    {
        OnGround,
        Jumping,
        Falling,
        WallSliding,
        Running,
        ClimbingUp,
        ClimbingDown,
        ClimbingStill,
        DoubleJumping,
        WallPushing,
        CrouchingOnGround,
        CrouchLanding,
        SmashingUp,
        SmashingDown,
        Slash1,
        Slash2,
        AirSlash1,
        AirSlash2,
        RunSlash1,
        RunSlash2,
        Floatting,
        Count,
        /// <summary>
        /// None comes after Count, so Count stays 21 and None is 22.
        /// </summary>
        None
    }
}
