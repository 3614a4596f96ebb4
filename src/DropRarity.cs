/*
 * Three rarity levels: Normal is 0, Rare is 1 and SuperRare is 2.
 */
namespace ScourgeBringer
{
	enum DropRarity : int
	{
		Normal,
		Rare,
		SuperRare,
	}
}
