/*
 * Two price kinds: Money is 0 and HP is 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace ScourgeBringer
{
	enum DropPriceType : int
	{
		Money,
		HP
	}
}
