using System.Runtime.CompilerServices;
using System.IO;

namespace ScourgeBringer
{
	internal sealed class BossSequence
	{
		private float _currentTime;
		private int _currentItem;
		private int[] _frames;
		private BossSequenceItemType[] _types;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetFrame(int frame)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(BinaryReader reader)
		{
			
		}

		/// <summary>
		/// The first frame's type decides which boss table the sequence goes into. An empty _types
		/// throws.
		/// </summary>
		public BossSequenceItemType FirstFrameType { [MethodImpl(MethodImplOptions.NoInlining)] get { return _types[0]; } }
		/// <summary>
		/// A first frame of -1 means the sequence has no active frames.
		/// </summary>
		public bool HasActiveFrames { [MethodImpl(MethodImplOptions.NoInlining)] get { return _frames[0] != -1; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BossSequence()
		{

		}
	}
}
