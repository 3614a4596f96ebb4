namespace ScourgeBringer
{
    /// <summary>
    /// LeftButton is 0, so default(MouseButton) is LeftButton.
    /// </summary>
    internal enum MouseButton
    {
        LeftButton,
        RightButton,
        XButton1,
        XButton2,
        MiddleButton,
        /// <summary>
        /// The wheel turned up or down; added after the buttons so stored values keep theirs.
        /// </summary>
        WheelUp,
        WheelDown
    }

}
