/*
 * Names each platform message, from sign-in prompts and save dialogs to achievement, rich presence
 * and trophy texts, by a number that starts at 0 and rises by one per member. No member has an
 * explicit value, so adding or moving one shifts the number of every member after it.
 */
namespace ScourgeBringer
{
    enum PlatformsString
    {
        XBOX_WELCOME,

        XBOX_SWITCHPROFILE,
        XBOX_CANCELEDSIGNIN,
        XBOX_SIGNIN,

        XBOX_CONTINUE,
        XBOX_SIGNEDOUT,

        XBOX_RETURNTOTITLE,
        XBOX_TRIAL,

        PREVIEW_THANK,

        DISCLAIMER_PROCEED,

        XBOX_GAMEPREVIEW,

        STEAM_EARLYACCESS,
        PLEASE_WAIT,

        XBOX_ONE_SIGNEDOUT,
        XBOX_ONE_PROGRESS,

        NEW_SAVE,
        NEW_SAVE_YES,
        NEW_SAVE_NO,

        DIFFICULTY_NEW,
        DIFFICULTY_EXISTING,
        DIFFICULTY_YES,

        /// <summary>
        /// Achievements come as NAME then DESC pairs starting at 21, so NAME_n is 19 + 2n and
        /// DESC_n is one above it: NAME_1 is 21, NAME_42 is 103 and DESC_42 is 104.
        /// </summary>
        ACHIEVEMENTS_NAME_1,
        ACHIEVEMENTS_DESC_1,
        ACHIEVEMENTS_NAME_2,
        ACHIEVEMENTS_DESC_2,
        ACHIEVEMENTS_NAME_3,
        ACHIEVEMENTS_DESC_3,
        ACHIEVEMENTS_NAME_4,
        ACHIEVEMENTS_DESC_4,
        ACHIEVEMENTS_NAME_5,
        ACHIEVEMENTS_DESC_5,
        ACHIEVEMENTS_NAME_6,
        ACHIEVEMENTS_DESC_6,
        ACHIEVEMENTS_NAME_7,
        ACHIEVEMENTS_DESC_7,
        ACHIEVEMENTS_NAME_8,
        ACHIEVEMENTS_DESC_8,
        ACHIEVEMENTS_NAME_9,
        ACHIEVEMENTS_DESC_9,
        ACHIEVEMENTS_NAME_10,
        ACHIEVEMENTS_DESC_10,
        ACHIEVEMENTS_NAME_11,
        ACHIEVEMENTS_DESC_11,
        ACHIEVEMENTS_NAME_12,
        ACHIEVEMENTS_DESC_12,
        ACHIEVEMENTS_NAME_13,
        ACHIEVEMENTS_DESC_13,
        ACHIEVEMENTS_NAME_14,
        ACHIEVEMENTS_DESC_14,
        ACHIEVEMENTS_NAME_15,
        ACHIEVEMENTS_DESC_15,
        ACHIEVEMENTS_NAME_16,
        ACHIEVEMENTS_DESC_16,
        ACHIEVEMENTS_NAME_17,
        ACHIEVEMENTS_DESC_17,
        ACHIEVEMENTS_NAME_18,
        ACHIEVEMENTS_DESC_18,
        ACHIEVEMENTS_NAME_19,
        ACHIEVEMENTS_DESC_19,
        ACHIEVEMENTS_NAME_20,
        ACHIEVEMENTS_DESC_20,
        ACHIEVEMENTS_NAME_21,
        ACHIEVEMENTS_DESC_21,
        ACHIEVEMENTS_NAME_22,
        ACHIEVEMENTS_DESC_22,
        ACHIEVEMENTS_NAME_23,
        ACHIEVEMENTS_DESC_23,
        ACHIEVEMENTS_NAME_24,
        ACHIEVEMENTS_DESC_24,
        ACHIEVEMENTS_NAME_25,
        ACHIEVEMENTS_DESC_25,
        ACHIEVEMENTS_NAME_26,
        ACHIEVEMENTS_DESC_26,
        ACHIEVEMENTS_NAME_27,
        ACHIEVEMENTS_DESC_27,
        ACHIEVEMENTS_NAME_28,
        ACHIEVEMENTS_DESC_28,
        ACHIEVEMENTS_NAME_29,
        ACHIEVEMENTS_DESC_29,
        ACHIEVEMENTS_NAME_30,
        ACHIEVEMENTS_DESC_30,
        ACHIEVEMENTS_NAME_31,
        ACHIEVEMENTS_DESC_31,
        ACHIEVEMENTS_NAME_32,
        ACHIEVEMENTS_DESC_32,
        ACHIEVEMENTS_NAME_33,
        ACHIEVEMENTS_DESC_33,
        ACHIEVEMENTS_NAME_34,
        ACHIEVEMENTS_DESC_34,
        ACHIEVEMENTS_NAME_35,
        ACHIEVEMENTS_DESC_35,
        ACHIEVEMENTS_NAME_36,
        ACHIEVEMENTS_DESC_36,
        ACHIEVEMENTS_NAME_37,
        ACHIEVEMENTS_DESC_37,
        ACHIEVEMENTS_NAME_38,
        ACHIEVEMENTS_DESC_38,
        ACHIEVEMENTS_NAME_39,
        ACHIEVEMENTS_DESC_39,
        ACHIEVEMENTS_NAME_40,
        ACHIEVEMENTS_DESC_40,
        ACHIEVEMENTS_NAME_41,
        ACHIEVEMENTS_DESC_41,
        ACHIEVEMENTS_NAME_42,
        ACHIEVEMENTS_DESC_42,

        /// <summary>
        /// These nine entries, 105 to 113, follow the order of the RichPresence enum, so each one
        /// is 105 plus the matching RichPresence value: InWorld3 is 4, which gives
        /// RICHPRESENCE_INWORLD3 at 109.
        /// </summary>
        RICHPRESENCE_INMAINMENU,
        RICHPRESENCE_INHUB,
        RICHPRESENCE_INWORLD1,
        RICHPRESENCE_INWORLD2,
        RICHPRESENCE_INWORLD3,
        RICHPRESENCE_INWORLD4,
        RICHPRESENCE_INWORLD5,
        RICHPRESENCE_INWORLD6,
        RICHPRESENCE_TUTORIAL,

        /// <summary>
        /// The trophy texts take 114 to 117.
        /// </summary>
        TROPHY_PLATINIUM_NAME,
        TROPHY_PLATINIUM_DESC,
        TROPHY_SET_NAME,
        TROPHY_SET_DESC,

        /// <summary>
        /// The eleven PlayStation save messages run from 118 to 128.
        /// </summary>
        PLAYSTATION_SAVE_ERROR,
        PLAYSTATION_SAVE_SPACE,
        PLAYSTATION_SAVE_FREE,
        PLAYSTATION_NO_PROGRESS,
        PLAYSTATION_LOAD_CORRUPT,
        PLAYSTATION_SAVE_CORRUPT,
        PLAYSTATION_RETRY_FAILED,
        PLAYSTATION_TRY_BACKUP,
        PLAYSTATION_NO_BACKUP,
        PLAYSTATION_NEW_SAVE,
        PLAYSTATION_RETRY_SAVE,

        /// <summary>
        /// This touch variant sits at 129, far from DISCLAIMER_PROCEED at 9, so the two numbers are
        /// not adjacent.
        /// </summary>
        DISCLAIMER_PROCEED_TOUCH,

        CLOUD_SAVE_DIFFER,
        CLOUD_SAVE_CLOUD,
        CLOUD_SAVE_LOCAL,

        PLAYSTORE_FAILED,

        /// <summary>
        /// Count is 134, the number of members before it, for as long as it stays last.
        /// </summary>
        Count
    }
}
