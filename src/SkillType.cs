using System;

namespace ScourgeBringer
{
    /// <summary>
    /// /!\ change SkillIconConverter to update /!\
    /// </summary>
    [Flags]
    enum SkillType : ulong
    {
        /// <summary>
        /// Each skill is one bit, and the trailing number n means 1 &lt;&lt; (n-1); for example, 13
        /// gives 4096.
        /// </summary>
        None                = 0,

        GroundPound         = 1,   //1
        LightningTravel     = 2,   //2
        Combo               = 4,   //3

        GyroscopicCompass   = 8,   //4
        StartingPackage     = 16,  //5
        DeepBreath          = 32,  //6
        DeadlyCombo         = 64,  //7
        SuperFury           = 128, //8

        LivingDangerously   = 256, //9
        LethalClub          = 512, //10
        StrikingSmash       = 1024,//11
        SmashDash           = 2048,//12
        ExtremeTorque       = 4096,//13

        ManualOverride      = 8192, //14
        DyingHard           = 16384,//15
        ChargingFury        = 32768,//16
        OakSkin             = 65536,//17
        Resilient           = 131072,//18

        DirtyBarry          = 262144,    //19
        ChainDash           = 524288,//20
        Crystallization     = 1048576,   //21
        Bet                 = 2097152,   //22
        Concussion          = 4194304,   //23

        PersistantBlessing  = 8388608,   //24
        RoundTripSlap       = 16777216,  //25
        LetsRoll            = 33554432,  //26
        Accursed            = 67108864,  //27
        Ascension           = 134217728, //28

        DeepUnderstanding   = 268435456, //29

        /// <summary>
        /// Count is itself bit 30, 1 &lt;&lt; 29, so Count-1 masks bits 1 to 29 and leaves out
        /// RainingBlood.
        /// </summary>
        Count               = 536870912, //30

        /// <summary>
        /// Set to 1 &lt;&lt; 30, above Count.
        /// </summary>
        RainingBlood        = 1073741824, //31
        /// <summary>
        /// The combo branch's skills, above the 32 bits the tree's icons use
        /// </summary>
        Fury                = 1UL << 32,
        LivingBoomerang     = 1UL << 33,
        Blast               = 1UL << 34,
        LongBlast           = 1UL << 35,
        LethalBlast         = 1UL << 36,
        /// <summary>
        /// Lowest bit of a three-bit field (bits 38 to 40) that holds a length, not a skill
        /// </summary>
        MaxLength           = 1UL << 37,
    }
}
