/*
 * Names the skill texts by number from 0: one NAME and DESCRIPTION pair per skill, then four
 * entries for each post-game element. No member has an explicit value, so inserting one moves
 * every later number.
 */
namespace ScourgeBringer
{
    enum SkillsString
    {
        //change in SkillsTree.ToName too

        GroundPound_NAME,
        /// <summary>
        /// The pairs follow the bit order of SkillType, so a skill at bit k (value 1 &lt;&lt; k)
        /// has its NAME at 2k and its DESCRIPTION at 2k + 1: Combo, bit 2, gives 4 and 5, and
        /// DeepUnderstanding, bit 28, gives 56 and 57.
        /// </summary>
        GroundPound_DESCRIPTION,
        LightningTravel_NAME,
        LightningTravel_DESCRIPTION,
        Combo_NAME,
        Combo_DESCRIPTION,

        GyroscopicCompass_NAME,
        GyroscopicCompass_DESCRIPTION,
        StartingPackage_NAME,
        StartingPackage_DESCRIPTION,
        DeepBreath_NAME,
        DeepBreath_DESCRIPTION,
        DeadlyCombo_NAME,
        DeadlyCombo_DESCRIPTION,
        SuperFury_NAME,
        SuperFury_DESCRIPTION,

        LivingDangerously_NAME,
        LivingDangerously_DESCRIPTION,
        LethalClub_NAME,
        LethalClub_DESCRIPTION,
        StrikingSmash_NAME,
        StrikingSmash_DESCRIPTION,
        SmashDash_NAME,
        SmashDash_DESCRIPTION,
        ExtremeTorque_NAME,
        ExtremeTorque_DESCRIPTION,

        ManualOverride_NAME,
        ManualOverride_DESCRIPTION,
        DyingHard_NAME,
        DyingHard_DESCRIPTION,
        ChargingFury_NAME,
        ChargingFury_DESCRIPTION,
        OakSkin_NAME,
        OakSkin_DESCRIPTION,
        Resilient_NAME,
        Resilient_DESCRIPTION,

        DirtyBarry_NAME,
        DirtyBarry_DESCRIPTION,
        ChainDash_NAME,
        ChainDash_DESCRIPTION,
        Crystallization_NAME,
        Crystallization_DESCRIPTION,
        Bet_NAME,
        Bet_DESCRIPTION,
        Concussion_NAME,
        Concussion_DESCRIPTION,

        PersistantBlessing_NAME,
        PersistantBlessing_DESCRIPTION,
        RoundTripSlap_NAME,
        RoundTripSlap_DESCRIPTION,
        LetsRoll_NAME,
        LetsRoll_DESCRIPTION,
        Accursed_NAME,
        Accursed_DESCRIPTION,
        Ascension_NAME,
        Ascension_DESCRIPTION,

        DeepUnderstanding_NAME,
        DeepUnderstanding_DESCRIPTION,

        /// <summary>
        /// RainingBlood sits at 58 and 59, not 60, because the bit 29 of SkillType.Count has no
        /// pair, so the 2k rule ends before it.
        /// </summary>
        RainingBlood_NAME,
        RainingBlood_DESCRIPTION,

        /// <summary>
        /// The post-game groups follow the order of RootElementType, four entries each starting at
        /// 60, so an element with value r starts at 60 + 4r: Money (2) gives PostGameMoney_NAME at
        /// 68, and FloorChallenge (10) starts at 100.
        /// </summary>
        PostGameWorld6_NAME,
        PostGameWorld6_DESCRIPTION,
        PostGameWorld6_DESCRIPTION1,
        PostGameWorld6_DESCRIPTION2,
        PostGameDifficulty_NAME,
        PostGameDifficulty_DESCRIPTION,
        PostGameDifficulty_DESCRIPTION1,
        PostGameDifficulty_DESCRIPTION2,
        PostGameMoney_NAME,
        PostGameMoney_DESCRIPTION,
        PostGameMoney_DESCRIPTION1,
        PostGameMoney_DESCRIPTION2,
        PostGameEnemy_NAME,
        PostGameEnemy_DESCRIPTION,
        PostGameEnemy_DESCRIPTION1,
        PostGameEnemy_DESCRIPTION2,
        PostGameRooms_NAME,
        PostGameRooms_DESCRIPTION,
        PostGameRooms_DESCRIPTION1,
        PostGameRooms_DESCRIPTION2,
        PostGameMaxHP_NAME,
        PostGameMaxHP_DESCRIPTION,
        PostGameMaxHP_DESCRIPTION1,
        PostGameMaxHP_DESCRIPTION2,
        PostGameHP_NAME,
        PostGameHP_DESCRIPTION,
        PostGameHP_DESCRIPTION1,
        PostGameHP_DESCRIPTION2,
        PostGameDamageChallenge_NAME,
        PostGameDamageChallenge_DESCRIPTION,
        PostGameDamageChallenge_DESCRIPTION1,
        PostGameDamageChallenge_DESCRIPTION2,
        PostGameWaveChallenge_NAME,
        PostGameWaveChallenge_DESCRIPTION,
        PostGameWaveChallenge_DESCRIPTION1,
        PostGameWaveChallenge_DESCRIPTION2,
        PostGameTrapChallenge_NAME,
        PostGameTrapChallenge_DESCRIPTION,
        PostGameTrapChallenge_DESCRIPTION1,
        PostGameTrapChallenge_DESCRIPTION2,
        PostGameFloorChallenge_NAME,
        PostGameFloorChallenge_DESCRIPTION,
        PostGameFloorChallenge_DESCRIPTION1,
        PostGameFloorChallenge_DESCRIPTION2,

        /// <summary>
        /// Count is 104 for as long as it stays last.
        /// </summary>
        Count
    }
}
