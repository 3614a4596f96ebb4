/*
 * Background blink kinds, with explicit values 0, 2 and 4 rather than consecutive ones.
 */
namespace ScourgeBringer;

internal enum BackgroundBlinkType
{
	Hit = 0,
	LowHP = 2,
	SpecialAttack = 4
}
