namespace ScourgeBringer;

/// <summary>
/// Bonus feedback kinds; Count is 7, the number of members before it.
/// </summary>
internal enum BonusFeedbackType
{
	BlastDamage,
	BlastReload,
	SwordDamage,
	FuryReload,
	StunDamage,
	HP,
	Shield,
	Count
}
