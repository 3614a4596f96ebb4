/*
 * Enumerates attack responses; All and None come after the four named attacks.
 */
namespace ScourgeBringer;

internal enum AttackResponseType
{
	Slash,
	Dash,
	Smash,
	Blast,
	All,
	None
}
