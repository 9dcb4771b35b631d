/*
 * Declares the mod's user-editable options as one global MCM settings class. Each attributed
 * property becomes a checkbox or an integer slider in the in-game options menu, grouped by attack
 * type, and its value is saved as JSON. Every weapon and shield group has the same shape: an
 * enable toggle plus success, critical-success and critical-failure percentages. The kick group
 * also has damage values. The class holds only defaults and menu metadata, and every property is
 * marked as taking effect without a restart.
 */
using MCM.Abstractions.Attributes;
using MCM.Abstractions.Attributes.v2;
using MCM.Abstractions.Base.Global;

/// <summary>
/// Passing the class itself as the type argument makes this a single game-wide settings object
/// rather than per-save settings. MCM builds the menu from the attributes below by reflection, and
/// readers reach the values through the instance the base class exposes.
/// </summary>
class UAASettings : AttributeGlobalSettings<UAASettings>
{
	/// <summary>
	/// Key that MCM uses to tell this settings set apart from other mods' settings. Renaming it, or
	/// FolderName, separates the class from values saved under the old name, so the defaults below
	/// would apply again.
	/// </summary>
	public override string Id => "UAA";
	/// <summary>
	/// Title shown for this mod's page in the MCM options menu.
	/// </summary>
	public override string DisplayName => "Useful Alternative Attacks";
	/// <summary>
	/// Name of the folder MCM stores the saved values in; here it is the same string as Id.
	/// </summary>
	public override string FolderName => "UAA";
	/// <summary>
	/// Selects JSON as the on-disk format for the saved values.
	/// </summary>
	public override string FormatType => "json";

	#region General
	/// <summary>
	/// These toggles apply across all attack types rather than to one group. Order is 1 on every
	/// property in the class, so Order gives no ranking within a group.
	/// </summary>
	[SettingPropertyBool("Enable Info Messages", Order = 1, RequireRestart = false, HintText = "If checked information messages are displayed regarding success/failures.")]
	[SettingPropertyGroup("General")]
	public bool EnableInformationMessages { get; set; } = true;

    /// <summary>
    /// Off by default, unlike the information toggle above; it is the only boolean in the class
    /// that starts unchecked.
    /// </summary>
    [SettingPropertyBool("Enable Debug Messages", Order = 1, RequireRestart = false, HintText = "If checked debugging messages are displayed regarding rolls.")]
    [SettingPropertyGroup("General")]
    public bool EnableDebugMessages { get; set; } = false;

    /// <summary>
    /// Per its hint, this compares the athletics of the player and the opponent and gives the
    /// higher one an advantage on the hit roll. The comparison itself is not done in this class;
    /// this only stores the switch.
    /// </summary>
    [SettingPropertyBool("Enable Skill Check Advantage", Order = 1, RequireRestart = false, HintText = "If checked the players atlethics is compared against the enemies and the higher one gets an advantage on the the hit roll")]
    [SettingPropertyGroup("General")]
    public bool EnableSkillCheckAdvantage { get; set; } = true;
    #endregion

    #region Kick
    /// <summary>
    /// Master switch for the kick group. The chance and damage values below keep their stored
    /// numbers whether or not this is checked, so unchecking and rechecking it restores the
    /// previous tuning.
    /// </summary>
    [SettingPropertyBool("Enable Kick Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no kick changes  are applied.")]
	[SettingPropertyGroup("Kick")]
	public bool EnableKickChanges { get; set; } = true;

	/// <summary>
	/// Kick properties are named in lower camel case, unlike the other groups, so code reading them
	/// must use exactly these names. The property name also keys the saved JSON value. The slider
	/// is bounded to 0–100, and the "0" format shows a whole number with no unit.
	/// </summary>
	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("Kick/Probability")]
	public int kickSuccessChance { get; set; } = 75;

	/// <summary>
	/// If the rolls are chained as the hint describes, this is a share of successes, not of all
	/// attempts. With the defaults 75 and 10, about 0.75 × 0.10 = 7.5% of kicks would be critical.
	/// </summary>
	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("Kick/Probability")]
	public int kickCritSuccessChance { get; set; } = 10;

	/// <summary>
	/// Read the same way, this applies only to the 25% of kicks that fail by default. That gives
	/// 0.25 × 0.10 = 2.5% critical failures, leaving 67.5% plain successes and 22.5% plain
	/// failures.
	/// </summary>
	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("Kick/Probability")]
	public int kickCritFailureChance { get; set; } = 10;

	/// <summary>
	/// Upper end of the normal kick damage; the "0 HP" format labels the slider value as hit
	/// points. It is bounded to 0–100 on its own, independently of the minimum below.
	/// </summary>
	[SettingPropertyInteger("Success Damage max damage", 0, 100, "0 HP", Order = 1, RequireRestart = false, HintText = "The success damage max value")]
	[SettingPropertyGroup("Kick/Damage")]
	public int kickSuccessMaxDamage { get; set; } = 10;

	/// <summary>
	/// Lower end of the same range; with the defaults, normal kick damage spans 5 to 10 HP.
	/// </summary>
	[SettingPropertyInteger("Success Damage min damage ", 0, 100, "0 HP", Order = 1, RequireRestart = false, HintText = "The success damage min value")]
	[SettingPropertyGroup("Kick/Damage")]
	public int kickSuccessMinDamage { get; set; } = 5;

	/// <summary>
	/// Extra damage for a critical kick. If it is added on top of a normal damage value, the
	/// defaults give 5 + 5 = 10 up to 10 + 5 = 15 HP. Only the kick group has damage sliders in
	/// this class.
	/// </summary>
	[SettingPropertyInteger("Crit Success Damage bonus damage", 0, 100, "0 HP", Order = 1, RequireRestart = false, HintText = "The crit success bonus damage. ")]
	[SettingPropertyGroup("Kick/Damage")]
	public int kickCritSuccessBonusDamage { get; set; } = 5;
    #endregion

    #region Dagger
    /// <summary>
    /// The dagger group has the kick's toggle and three percentages but no damage settings, so
    /// dagger damage is not tuned here.
    /// </summary>
    [SettingPropertyBool("Enable Dagger Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no dagger changes  are applied.")]
	[SettingPropertyGroup("Dagger")]
	public bool EnableDaggerChanges { get; set; } = true;

	/// <summary>
	/// The group path "Dagger/Probability" nests this slider in a Probability subgroup under
	/// Dagger, with the slash acting as MCM's group separator. Every chance property in the class
	/// uses the same 0–100 whole-number slider.
	/// </summary>
	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("Dagger/Probability")]
	public int DaggerSuccessChance { get; set; } = 75;

	/// <summary>
	/// The dagger defaults repeat the kick's 75/10/10, so chained rolls would again give about 7.5%
	/// critical successes.
	/// </summary>
	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("Dagger/Probability")]
	public int DaggerCritSuccessChance { get; set; } = 10;

	/// <summary>
	/// Likewise 0.25 × 0.10 = 2.5% critical failures with the defaults.
	/// </summary>
	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("Dagger/Probability")]
	public int DaggerCritFailureChance { get; set; } = 10;
    #endregion

    #region One Handed Sword
    /// <summary>
    /// Every group toggle in the class, including this one, starts checked.
    /// </summary>
    [SettingPropertyBool("Enable One Handed Sword Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no one handed sword changes  are applied.")]
	[SettingPropertyGroup("One Handed Sword")]
	public bool EnableOneHandSwordChanges { get; set; } = true;

	/// <summary>
	/// With 80 here and the 5 below, chained rolls would give 0.80 × 0.05 = 4% critical successes
	/// and 0.20 × 0.10 = 2% critical failures.
	/// </summary>
	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("One Handed Sword/Probability")]
	public int OneHandSwordSuccessChance { get; set; } = 80;

	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("One Handed Sword/Probability")]
	public int OneHandSwordCritSuccessChance { get; set; } = 5;

	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("One Handed Sword/Probability")]
	public int OneHandSwordCritFailureChance { get; set; } = 10;
    #endregion

    #region One Handed Axe
    /// <summary>
    /// The one-handed axe keeps the dagger's 75 base chance but raises the critical chance.
    /// </summary>
    [SettingPropertyBool("Enable One Handed Axe Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no one handed axe changes  are applied.")]
	[SettingPropertyGroup("One Handed Axe")]
	public bool EnableOneHandAxeChanges { get; set; } = true;

	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("One Handed Axe/Probability")]
	public int OneHandAxeSuccessChance { get; set; } = 75;

	/// <summary>
	/// 18 is the only default in the class that is not a multiple of 5; chained with 75, it gives
	/// 0.75 × 0.18 = 13.5% critical successes.
	/// </summary>
	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("One Handed Axe/Probability")]
	public int OneHandAxeCritSuccessChance { get; set; } = 18;

	/// <summary>
	/// On the 25% of failed rolls, this default yields 2.5% critical failures overall.
	/// </summary>
	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("One Handed Axe/Probability")]
	public int OneHandAxeCritFailureChance { get; set; } = 10;
    #endregion

    #region One Handed Mace
    [SettingPropertyBool("Enable One Handed Mace Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no one handed mace changes  are applied.")]
	[SettingPropertyGroup("One Handed Mace")]
	public bool EnableOneHandMaceChanges { get; set; } = true;

	/// <summary>
	/// With this 80 and the 10 and 5 below, chained rolls would give 8% critical successes and 0.20
	/// × 0.05 = 1% critical failures.
	/// </summary>
	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("One Handed Mace/Probability")]
	public int OneHandMaceSuccessChance { get; set; } = 80;

	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("One Handed Mace/Probability")]
	public int OneHandMaceCritSuccessChance { get; set; } = 10;

	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("One Handed Mace/Probability")]
	public int OneHandMaceCritFailureChance { get; set; } = 5;
    #endregion

    #region Two Handed Sword
    [SettingPropertyBool("Enable Two Handed Sword Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no two handed sword changes  are applied.")]
	[SettingPropertyGroup("Two Handed Sword")]
	public bool EnableTwoHandSwordChanges { get; set; } = true;

	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("Two Handed Sword/Probability")]
	public int TwoHandSwordSuccessChance { get; set; } = 80;

	/// <summary>
	/// The two-handed defaults raise the critical chance sharply. Here 0.80 × 0.50 = 40% of attacks
	/// would be critical successes, against 4% for the one-handed sword.
	/// </summary>
	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("Two Handed Sword/Probability")]
	public int TwoHandSwordCritSuccessChance { get; set; } = 50;

	/// <summary>
	/// 0.20 × 0.10 = 2% critical failures with the defaults.
	/// </summary>
	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("Two Handed Sword/Probability")]
	public int TwoHandSwordCritFailureChance { get; set; } = 10;
    #endregion

    #region Two Handed Axe
    [SettingPropertyBool("Enable Two Handed Axe Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no two handed axe changes  are applied.")]
	[SettingPropertyGroup("Two Handed Axe")]
	public bool EnableTwoHandAxeChanges { get; set; } = true;

	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("Two Handed Axe/Probability")]
	public int TwoHandAxeSuccessChance { get; set; } = 80;

	/// <summary>
	/// Chained with the 80 success chance, this gives 0.80 × 0.60 = 48%, the highest default
	/// critical-success share in the class; the 5 below gives 1% critical failures.
	/// </summary>
	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("Two Handed Axe/Probability")]
	public int TwoHandAxeCritSuccessChance { get; set; } = 60;

	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("Two Handed Axe/Probability")]
	public int TwoHandAxeCritFailureChance { get; set; } = 5;
    #endregion

    #region Two Handed Mace
    [SettingPropertyBool("Enable Two Handed Mace Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no two handed mace changes  are applied.")]
	[SettingPropertyGroup("Two Handed Mace")]
	public bool EnableTwoHandMaceChanges { get; set; } = true;

	/// <summary>
	/// The base chance drops to 50 here. Chained with the 60 below, that gives 30% critical
	/// successes, 20% plain successes, 5% critical failures and 45% plain failures.
	/// </summary>
	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("Two Handed Mace/Probability")]
	public int TwoHandMaceSuccessChance { get; set; } = 50;

	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("Two Handed Mace/Probability")]
	public int TwoHandMaceCritSuccessChance { get; set; } = 60;

	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("Two Handed Mace/Probability")]
	public int TwoHandMaceCritFailureChance { get; set; } = 10;
    #endregion

    #region Two Handed Spear
    [SettingPropertyBool("Enable Two Handed Spear Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no two handed spear changes  are applied.")]
	[SettingPropertyGroup("Two Handed Spear")]
	public bool EnableTwoHandSpearChanges { get; set; } = true;

	/// <summary>
	/// The two-handed spear defaults match the two-handed mace, 50/60/10, so the same 30% and 5%
	/// shares follow.
	/// </summary>
	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("Two Handed Spear/Probability")]
	public int TwoHandSpearSuccessChance { get; set; } = 50;

	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("Two Handed Spear/Probability")]
	public int TwoHandSpearCritSuccessChance { get; set; } = 60;

	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("Two Handed Spear/Probability")]
	public int TwoHandSpearCritFailureChance { get; set; } = 10;
    #endregion

    #region One Handed Spear
    [SettingPropertyBool("Enable One Handed Spear Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no two handed spear changes  are applied.")]
	[SettingPropertyGroup("One Handed Spear")]
	public bool EnableOneHandSpearChanges { get; set; } = true;

	/// <summary>
	/// With 80/5/5, chained rolls would give 4% critical successes and 1% critical failures, the
	/// same as the small shield further down.
	/// </summary>
	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("One Handed Spear/Probability")]
	public int OneHandSpearSuccessChance { get; set; } = 80;

	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("One Handed Spear/Probability")]
	public int OneHandSpearCritSuccessChance { get; set; } = 5;

	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("One Handed Spear/Probability")]
	public int OneHandSpearCritFailureChance { get; set; } = 5;
    #endregion

    #region Large Shield
    [SettingPropertyBool("Enable Large Shield Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no large shield changes  are applied.")]
	[SettingPropertyGroup("Large Shield")]
	public bool EnableLargeShieldChanges { get; set; } = true;

	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("Large Shield/Probability")]
	public int LargeShieldSuccessChance { get; set; } = 80;

	/// <summary>
	/// The large shield's 40 sits between the one-handed and two-handed critical defaults; with 80
	/// success, it gives 32% critical successes.
	/// </summary>
	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("Large Shield/Probability")]
	public int LargeShieldCritSuccessChance { get; set; } = 40;

	/// <summary>
	/// 0.20 × 0.05 = 1% critical failures with the defaults.
	/// </summary>
	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("Large Shield/Probability")]
	public int LargeShieldCritFailureChance { get; set; } = 5;
	#endregion

	#region Small Shield
	[SettingPropertyBool("Enable Small Shield Changes", Order = 1, RequireRestart = false, HintText = "If unchecked no small shield changes  are applied.")]
	[SettingPropertyGroup("Small Shield")]
	public bool EnableSmallShieldChanges { get; set; } = true;

	/// <summary>
	/// The small shield's defaults, 80/5/5, are identical to the one-handed spear's.
	/// </summary>
	[SettingPropertyInteger("Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The success chance as percent value between 0 and 100.")]
	[SettingPropertyGroup("Small Shield/Probability")]
	public int SmallShieldSuccessChance { get; set; } = 80;

	[SettingPropertyInteger("Critical Success Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical success chance as percent value between 0 and 100. This is rolled after a regular successful roll")]
	[SettingPropertyGroup("Small Shield/Probability")]
	public int SmallShieldCritSuccessChance { get; set; } = 5;

	/// <summary>
	/// This is the last property. A new group would follow the same pattern: a boolean toggle in
	/// its own group and 0–100 integer sliders in a "Name/Probability" subgroup.
	/// </summary>
	[SettingPropertyInteger("Critical Failure Chance", 0, 100, "0", Order = 1, RequireRestart = false, HintText = "The critical failure chance as percent value between 0 and 100. This is rolled after a regular successful roll has failed")]
	[SettingPropertyGroup("Small Shield/Probability")]
	public int SmallShieldCritFailureChance { get; set; } = 5;
	#endregion
}
