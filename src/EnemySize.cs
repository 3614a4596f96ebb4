using Microsoft.Xna.Framework;
using MonoGameLibrary;

namespace ScourgeBringer
{
	/// <summary>
	/// Boss comes after Count, so Count (3) covers only Small, Medium and Large.
	/// </summary>
	enum EnemySize : int
	{
		Small,
		Medium,
		Large,
		Count,
		Boss
	}
}
