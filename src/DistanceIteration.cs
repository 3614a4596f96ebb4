
/*
 * Pairs two byte coordinates, each from 0 to 255, with a short distance.
 */
namespace ScourgeBringer
{
	struct DistanceIteration
	{
		public byte X, Y;
		public short Distance;
	}
}
