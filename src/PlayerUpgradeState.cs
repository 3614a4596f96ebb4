namespace ScourgeBringer
{
    /// <summary>
    /// None is 0, so an unset field reads as None.
    /// </summary>
    enum PlayerUpgradeState
    {
        None,
        SpinningToTarget,
        Spinning,
        Upgrading,
        /// <summary>
        /// The drone is fitted: set apart from the animation states above
        /// </summary>
        Drone = 8
    }
}
