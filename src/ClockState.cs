namespace ScourgeBringer
{
    /// <summary>
    /// A duration split into hours, minutes, seconds and milliseconds, as the timer shows it
    /// </summary>
    struct ClockState
    {
        public int Hours;
        public int Minutes;
        public int Seconds;
        public int Milliseconds;

        public static ClockState ConvertMillisecond(long milliseconds)
        {
            return new ClockState
            {
                Hours = (int)(milliseconds / 3600000),
                Minutes = (int)(milliseconds / 60000 % 60),
                Seconds = (int)(milliseconds / 1000 % 60),
                Milliseconds = (int)(milliseconds % 1000)
            };
        }
    }
}
