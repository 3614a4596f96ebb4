/*
 * Gives each sound name its own constant whose value is the SoundEvent cue that plays it, grouped
 * by cue. Because the constants are const, every use compiles straight to its enum value. Names
 * that share a cue therefore cannot be told apart at run time, and a name's trailing number has no
 * effect on which sound plays. Changing what a name plays means changing its right-hand value
 * here. Adding a name means declaring another constant with the cue it should use.
 */
namespace ScourgeBringer {
  /// <summary>
  /// The trap sounds SpecialTileProperties names, each on the trap cue of SoundEvent that plays it:
  /// charge-ups trigger, shots attack, impacts play the trap's back cue, the grind loop is the gas
  /// trap, and the click is no sound.
  /// </summary>
  internal static class SoundEvents {
    /// <summary>
    /// The only name mapped to SoundEvent.None.
    /// </summary>
    public const SoundEvent hud_click_02 = SoundEvent.None;
    /// <summary>
    /// These fourteen shot names, through the last canopy shot, all share PropSpikeTrapAttack and
    /// therefore play one identical cue.
    /// </summary>
    public const SoundEvent platform_cockpit_shoot_01 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent platform_link_shoot_01 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent platform_shoot_01 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent platform_shoot_02 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent platform_shoot_03 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_canopy_shot_01 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_canopy_shot_02 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_canopy_shot_03 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_canopy_shot_04 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_canopy_shot_05 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_canopy_shot_06 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_canopy_shot_07 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_canopy_shot_08 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_canopy_shot_09 = SoundEvent.PropSpikeTrapAttack;
    /// <summary>
    /// The thirty-seven charge-up names from here to the next group all share PropSpikeTrapTrigger.
    /// Their numbers are part of the identifiers only; this class uses them for no ordering or
    /// value.
    /// </summary>
    public const SoundEvent weapon_window_chargeUp_10 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_11 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_12 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_13 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_14 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_15 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_16 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_17 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_19 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_20 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_40 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_41 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_43 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_44 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_45 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_46 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_47 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_49 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_50 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_51 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_52 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_54 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_55 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_56 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_57 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_58 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_59 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_60 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_61 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_62 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_63 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_64 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_65 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_66 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_67 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_70 = SoundEvent.PropSpikeTrapTrigger;
    public const SoundEvent weapon_window_chargeUp_71 = SoundEvent.PropSpikeTrapTrigger;
    /// <summary>
    /// These seven charged-shot names return to PropSpikeTrapAttack, the same cue as the plain
    /// shots above.
    /// </summary>
    public const SoundEvent weapon_window_charge_shot_01 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_charge_shot_security_s10_01 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_charge_shot_security_s12_01 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_charge_shot_security_s6_01 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_charge_shot_shield_weak_01 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_charge_survival_vulcanon_01 = SoundEvent.PropSpikeTrapAttack;
    public const SoundEvent weapon_window_charge_survival_vulcanon_03 = SoundEvent.PropSpikeTrapAttack;
    /// <summary>
    /// All eight impact names map to PropSpikeTrapBack, whatever their suffix.
    /// </summary>
    public const SoundEvent weapon_window_impact_cph_1 = SoundEvent.PropSpikeTrapBack;
    public const SoundEvent weapon_window_impact_ftl_1 = SoundEvent.PropSpikeTrapBack;
    public const SoundEvent weapon_window_impact_giatec_1 = SoundEvent.PropSpikeTrapBack;
    public const SoundEvent weapon_window_impact_hpe_1 = SoundEvent.PropSpikeTrapBack;
    public const SoundEvent weapon_window_impact_lso_1 = SoundEvent.PropSpikeTrapBack;
    public const SoundEvent weapon_window_impact_others_1 = SoundEvent.PropSpikeTrapBack;
    public const SoundEvent weapon_window_impact_s10_1 = SoundEvent.PropSpikeTrapBack;
    public const SoundEvent weapon_window_impact_s11_1 = SoundEvent.PropSpikeTrapBack;
    /// <summary>
    /// The only name on PropsGasTrap; every other name apart from the None entry uses one of the
    /// three PropSpikeTrap cues.
    /// </summary>
    public const SoundEvent weapon_window_sissors_grind_loop = SoundEvent.PropsGasTrap;
  }
}
