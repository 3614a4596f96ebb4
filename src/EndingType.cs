/*
 * A, B and C are 0 to 2; None is 3 and Secret is 4.
 */
namespace ScourgeBringer
{
	enum EndingType : int
	{
		A,
		B,
		C,
		None,
		Secret
	}
}
