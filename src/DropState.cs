/*
 * Five states from 0 to 4; RollDrop hands out new drops as NotDropped.
 */
namespace ScourgeBringer
{
	enum DropState : int
	{
		NotDropped,
		Dropped,
		NotPurchaseable,
		Purchaseable,
		Acquired
	}
}
