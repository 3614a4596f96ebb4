namespace ScourgeBringer
{
    /// <summary>
    /// A boss or boss part animation: its sequences of frames
    /// </summary>
    sealed class Animation
    {
        public int Name;

        public int SequenceCount => 0;

        public void LoadAssets()
        {
        }

        public BossSequence GetSequence(int index) => null;

        public void Reset(int frame)
        {
        }
    }
}
