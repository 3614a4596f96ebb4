/*
 * Holds every boss definition in a singleton created on first access. Load opens
 * Content/BossCatalog.bin through TitleContainer and reads each boss in turn, so its index becomes
 * its catalogue id. The indexer and Count read that array, which exists only after Load.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
	internal sealed class BossCatalog
	{
		public const string FileName = "BossCatalog";

		private static BossCatalog _instance;
		private Boss[] _catalog;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private BossCatalog()
		{
			
		}

		public static BossCatalog Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return _instance ?? (_instance = new BossCatalog()); } }

		public Boss this[int i] { [MethodImpl(MethodImplOptions.NoInlining)] get { return _catalog[i]; } }
		public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return _catalog.Length; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load()
		{
			// The using block disposes the reader, and with it the stream.
			using (BinaryReader reader = new BinaryReader(Microsoft.Xna.Framework.TitleContainer.OpenStream("Content/" + FileName + ".bin")))
				Load(reader);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(BinaryReader reader)
		{
			// Layout: i32 boss count, then each boss (its index is its catalogue id) as Boss.Load
			// reads it
			_catalog = new Boss[reader.ReadInt32()];
			for (int i = 0; i < _catalog.Length; i++)
			{
				_catalog[i] = new Boss();
				_catalog[i].Load(reader, i);
			}
		}
	}
}
