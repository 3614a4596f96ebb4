/*
 * Four traps numbered 1 to 4 follow None at 0; Count is 5.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MonoGameLibrary.Font;

namespace ScourgeBringer
{
	enum GameoverTrapType : int
	{
		None,
		W1Spikes,
		W3ToxicJet,
		W3ToxicCloud,
		W6Block,
		Count
	}
}
