/*
 * Names each dialog string with an int-backed enum whose values run from 0 in declaration order,
 * grouped by speaker and event, with Count last. Each value is its position, so adding or moving a
 * member shifts every later value, and any table or stored number keyed by these values has to
 * shift with it. Numbered series sit in consecutive values, so a series member can be reached by
 * adding an offset to its first entry.
 */
namespace ScourgeBringer
{
	enum DialogsString : int
	{
		/// <summary>
		/// The names take values 0 to 5, from Hub_NPC_Name at 0 to Merchant3_NPC_Name at 5, so
		/// Merchant_INTRO1, the first line after them, is 6.
		/// </summary>
		Hub_NPC_Name,
		Merchant_NPC_Name,
		Tutorial_NPC_Name,
		Help_NPC_Name,
		Merchant2_NPC_Name,
		Merchant3_NPC_Name,

		Merchant_INTRO1,
		Merchant_INTRO2,
		Merchant_INTRO3,
		Merchant_INTRO4,
		Merchant_INTRO5,
		Merchant_INTRO6,

		/// <summary>
		/// These nine entries run from 12 to 20, so Merchant_Random1 plus a pick from 0 to 8 always
		/// lands inside the series, for example Merchant_Random1 + 4 is Merchant_Random5.
		/// </summary>
		Merchant_Random1,
		Merchant_Random2,
		Merchant_Random3,
		Merchant_Random4,
		Merchant_Random5,
		Merchant_Random6,
		Merchant_Random7,
		Merchant_Random8,
		Merchant_Random9,

		Hub_Thinking,
		Hub_Thinking2,
		Hub_Thinking3,
		Hub_Thinking4,
		Hub_ComeAgain,
		Hub_FirtMeeting1,
		Hub_FirtMeeting2,
		Hub_FirtMeeting3,
		Hub_FirtMeeting4,
		Hub_FirtMeeting5,
		Hub_TreeExplain,
		Hub_MeetGreed1,
		Hub_MeetGreed2,
		Hub_MeetGreed3,

		Hub_ZZZ1,
		Hub_ZZZ2,
		Hub_ZZZ3,
		Hub_ZZZ4,
		Hub_ZZZ5,

		Intro_1,
		Intro_2,
		Intro_3,
		Intro_4,
		Intro_5,
		Intro_6,
		Intro_PROCEED,

		Tutorial_Entrance,
		Tutorial_Slashing,
		Tutorial_Dashing,
		Tutorial_DashingMore1,
		Tutorial_DashingMore2,
		Tutorial_Smashing,
		Tutorial_BlastingReload1,
		Tutorial_BlastingReload2,
		Tutorial_Blasting,
		Tutorial_Portal1,
		Tutorial_Portal2,
		Tutorial_Altar,
		Tutorial_Arriving,
		Tutorial_BossDoor,
		Tutorial_MiniBoss,
		Tutorial_LevelComplete,

		/// <summary>
		/// The Alt entries take the values right after Help_FirstMeeting6 even though their names
		/// start at 4, so Help_FirstMeetingAlt4 is Help_FirstMeeting1 + 6, not + 3.
		/// </summary>
		Help_FirstMeeting1,
		Help_FirstMeeting2,
		Help_FirstMeeting3,
		Help_FirstMeeting4,
		Help_FirstMeeting5,
		Help_FirstMeeting6,
		Help_FirstMeetingAlt4,
		Help_FirstMeetingAlt5,
		Help_FirstMeetingAlt6,
		Help_FirstMeetingAlt7,

		Help_GiveAway1,
		Help_GiveAway2,
		Help_GiveAway3,
		Help_GiveAway4,
		Help_GiveAway5,

		Help_GiveAwayAlt1,
		Help_GiveAwayAlt2,
		Help_GiveAwayAlt3,
		Help_GiveAwayAlt4,

		Help_Random1,
		Help_Random2,
		Help_Random3,
		Help_Random4,
		Help_Random5,

		Hub_TalkedToHelp1,
		Hub_TalkedToHelp2,
		Merchant_TalkedToHelp,

		Expedition_FirstTime,

		Expedition_Locked_Title,

		/// <summary>
		/// There are fifteen consecutive titles, so expedition n's title is Expedition_1_Title + (n
		/// - 1); the Type and Intro series below keep the same order, so Expedition_1_Type is
		/// Expedition_1_Title + 15.
		/// </summary>
		Expedition_1_Title,
		Expedition_2_Title,
		Expedition_3_Title,
		Expedition_4_Title,
		Expedition_5_Title,
		Expedition_6_Title,
		Expedition_7_Title,
		Expedition_8_Title,
		Expedition_9_Title,
		Expedition_10_Title,
		Expedition_11_Title,
		Expedition_12_Title,
		Expedition_13_Title,
		Expedition_14_Title,
		Expedition_15_Title,

		Expedition_1_Type,
		Expedition_2_Type,
		Expedition_3_Type,
		Expedition_4_Type,
		Expedition_5_Type,
		Expedition_6_Type,
		Expedition_7_Type,
		Expedition_8_Type,
		Expedition_9_Type,
		Expedition_10_Type,
		Expedition_11_Type,
		Expedition_12_Type,
		Expedition_13_Type,
		Expedition_14_Type,
		Expedition_15_Type,

		Expedition_1_Intro,
		Expedition_2_Intro,
		Expedition_3_Intro,
		Expedition_4_Intro,
		Expedition_5_Intro,
		Expedition_6_Intro,
		Expedition_7_Intro,
		Expedition_8_Intro,
		Expedition_9_Intro,
		Expedition_10_Intro,
		Expedition_11_Intro,
		Expedition_12_Intro,
		Expedition_13_Intro,
		Expedition_14_Intro,
		Expedition_15_Intro,

		Expedition_Outro,

		/// <summary>
		/// Expeditions own different numbers of entries here: four each for 1 and 2, five for 5 and
		/// one for 8. No fixed stride maps an expedition to its entries, so each series start has
		/// to be named.
		/// </summary>
		Expedition_1_1,
		Expedition_1_2,
		Expedition_1_3,
		Expedition_1_4,
		Expedition_2_1,
		Expedition_2_2,
		Expedition_2_3,
		Expedition_2_4,
		Expedition_3_1,
		Expedition_3_2,
		Expedition_4_1,
		Expedition_4_2,
		Expedition_5_1,
		Expedition_5_2,
		Expedition_5_3,
		Expedition_5_4,
		Expedition_5_5,
		Expedition_6_1,
		Expedition_6_2,
		Expedition_7_1,
		Expedition_7_2,
		Expedition_8_1,
		Expedition_9_1,
		Expedition_9_2,
		Expedition_10_1,
		Expedition_10_2,
		Expedition_10_3,
		Expedition_11_1,
		Expedition_12_1,
		Expedition_13_1,
		Expedition_14_1,
		Expedition_14_2,
		Expedition_15_1,

		Hub_FirstRevive_1,
		Hub_FirstRevive_2,
		Hub_FirstRevive_3,
		Hub_AcquiredComputer_1,
		Hub_AcquiredComputer_2,
		Hub_AcquiredComputer_3,
		Hub_AcquiredComputer_4,
		Hub_InstalledComputer_1,
		Hub_InstalledComputer_2,
		Hub_InstalledComputer_3,
		Hub_Boss1_1,
		Hub_Boss1_2,
		Hub_Boss2_1,
		Hub_Boss2_2,
		Hub_Boss3_1,
		Hub_Boss3_2,
		Hub_Boss4_1,
		Hub_Boss4_2,
		Hub_Boss5_1,
		Hub_Boss5_2,
		Hub_Boss5_3,

		Message_Challenge,
		Message_Challenge_Yes,
		Message_Challenge_No,

		Ending_Choice,
		Ending_Choice1,
		Ending_Choice2,

		Hub_NoGreed1,
		Hub_NoGreed2,
		Help_NoGreed1,
		Help_NoGreed2,
		Merchant2_NoGreed1,
		Merchant2_NoGreed2,
		Merchant2_NoGreed3,
		Merchant2_NoGreed4,
		Merchant3_NoGreed1,
		Merchant3_NoGreed2,

		Hub_Ending1,
		Hub_Ending2,
		Hub_Ending3,
		Hub_Ending4,
		Merchant_Ending1,
		Merchant_Ending2,
		Merchant_Ending3,
		Merchant_Ending4,

		Hub_World2_1,
		Hub_World2_2,
		Hub_World3_1,
		Hub_World3_2,
		Hub_World4_1,
		Hub_World4_2,
		Hub_World5_1,
		Hub_World5_2,
		Hub_World6_1,
		Hub_World6_2,

		Help_AboutGreed1,
		Help_AboutGreed2,

		Merchant2_Intro1,
		Merchant2_Intro2,
		Merchant2_Intro3,
		Merchant2_Intro4,
		Merchant2_Intro5,

		Merchant2_Random1,
		Merchant2_Random2,
		Merchant2_Random3,
		Merchant2_Random4,
		Merchant2_Random5,
		Merchant2_Random6,

		Merchant3_Intro1,
		Merchant3_Intro2,
		Merchant3_Intro3,
		Merchant3_Intro4,
		Merchant3_Intro5,
		Merchant3_Intro6,

		Merchant3_Random1,
		Merchant3_Random2,
		Merchant3_Random3,
		Merchant3_Random4,
		Merchant3_Random5,
		Merchant3_Random6,

		MerchantSubstitute_Intro,

		Message_StelaContinue,
		Messsage_StelaUnderstand,

		Message_Stela1,
		Message_Stela2,
		Message_Stela3,
		Message_Stela4,
		Message_Stela5,

		Hub_Stela1_1,
		Hub_Stela1_2,
		Hub_Stela2_1,
		Hub_Stela3_1,
		Hub_Stela4_1,
		Hub_Stela4_2,
		Hub_Stela5_1,
		Hub_Stela5_2,
		Hub_Stela5_3,

		Merchant_Revelation1,
		Merchant_Revelation2,
		Merchant_Revelation3,
		Merchant_Revelation4,
		Merchant_Revelation5,
		Merchant_Revelation6,

		Merchant_Fight1,
		Merchant_Comeback1,
		Merchant_Comeback2,
		Merchant_Comeback3,

		EndingA_1,
		EndingA_2,

		EndingB_1,
		EndingB_2,

		EndingC_1,
		EndingC_2,

		Message_Judgment_ChoiceA,
		Message_Judgment_ChoiceB,

		Message_Truth1,
		Message_Truth2,
		Message_Truth_YES,
		Message_Truth_NO,

		Message_Truth_ChoiceA,
		Message_Truth_ChoiceB,

		Source_Message,
		Source_Yes,
		Source_No,
		Source_NotEnough,
		Source_Enough,

		Hub_Cancel,

		/// <summary>
		/// Count equals the number of members above it, because values start at 0 with no gaps; it
		/// has to stay last for that to hold.
		/// </summary>
		Count
	}
}
