/*
 * Rewrites the outcome of melee kicks and weapon bashes by adding a Harmony postfix to the game's
 * Mission.CreateMeleeBlow. The postfix takes the blow the game built and, when the victim is an
 * unmounted human, hands it to a handler picked by attack type and, for bashes, by the attacker's
 * weapon class. Each handler, when its setting is on, makes two draws. The first comes from Roll,
 * which weighs the two agents' athletics, and is checked against the weapon's success chance to
 * decide success or failure. The second is a plain 0–100 draw that decides whether that outcome is
 * critical. The handlers change the blow's flag, stun periods and damage in place and may make
 * agents yell or drop a weapon; every threshold and switch is read from the UAASettings global
 * instance on each call.
 */
using HarmonyLib;
using JetBrains.Annotations;
using System;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;
using MCM.Abstractions.Base.Global;

/// <summary>
/// Holds the weapon outcome handlers, the athletics roll and the message helper as static members,
/// which the nested patch class calls directly; there is no instance state.
/// </summary>
public class Patch
{
    /// <summary>
    /// Large shield bash outcome. A roll above LargeShieldSuccessChance fails and a roll at or
    /// below it succeeds; rnd then picks critical or ordinary. A critical success also adds 1 to 10
    /// damage, but only when the bash did not land on a shield.
    /// </summary>
    private static void HandleLargeShield(ref Blow __result, Agent attacker, Agent victim, ref AttackCollisionData collisionData)
    {
        if (GlobalSettings<UAASettings>.Instance.EnableLargeShieldChanges)
        {
            // Lower rolls are better here. Roll moves its window up when the victim has more
            // athletics than the attacker, so a more skilled victim is harder to beat.
            var roll = Roll(attacker, victim);

            // Drawn independently of the skill roll, so the chance of a critical, once success or
            // failure is settled, does not depend on athletics.
            var rnd = MBRandom.RandomInt(0, 100);
            // Example: with the success chance at 60, a roll of 61 lands on the failure side and a
            // roll of 60 or below on the success side.
            if (roll > GlobalSettings<UAASettings>.Instance.LargeShieldSuccessChance)
            {
                // The test is <=, so a draw equal to the setting still counts as a critical fail.
                if (rnd <= GlobalSettings<UAASettings>.Instance.LargeShieldCritFailureChance)
                {
                    LogInformation("Critical Fail");
                    // A critical fail clears the blow's effect flags and sets the victim's stun to
                    // 0.8, replacing whatever value the game gave.
                    __result.BlowFlag = BlowFlags.None;
                    __result.DefenderStunPeriod = .8f;
                }
                else
                {
                    //failed
                    attacker.SetWantsToYell();
                    LogInformation("Fail");
                    // An ordinary fail replaces the game's flag with ShrugOff.
                    __result.BlowFlag = BlowFlags.ShrugOff;
                }
            }
            else
            {
                // This test is >, so a draw at or below CritSuccessChance is the critical one.
                // Raising the setting therefore makes criticals more common.
                if (rnd > GlobalSettings<UAASettings>.Instance.LargeShieldCritSuccessChance)
                {
                    //success
                    LogInformation("Success: KnockBack");
                    __result.BlowFlag = BlowFlags.KnockBack;
                }
                else
                {
                    __result.BlowFlag = BlowFlags.KnockDown;
                    // Extra damage applies only when the hit was not taken on a shield; the
                    // knockdown applies either way.
                    if (!collisionData.AttackBlockedWithShield)
                    {
                        __result.InflictedDamage += MBRandom.RandomInt(1, 10);
                        LogInformation("Critical Success: KnockDown and Damage");
                    }
                    else
                    {
                        LogInformation("Critical Success: KnockDown");
                    }
                }
            }
        }
    }

    /// <summary>
    /// One-handed spear outcome, also used for javelin, low-grip polearm and one-handed polearm
    /// bashes. Its critical success knocks the victim back and also disarms them.
    /// </summary>
    private static void HandleOneHandedSpear(ref Blow __result, Agent attacker, Agent victim, ref AttackCollisionData collisionData)
    {
        if (GlobalSettings<UAASettings>.Instance.EnableOneHandSpearChanges)
        {
            var roll = Roll(attacker, victim);

            var rnd = MBRandom.RandomInt(0, 100);
            if (roll > GlobalSettings<UAASettings>.Instance.OneHandSpearSuccessChance)
            {
                if (rnd <= GlobalSettings<UAASettings>.Instance.OneHandSpearCritFailureChance)
                {
                    LogInformation("Critical Fail");
                    __result.BlowFlag = BlowFlags.None;
                    __result.DefenderStunPeriod = .8f;
                }
                else
                {
                    //failed
                    attacker.SetWantsToYell();
                    LogInformation("Fail");
                    __result.BlowFlag = BlowFlags.ShrugOff;
                }
            }
            else
            {
                if (rnd > GlobalSettings<UAASettings>.Instance.OneHandSpearCritSuccessChance)
                {
                    //success
                    LogInformation("Success: KnockBack");
                    __result.BlowFlag = BlowFlags.KnockBack;
                }
                else
                {
                    //crit success
                    LogInformation("Critical Success: KnockBack and Disarm");
                    victim.SetWantsToYell();
                    // The attacker gets no stun at all on this critical.
                    __result.AttackerStunPeriod = 0f;
                    // Passes the hit's shield-block flag through and gives EquipmentIndex.None as
                    // the slot argument.
                    victim.HandleDropWeapon(collisionData.AttackBlockedWithShield, EquipmentIndex.None);
                    __result.BlowFlag = BlowFlags.KnockBack;
                }
            }
        }
    }

    /// <summary>
    /// Dagger outcome, also used for throwing knives. Unlike the other handlers, an ordinary
    /// success here also adds 1 to 3 damage. The critical success disarms but sets no flag, so the
    /// blow keeps the flag the game gave it.
    /// </summary>
    private static void HandleDagger(ref Blow __result, Agent attacker, Agent victim, ref AttackCollisionData collisionData)
    {
        if (GlobalSettings<UAASettings>.Instance.EnableDaggerChanges)
        {
            var roll = Roll(attacker, victim);

            var rnd = MBRandom.RandomInt(0, 100);
            if (roll > GlobalSettings<UAASettings>.Instance.DaggerSuccessChance)
            {
                if (rnd <= GlobalSettings<UAASettings>.Instance.DaggerCritFailureChance)
                {
                    LogInformation("Critical Fail");
                    __result.BlowFlag = BlowFlags.None;
                    __result.DefenderStunPeriod = .8f;
                }
                else
                {
                    //failed
                    attacker.SetWantsToYell();
                    LogInformation("Fail");
                    __result.BlowFlag = BlowFlags.ShrugOff;
                }
            }
            else
            {
                if (rnd > GlobalSettings<UAASettings>.Instance.DaggerCritSuccessChance)
                {
                    //success
                    LogInformation("Success: KnockBack");
                    __result.BlowFlag = BlowFlags.KnockBack;
                    // Added on top of the game's damage rather than replacing it.
                    __result.InflictedDamage += MBRandom.RandomInt(1, 3);
                }
                else
                {
                    victim.SetWantsToYell();
                    __result.AttackerStunPeriod = 0f;
                    LogInformation("Critical Success: Disarm");
                    victim.HandleDropWeapon(collisionData.AttackBlockedWithShield, EquipmentIndex.None);
                }
            }
        }
    }

    /// <summary>
    /// One-handed sword outcome. Its results match the spear handler's, with thresholds read from
    /// the OneHandSword settings.
    /// </summary>
    private static void HandleOneHandedSword(ref Blow __result, Agent attacker, Agent victim, ref AttackCollisionData collisionData)
    {
        if (GlobalSettings<UAASettings>.Instance.EnableOneHandSwordChanges)
        {
            var roll = Roll(attacker, victim);

            var rnd = MBRandom.RandomInt(0, 100);
            if (roll > GlobalSettings<UAASettings>.Instance.OneHandSwordSuccessChance)
            {
                if (rnd <= GlobalSettings<UAASettings>.Instance.OneHandSwordCritFailureChance)
                {
                    LogInformation("Critical Fail");
                    __result.BlowFlag = BlowFlags.None;
                    __result.DefenderStunPeriod = .8f;
                }
                else
                {
                    //failed
                    attacker.SetWantsToYell();
                    LogInformation("Fail");
                    __result.BlowFlag = BlowFlags.ShrugOff;
                }
            }
            else
            {
                if (rnd > GlobalSettings<UAASettings>.Instance.OneHandSwordCritSuccessChance)
                {
                    //success
                    LogInformation("Success: KnockBack");
                    __result.BlowFlag = BlowFlags.KnockBack;
                }
                else
                {
                    //crit success
                    LogInformation("Critical Success: KnockBack and Disarm");
                    victim.SetWantsToYell();
                    __result.AttackerStunPeriod = 0f;
                    victim.HandleDropWeapon(collisionData.AttackBlockedWithShield, EquipmentIndex.None);
                    __result.BlowFlag = BlowFlags.KnockBack;
                }
            }
        }
    }

    /// <summary>
    /// One-handed axe outcome, also used for picks and throwing axes. Its critical success knocks
    /// back, sets a defender stun of 3 and adds 2 to 10 damage.
    /// </summary>
    private static void HandleOneHandedAxe(ref Blow __result, Agent attacker, Agent victim, ref AttackCollisionData collisionData)
    {
        if (GlobalSettings<UAASettings>.Instance.EnableOneHandAxeChanges)
        {
            var roll = Roll(attacker, victim);

            var rnd = MBRandom.RandomInt(0, 100);
            if (roll > GlobalSettings<UAASettings>.Instance.OneHandAxeSuccessChance)
            {
                if (rnd <= GlobalSettings<UAASettings>.Instance.OneHandAxeCritFailureChance)
                {
                    LogInformation("Critical Fail");
                    __result.BlowFlag = BlowFlags.None;
                    __result.DefenderStunPeriod = .8f;
                }
                else
                {
                    //failed
                    attacker.SetWantsToYell();
                    LogInformation("Fail");
                    __result.BlowFlag = BlowFlags.ShrugOff;
                }
            }
            else
            {
                if (rnd > GlobalSettings<UAASettings>.Instance.OneHandAxeCritSuccessChance)
                {
                    //success
                    LogInformation("Success: KnockBack");
                    __result.BlowFlag = BlowFlags.KnockBack;
                }
                else
                {
                    //crit success
                    LogInformation("Critical Success: KnockBack and Damage");
                    
                    __result.BlowFlag = BlowFlags.KnockBack;
                    // Replaces the game's stun period rather than adding to it.
                    __result.DefenderStunPeriod = 3;
                    __result.InflictedDamage += MBRandom.RandomInt(2, 10);
                }
            }
        }
    }

    /// <summary>
    /// Mace outcome. Its critical success is a knockdown with no extra damage and no disarm.
    /// </summary>
    private static void HandleOneHandedMace(ref Blow __result, Agent attacker, Agent victim, ref AttackCollisionData collisionData)
    {
        if (GlobalSettings<UAASettings>.Instance.EnableOneHandMaceChanges)
        {
            // Same two-roll scheme, with one-handed mace settings.
            var roll = Roll(attacker, victim);

            var rnd = MBRandom.RandomInt(0, 100);
            if (roll > GlobalSettings<UAASettings>.Instance.OneHandMaceSuccessChance)
            {
                if (rnd <= GlobalSettings<UAASettings>.Instance.OneHandMaceCritFailureChance)
                {
                    LogInformation("Critical Fail");
                    __result.BlowFlag = BlowFlags.None;
                    __result.DefenderStunPeriod = .8f;
                }
                else
                {
                    //failed
                    attacker.SetWantsToYell();
                    LogInformation("Fail");
                    __result.BlowFlag = BlowFlags.ShrugOff;
                }
            }
            else
            {
                if (rnd > GlobalSettings<UAASettings>.Instance.OneHandMaceCritSuccessChance)
                {
                    //success
                    LogInformation("Success: KnockBack");
                    __result.BlowFlag = BlowFlags.KnockBack;
                }
                else
                {
                    //crit success
                    LogInformation("Critical Success: KnockDown");
                    __result.BlowFlag = BlowFlags.KnockDown;
                }
            }
        }
    }

    /// <summary>
    /// Two-handed sword outcome. Its results are the same as the mace handler's, read from the
    /// TwoHandSword settings.
    /// </summary>
    private static void HandleTwoHandedSword(ref Blow __result, Agent attacker, Agent victim, ref AttackCollisionData collisionData)
    {
        if (GlobalSettings<UAASettings>.Instance.EnableTwoHandSwordChanges)
        {
            var roll = Roll(attacker, victim);

            var rnd = MBRandom.RandomInt(0, 100);
            if (roll > GlobalSettings<UAASettings>.Instance.TwoHandSwordSuccessChance)
            {
                if (rnd <= GlobalSettings<UAASettings>.Instance.TwoHandSwordCritFailureChance)
                {
                    LogInformation("Critical Fail");
                    __result.BlowFlag = BlowFlags.None;
                    __result.DefenderStunPeriod = .8f;
                }
                else
                {
                    //failed
                    attacker.SetWantsToYell();
                    LogInformation("Fail");
                    __result.BlowFlag = BlowFlags.ShrugOff;
                }
            }
            else
            {
                if (rnd > GlobalSettings<UAASettings>.Instance.TwoHandSwordCritSuccessChance)
                {
                    //success
                    LogInformation("Success: KnockBack");
                    __result.BlowFlag = BlowFlags.KnockBack;
                }
                else
                {
                    //crit success
                    LogInformation("Critical Success: KnockDown");
                    __result.BlowFlag = BlowFlags.KnockDown;
                }
            }
        }
    }

    /// <summary>
    /// Two-handed axe outcome. It takes no collision data because none of its branches checks for a
    /// shield block or disarms.
    /// </summary>
    private static void HandleTwoHandedAxe(ref Blow __result, Agent attacker, Agent victim)
    {
        if (GlobalSettings<UAASettings>.Instance.EnableTwoHandAxeChanges)
        {
            // Same two-roll scheme, with two-handed axe settings.
            var roll = Roll(attacker, victim);

            var rnd = MBRandom.RandomInt(0, 100);
            if (roll > GlobalSettings<UAASettings>.Instance.TwoHandAxeSuccessChance)
            {
                if (rnd <= GlobalSettings<UAASettings>.Instance.TwoHandAxeCritFailureChance)
                {
                    LogInformation("Critical Fail");
                    __result.BlowFlag = BlowFlags.None;
                    __result.DefenderStunPeriod = .8f;
                }
                else
                {
                    //failed
                    attacker.SetWantsToYell();
                    LogInformation("Fail");
                    __result.BlowFlag = BlowFlags.ShrugOff;
                }
            }
            else
            {
                if (rnd > GlobalSettings<UAASettings>.Instance.TwoHandAxeCritSuccessChance)
                {
                    //success
                    LogInformation("Success: KnockBack");
                    __result.BlowFlag = BlowFlags.KnockBack;
                }
                else
                {
                    //crit success
                    LogInformation("Critical Success: KnockDown");
                    __result.BlowFlag = BlowFlags.KnockDown;
                }
            }
        }
    }

    /// <summary>
    /// Two-handed mace outcome, with the same results as the two-handed axe and its own TwoHandMace
    /// settings.
    /// </summary>
    private static void HandleTwoHandedMace(ref Blow __result, Agent attacker, Agent victim)
    {
        if (GlobalSettings<UAASettings>.Instance.EnableTwoHandMaceChanges)
        {
            var roll = Roll(attacker, victim);

            var rnd = MBRandom.RandomInt(0, 100);
            if (roll > GlobalSettings<UAASettings>.Instance.TwoHandMaceSuccessChance)
            {
                if (rnd <= GlobalSettings<UAASettings>.Instance.TwoHandMaceCritFailureChance)
                {
                    LogInformation("Critical Fail");
                    __result.BlowFlag = BlowFlags.None;
                    __result.DefenderStunPeriod = .8f;
                }
                else
                {
                    //failed
                    attacker.SetWantsToYell();
                    LogInformation("Fail");
                    __result.BlowFlag = BlowFlags.ShrugOff;
                }
            }
            else
            {
                if (rnd > GlobalSettings<UAASettings>.Instance.TwoHandMaceCritSuccessChance)
                {
                    //success
                    LogInformation("Success: KnockBack");
                    __result.BlowFlag = BlowFlags.KnockBack;
                }
                else
                {
                    //crit success
                    LogInformation("Critical Success: KnockDown");
                    __result.BlowFlag = BlowFlags.KnockDown;
                }
            }
        }
    }

    /// <summary>
    /// Shows an outcome line in the game's message log only when EnableInformationMessages is on.
    /// Callers build their text whether or not it will be shown.
    /// </summary>
    private static void LogInformation(string message)
    {
        if (GlobalSettings<UAASettings>.Instance.EnableInformationMessages)
            InformationManager.DisplayMessage(new InformationMessage(message));
    }

    /// <summary>
    /// Returns a random integer from a window 100 wide. The window starts at -10 plus ten times the
    /// victim-to-attacker athletics ratio, rounded. Callers compare the result with a success
    /// chance, and a lower roll favours the attacker.
    /// </summary>
    private static int Roll(Agent attacker, Agent victim)
    {
        // Reads each agent's athletics skill from its Character, so both agents are expected to
        // have one.
        int aVal = attacker.Character.GetSkillValue(DefaultSkills.Athletics);
        int dVal = victim.Character.GetSkillValue(DefaultSkills.Athletics);

        // At a ratio of 1 the window becomes 0..100, so the success chance settings act roughly as
        // percentages between evenly matched fighters.
        var rStart = -10;
        var rEnd = 90;
        var shiftScale = 10;

        // The ratio is the victim's athletics over the attacker's, as a real fraction. With the
        // advantage switch off, or an attacker with zero athletics (to avoid dividing by zero),
        // it counts as 1.
        float ratio = !GlobalSettings<UAASettings>.Instance.EnableSkillCheckAdvantage || aVal == 0 ? 1 : (float)dVal / aVal;

        // Example: dVal 60, aVal 30 gives ratio 2, shifting the window from -10..90 to 10..110;
        // dVal 30, aVal 60 gives 0.5 and -5..95; even athletics give 0..100.
        rStart += (int)Math.Round(shiftScale * ratio);
        // Both ends move by the same amount, so the width stays 100. The ratio has no cap. A
        // victim with ten times the attacker's athletics shifts the window by 100, to 90..190,
        // where any success chance below 90 can never be met. A victim with zero athletics gives a
        // ratio of 0 and a window of -10..90. Math.Round rounds halves to even by default, so a
        // ratio of 0.25 gives 2.5, which rounds to 2.
        rEnd += (int)Math.Round(shiftScale * ratio);

        // Example: with a window of 10..110 and a success chance of 50, rolls from 10 to 50
        // succeed, about two in five.
        var val = MBRandom.RandomInt(rStart, rEnd);

        // The debug line shows the roll, both skill values and the ratio. The ratio is labelled
        // percent but is printed as a plain fraction.
        if (GlobalSettings<UAASettings>.Instance.EnableDebugMessages)
            InformationManager.DisplayMessage(new InformationMessage("Rolled: " + val.ToString() + " | aVal: " + aVal.ToString()
                + " | dVal: " + dVal.ToString() + " | percent: " + ratio.ToString()));

        return val;
    }

    /// <summary>
    /// Harmony finds this class through HarmonyPatch(typeof(Mission)), and the method-level
    /// attribute names CreateMeleeBlow. UsedImplicitly tells JetBrains analysis that the class is
    /// only reached by reflection.
    /// </summary>
    [UsedImplicitly]
    [MBCallback]
    [HarmonyPatch(typeof(Mission))]
    class MeleeHitCallbackPatch
    {
        /// <summary>
        /// This is a Harmony pass-through postfix: its first parameter and its return type are both
        /// Blow, so the returned value replaces CreateMeleeBlow's result. Harmony fills the other
        /// parameters by name, so they must keep the original method's parameter names.
        /// </summary>
        [HarmonyPatch("CreateMeleeBlow")]
        [HarmonyPostfix]
        private static Blow CreateMeleeBlowPostFix(Blow __result, Agent attackerAgent, Agent victimAgent,
            in AttackCollisionData collisionData, in MissionWeapon attackerWeapon, CrushThroughState crushThroughState,
            Vec3 blowDirection, Vec3 swingDirection, bool cancelDamage)
        {
            // If either agent is null, the blow passes through unchanged.
            if (victimAgent != null && attackerAgent != null)
            {
                // Only unmounted human victims are handled. Mounted riders and non-human agents
                // keep the game's blow.
                if (victimAgent.IsHuman && !victimAgent.HasMount)
                {
                    // Kicks and bashes are the only attack types handled; every other type returns
                    // untouched.
                    if (__result.AttackType == AgentAttackType.Kick)
                    {
                        HandleKick(ref __result, attackerAgent, victimAgent, collisionData);
                    }
                    else if (__result.AttackType == AgentAttackType.Bash)
                    {
                        HandleBash(ref __result, attackerAgent, victimAgent, collisionData, attackerWeapon);
                    }
                }
            }

            return __result;
        }

        /// <summary>
        /// Picks an outcome handler from the attacker weapon's current usage class. collisionData
        /// is a by-value copy of the postfix's in parameter, and the handlers receive a ref to that
        /// copy. Weapon classes not listed fall out of the switch and leave the blow unchanged.
        /// </summary>
        private static void HandleBash(ref Blow __result, Agent attacker, Agent victim, AttackCollisionData collisionData, in MissionWeapon attackerWeapon)
        {
            switch (attackerWeapon.CurrentUsageItem.WeaponClass)
            {
                // Bow and crossbow bashes are named explicitly but left as the game made them.
                case WeaponClass.Bow:
                case WeaponClass.Crossbow:
                    {
                        break;
                    }
                case WeaponClass.Dagger:
                    {
                        Patch.HandleDagger(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.Pick:
                    {
                        Patch.HandleOneHandedAxe(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.Javelin:
                    {
                        Patch.HandleOneHandedSpear(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.LargeShield:
                    {
                        Patch.HandleLargeShield(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.LowGripPolearm:
                    {
                        Patch.HandleOneHandedSpear(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.Mace:
                    {
                        Patch.HandleOneHandedMace(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.OneHandedAxe:
                    {
                        Patch.HandleOneHandedAxe(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.OneHandedPolearm:
                    {
                        Patch.HandleOneHandedSpear(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.OneHandedSword:
                    {
                        Patch.HandleOneHandedSword(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.SmallShield:
                    {
                        HandleSmallShield(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.ThrowingAxe:
                    {
                        Patch.HandleOneHandedAxe(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.ThrowingKnife:
                    {
                        Patch.HandleDagger(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.TwoHandedAxe:
                    {
                        Patch.HandleTwoHandedAxe(ref __result, attacker, victim);
                        break;
                    }
                case WeaponClass.TwoHandedMace:
                    {
                        Patch.HandleTwoHandedMace(ref __result, attacker, victim);
                        break;
                    }
                case WeaponClass.TwoHandedPolearm:
                    {
                        HandleTwoHandedPolearm(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
                case WeaponClass.TwoHandedSword:
                    {
                        Patch.HandleTwoHandedSword(ref __result, attacker, victim, ref collisionData);
                        break;
                    }
            }
        }

        /// <summary>
        /// Kick outcome, driven by the kick settings. It differs from the weapon handlers: an
        /// ordinary failure still knocks the victim back, a critical failure knocks the kicker
        /// down, and both kinds of success knock the victim down with configurable extra damage.
        /// </summary>
        private static void HandleKick(ref Blow __result, Agent attacker, Agent victim, AttackCollisionData collisionData)
        {
            if (GlobalSettings<UAASettings>.Instance.EnableKickChanges)
            {
                var roll = Roll(attacker, victim);

                var rnd = MBRandom.RandomInt(0, 100);
                if (roll > GlobalSettings<UAASettings>.Instance.kickSuccessChance)
                {
                    if (rnd <= GlobalSettings<UAASettings>.Instance.kickCritFailureChance)
                    {
                        LogInformation("Critical Fail");
                        __result.BlowFlag = BlowFlags.KnockDown;
                        // Set to exactly 1, not added, because this is the damage the kicker takes
                        // when the blow is registered against them below.
                        __result.InflictedDamage = 1;
                        // Registers the rewritten blow against the attacker, so the kicker is the
                        // one knocked down; it must come after the flag and damage are set. The
                        // blow that goes on to the victim then loses the knockdown.
                        attacker.RegisterBlow(__result, ref collisionData);
                        __result.BlowFlag = BlowFlags.None;
                        attacker.SetWantsToYell();
                    }
                    else
                    {
                        //failed
                        LogInformation("Fail");
                        // Even a failed kick knocks back, adding 0 to 2 damage, and stuns the
                        // attacker for 0.4.
                        __result.BlowFlag = BlowFlags.KnockBack;
                        __result.InflictedDamage += MBRandom.RandomInt(0, 2);
                        __result.AttackerStunPeriod = .4f;
                    }
                }
                else
                {
                    victim.SetWantsToYell();
                    // Above kickCritSuccessChance the kick takes this branch with a short attacker
                    // stun; at or below it, the critical one, the attacker is not stunned at all.
                    if (rnd > GlobalSettings<UAASettings>.Instance.kickCritSuccessChance)
                    {
                        //success
                        __result.AttackerStunPeriod = .2f;
                        LogInformation("Success: KnockDown");
                        __result.BlowFlag = BlowFlags.KnockDown;
                        // Extra damage is drawn from kickSuccessMinDamage to kickSuccessMaxDamage.
                        // The critical branch raises only the top of that range, by
                        // kickCritSuccessBonusDamage. For example, a minimum of 5, a maximum of 10
                        // and a bonus of 5 give a critical range of 5 to 15.
                        __result.InflictedDamage += MBRandom.RandomInt(GlobalSettings<UAASettings>.Instance.kickSuccessMinDamage, GlobalSettings<UAASettings>.Instance.kickSuccessMaxDamage);
                    }
                    else
                    {
                        //crit success
                        __result.AttackerStunPeriod = 0;
                        LogInformation("Crit Success: KnockDown");
                        __result.BlowFlag = BlowFlags.KnockDown;
                        __result.InflictedDamage += MBRandom.RandomInt(GlobalSettings<UAASettings>.Instance.kickSuccessMinDamage, GlobalSettings<UAASettings>.Instance.kickSuccessMaxDamage + GlobalSettings<UAASettings>.Instance.kickCritSuccessBonusDamage);
                    }
                }
            }
        }

        /// <summary>
        /// Two-handed polearm outcome, controlled by EnableTwoHandSpearChanges and the TwoHandSpear
        /// settings. It mirrors the large shield handler, except that its critical extra damage on
        /// an unblocked hit is 1 to 3.
        /// </summary>
        private static void HandleTwoHandedPolearm(ref Blow __result, Agent attacker, Agent victim, ref AttackCollisionData collisionData)
        {
            if (GlobalSettings<UAASettings>.Instance.EnableTwoHandSpearChanges)
            {
                var roll = Roll(attacker, victim);

                var rnd = MBRandom.RandomInt(0, 100);
                if (roll > GlobalSettings<UAASettings>.Instance.TwoHandSpearSuccessChance)
                {
                    if (rnd <= GlobalSettings<UAASettings>.Instance.TwoHandSpearCritFailureChance)
                    {
                        LogInformation("Critical Fail");
                        __result.BlowFlag = BlowFlags.None;
                        __result.DefenderStunPeriod = .8f;
                    }
                    else
                    {
                        //failed
                        attacker.SetWantsToYell();
                        LogInformation("Fail");
                        __result.BlowFlag = BlowFlags.ShrugOff;
                    }
                }
                else
                {
                    if (rnd > GlobalSettings<UAASettings>.Instance.TwoHandSpearCritSuccessChance)
                    {
                        //success
                        LogInformation("Success: KnockBack");
                        __result.BlowFlag = BlowFlags.KnockBack;
                    }
                    else
                    {
                        //crit success
                        __result.BlowFlag = BlowFlags.KnockDown;
                        if (!collisionData.AttackBlockedWithShield)
                        {
                            __result.InflictedDamage += MBRandom.RandomInt(1, 3);
                            LogInformation("Critical Success: KnockDown and Damage");
                        }
                        else
                        {
                            LogInformation("Critical Success: KnockDown");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Small shield bash outcome. A critical success ends as a knockback plus a disarm of the
        /// victim.
        /// </summary>
        private static void HandleSmallShield(ref Blow __result, Agent attacker, Agent victim, ref AttackCollisionData collisionData)
        {
            if (GlobalSettings<UAASettings>.Instance.EnableSmallShieldChanges)
            {
                var roll = Roll(attacker, victim);

                var rnd = MBRandom.RandomInt(0, 100);
                if (roll > GlobalSettings<UAASettings>.Instance.SmallShieldSuccessChance)
                {
                    if (rnd <= GlobalSettings<UAASettings>.Instance.SmallShieldCritFailureChance)
                    {
                        LogInformation("Critical Fail");
                        __result.BlowFlag = BlowFlags.None;
                        __result.DefenderStunPeriod = .8f;
                    }
                    else
                    {
                        //failed
                        attacker.SetWantsToYell();
                        LogInformation("Fail");
                        __result.BlowFlag = BlowFlags.ShrugOff;
                    }
                }
                else
                {
                    if (rnd > GlobalSettings<UAASettings>.Instance.SmallShieldCritSuccessChance)
                    {
                        //success
                        LogInformation("Success: KnockBack");
                        __result.BlowFlag = BlowFlags.KnockBack;
                    }
                    else
                    {
                        //crit success
                        __result.BlowFlag = BlowFlags.KnockDown;
                        LogInformation("Critical Success: KnockBack and Disarm");
                        __result.BlowFlag = BlowFlags.KnockBack;
                        // The victim drops a weapon, using the hit's shield-block flag and
                        // EquipmentIndex.None as arguments, as the spear and sword handlers do.
                        victim.HandleDropWeapon(collisionData.AttackBlockedWithShield, EquipmentIndex.None);
                    }
                }
            }
        }
    }
}
