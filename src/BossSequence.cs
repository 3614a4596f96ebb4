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
			// The last item the frame has reached, -1 before the first; the time counts the fixed
			// steps spent on that item, 0 on the step it is reached
			int item = -1;
			while (frame >= 0 && HasActiveFrames && item + 1 < _frames.Length && _frames[item + 1] <= frame)
				item++;
			_currentTime = item == _currentItem && item >= 0 ? _currentTime + BossConsts.BOSS_DT : 0.0f;
			_currentItem = item;
		}

		/// <summary>
		/// On from its first item or a Start until a Stop; a SingleFrame item is on for the step it
		/// is reached only
		/// </summary>
		public bool IsActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _currentItem >= 0 && _types[_currentItem] != BossSequenceItemType.Stop && (_types[_currentItem] != BossSequenceItemType.SingleFrame || _currentTime == 0.0f); }
		}

		/// <summary>
		/// On, from the step it reached its item
		/// </summary>
		public bool IsStarting { [MethodImpl(MethodImplOptions.NoInlining)] get { return IsActive && _currentTime == 0.0f; } }

		/// <summary>
		/// Nothing stops it: a sound it starts plays to its end
		/// </summary>
		public bool IsOneShot { [MethodImpl(MethodImplOptions.NoInlining)] get { return System.Array.IndexOf(_types, BossSequenceItemType.Stop) < 0; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(BinaryReader reader)
		{
			// Layout: i32 item count (1 at least), each i32 frame and u32 BossSequenceItemType;
			// the first item's type is the sequence's kind
			int count = reader.ReadInt32();
			_frames = new int[count];
			_types = new BossSequenceItemType[count];
			for (int i = 0; i < count; i++)
			{
				_frames[i] = reader.ReadInt32();
				_types[i] = (BossSequenceItemType)reader.ReadUInt32();
			}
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
			_currentItem = -1;
		}
	}
}
