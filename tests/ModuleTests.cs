/*
 * Starts the module once for the whole run, then drives each hit through Mission.CreateMeleeBlow.
 * It checks the blow's flag, damage and stuns, the agents' state and the text the module wrote to
 * the console. Each outcome is steered by writing chances into the shared UAASettings instance
 * through reflection, with 100 and -1 used to force or rule out an outcome as the assertions
 * expect. All tests share that instance and the process-wide console, so they sit in one
 * collection and put the settings back when disposed.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using HarmonyLib;
using MCM.Abstractions.Base.Global;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;
using Xunit;
using static TaleWorlds.Core.AgentAttackType;

/// <summary>
/// Stores a setting in UAA/UAA.json, makes a kick before the module is there, then starts the
/// module from its SubModule.xml as the game does, once for the whole run.
/// </summary>
public class ModuleFixture
{
    /// <summary>
    /// The blow of a kick made before the module started, kept so a test can compare it with the
    /// game's unpatched blow.
    /// </summary>
    public Blow KickBeforeStart { get; }

    public ModuleFixture()
    {
        Directory.CreateDirectory("UAA");
        // Written before the first read of Instance, which caches its object, so this stored value
        // is the one every test sees. Deleting the file at once leaves the cached value in memory.
        File.WriteAllText("UAA/UAA.json", """{ "SmallShieldCritFailureChance": 7 }""");
        _ = GlobalSettings<UAASettings>.Instance;
        File.Delete("UAA/UAA.json");
        KickBeforeStart = ModuleTests.Hit(Kick).Blow;
        ModuleStarter.Start(AppContext.BaseDirectory);
    }
}

/// <summary>
/// xUnit builds the fixture once for this collection and runs the collection's tests one at a time,
/// which the shared settings and the console redirect need.
/// </summary>
[CollectionDefinition("Module")]
public class ModuleCollection : ICollectionFixture<ModuleFixture>
{
}

/// <summary>
/// Every test goes through Mission.CreateMeleeBlow with the module started; the settings that a
/// test changes on the shared instance are put back after it.
/// </summary>
[Collection("Module")]
public class ModuleTests(ModuleFixture fixture) : IDisposable
{
    /// <summary>
    /// Prefixes of the settings' property names. "kick" is lower-case because the kick properties
    /// are, as kickSuccessChance shows, and it comes first so the bash test can skip it.
    /// </summary>
    private static readonly string[] Groups = ["kick", "Dagger", "OneHandSword", "OneHandAxe", "OneHandMace", "TwoHandSword",
        "TwoHandAxe", "TwoHandMace", "TwoHandSpear", "OneHandSpear", "LargeShield", "SmallShield"];

    private static UAASettings Settings => GlobalSettings<UAASettings>.Instance;

    /// <summary>
    /// xUnit makes a new test object for each test, so this snapshot of every writable setting is
    /// taken before that test changes anything, and Dispose writes it back.
    /// </summary>
    private readonly Dictionary<PropertyInfo, object> saved = typeof(UAASettings).GetProperties()
        .Where(property => property.CanWrite).ToDictionary(property => property, property => property.GetValue(Settings));

    public void Dispose()
    {
        foreach (var (property, value) in saved)
            property.SetValue(Settings, value);
    }

    public record Result(Blow Blow, Agent Attacker, Agent Victim, string Messages);

    /// <summary>
    /// Sets the three chances of one group by name. For example, ("kick", 100, -1, -1) writes
    /// kickSuccessChance 100, kickCritSuccessChance -1 and kickCritFailureChance -1. A group
    /// lacking one of these properties throws NullReferenceException.
    /// </summary>
    private static void SetGroup(string group, int success, int critSuccess, int critFailure)
    {
        typeof(UAASettings).GetProperty(group + "SuccessChance").SetValue(Settings, success);
        typeof(UAASettings).GetProperty(group + "CritSuccessChance").SetValue(Settings, critSuccess);
        typeof(UAASettings).GetProperty(group + "CritFailureChance").SetValue(Settings, critFailure);
    }

    private static Agent MakeAgent(int athletics, bool isHuman = true, bool mounted = false)
    {
        var character = new BasicCharacterObject();
        character.SetSkillValue(DefaultSkills.Athletics, athletics);
        return new Agent { IsHuman = isHuman, HasMount = mounted, Character = character };
    }

    public static Result Hit(AgentAttackType attackType, WeaponClass weaponClass = WeaponClass.Undefined, bool blocked = false,
        int attackerAthletics = 50, int victimAthletics = 50) =>
        Hit(MakeAgent(attackerAthletics), MakeAgent(victimAthletics), attackType, weaponClass, blocked);

    /// <summary>One melee hit with 10 base damage; the messages are what the game's log showed.</summary>
    private static Result Hit(Agent attacker, Agent victim, AgentAttackType attackType, WeaponClass weaponClass = WeaponClass.Undefined, bool blocked = false)
    {
        // cancelDamage below is false, so an unpatched blow has 10 damage, the value
        // AssertAsTheGameMadeIt expects.
        var collisionData = new AttackCollisionData { AttackType = attackType, BaseDamage = 10, AttackBlockedWithShield = blocked };
        var weapon = new MissionWeapon { CurrentUsageItem = new WeaponComponentData { WeaponClass = weaponClass } };
        // The stub's InformationManager writes to the console, so capturing Console.Out turns the
        // module's messages into Result.Messages. Trim drops the final line break, while several
        // messages stay separated by line breaks.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            var blow = new Mission().CreateMeleeBlow(attacker, victim, collisionData, weapon, CrushThroughState.None, new Vec3(), new Vec3(), false);
            return new Result(blow, attacker, victim, log.ToString().Trim());
        }
        finally
        {
            // Restored in finally so a throwing patch does not leave later output captured.
            Console.SetOut(console);
        }
    }

    private static void AssertAsTheGameMadeIt(Blow blow)
    {
        Assert.Equal((BlowFlags.None, 10, 0f, 0f), (blow.BlowFlag, blow.InflictedDamage, blow.AttackerStunPeriod, blow.DefenderStunPeriod));
    }

    [Fact]
    public void Module_start_patches_the_melee_blow()
    {
        // Exactly one postfix, owned by the module's Harmony id, must sit on CreateMeleeBlow. The
        // kick made before start shows the game's blow, and after start kicks change while a
        // standard attack does not.
        var patches = Harmony.GetPatchInfo(typeof(Mission).GetMethod(nameof(Mission.CreateMeleeBlow)));
        Assert.Equal("useful_alternative_attacks", Assert.Single(patches.Postfixes).owner);
        AssertAsTheGameMadeIt(fixture.KickBeforeStart);
        SetGroup("kick", 100, -1, -1);
        Assert.Equal(BlowFlags.KnockDown, Hit(Kick).Blow.BlowFlag);
        AssertAsTheGameMadeIt(Hit(Standard).Blow);
    }

    [Fact]
    public void Kick_takes_the_outcome_its_settings_decide()
    {
        // A critical failure turns the kick on the kicker: a blow with KnockDown and 1 damage is
        // registered on the attacker, while the victim's blow has no flag.
        SetGroup("kick", -1, -1, 100);
        var hit = Hit(Kick);
        var kickerBlow = Assert.Single(hit.Attacker.RegisteredBlows);
        Assert.Equal(("Critical Fail", BlowFlags.KnockDown, 1), (hit.Messages, kickerBlow.BlowFlag, kickerBlow.InflictedDamage));
        Assert.Equal(BlowFlags.None, hit.Blow.BlowFlag);

        SetGroup("kick", -1, -1, -1);
        hit = Hit(Kick);
        // A plain fail knocks the victim back for 10 to 11 damage but stuns the kicker for 0.4,
        // and registers nothing on the attacker.
        Assert.Equal(("Fail", BlowFlags.KnockBack, .4f), (hit.Messages, hit.Blow.BlowFlag, hit.Blow.AttackerStunPeriod));
        Assert.InRange(hit.Blow.InflictedDamage, 10, 11);
        Assert.Empty(hit.Attacker.RegisteredBlows);

        SetGroup("kick", 100, -1, -1);
        hit = Hit(Kick);
        // Success knocks down for 15 to 19 damage with a shorter 0.2 kicker stun and makes the
        // victim yell.
        Assert.Equal(("Success: KnockDown", BlowFlags.KnockDown, .2f), (hit.Messages, hit.Blow.BlowFlag, hit.Blow.AttackerStunPeriod));
        Assert.InRange(hit.Blow.InflictedDamage, 15, 19);
        Assert.True(hit.Victim.WantsToYell);

        SetGroup("kick", 100, 100, -1);
        hit = Hit(Kick);
        // A critical success drops the kicker's stun to 0 and widens the damage to 15 through 24.
        Assert.Equal(("Crit Success: KnockDown", BlowFlags.KnockDown, 0f), (hit.Messages, hit.Blow.BlowFlag, hit.Blow.AttackerStunPeriod));
        Assert.InRange(hit.Blow.InflictedDamage, 15, 24);

        // With kicks switched off, the blow comes back as the game made it, even though the
        // chances above are still set.
        Settings.EnableKickChanges = false;
        AssertAsTheGameMadeIt(Hit(Kick).Blow);
    }

    [Theory]
    [InlineData(WeaponClass.Dagger, "Dagger")]
    [InlineData(WeaponClass.ThrowingKnife, "Dagger")]
    [InlineData(WeaponClass.OneHandedAxe, "OneHandAxe")]
    [InlineData(WeaponClass.Pick, "OneHandAxe")]
    [InlineData(WeaponClass.ThrowingAxe, "OneHandAxe")]
    [InlineData(WeaponClass.Mace, "OneHandMace")]
    [InlineData(WeaponClass.OneHandedSword, "OneHandSword")]
    [InlineData(WeaponClass.Javelin, "OneHandSpear")]
    [InlineData(WeaponClass.LowGripPolearm, "OneHandSpear")]
    [InlineData(WeaponClass.OneHandedPolearm, "OneHandSpear")]
    [InlineData(WeaponClass.TwoHandedSword, "TwoHandSword")]
    [InlineData(WeaponClass.TwoHandedAxe, "TwoHandAxe")]
    [InlineData(WeaponClass.TwoHandedMace, "TwoHandMace")]
    [InlineData(WeaponClass.TwoHandedPolearm, "TwoHandSpear")]
    [InlineData(WeaponClass.LargeShield, "LargeShield")]
    [InlineData(WeaponClass.SmallShield, "SmallShield")]
    public void Bash_takes_the_outcome_its_weapon_groups_settings_decide(WeaponClass weaponClass, string group)
    {
        // Every other group plainly fails, so a hit that goes to another handler or reads another
        // group's chances shows it.
        foreach (var other in Groups.Skip(1))
            SetGroup(other, -1, -1, -1);
        // The rows show which group each weapon class reads: for example, a ThrowingKnife uses the
        // Dagger chances, and a Pick or ThrowingAxe uses the OneHandAxe ones.
        SetGroup(group, 100, -1, -1);
        var hit = Hit(Bash, weaponClass);
        Assert.Equal(("Success: KnockBack", BlowFlags.KnockBack), (hit.Messages, hit.Blow.BlowFlag));

        SetGroup(group, 100, 100, -1);
        Assert.StartsWith("Critical Success", Hit(Bash, weaponClass).Messages);

        SetGroup(group, -1, -1, 100);
        hit = Hit(Bash, weaponClass);
        // A critical failure on a bash leaves no flag but gives the defender a 0.8 stun.
        Assert.Equal(("Critical Fail", BlowFlags.None, .8f), (hit.Messages, hit.Blow.BlowFlag, hit.Blow.DefenderStunPeriod));

        // The switch name is built from the group, for example EnableDaggerChanges.
        typeof(UAASettings).GetProperty("Enable" + group + "Changes").SetValue(Settings, false);
        AssertAsTheGameMadeIt(Hit(Bash, weaponClass).Blow);
    }

    [Theory]
    [InlineData(WeaponClass.Dagger, "Dagger", false, BlowFlags.None, true, 10, 10, 0f)]
    [InlineData(WeaponClass.OneHandedSword, "OneHandSword", false, BlowFlags.KnockBack, true, 10, 10, 0f)]
    [InlineData(WeaponClass.OneHandedAxe, "OneHandAxe", false, BlowFlags.KnockBack, false, 12, 19, 3f)]
    [InlineData(WeaponClass.Mace, "OneHandMace", false, BlowFlags.KnockDown, false, 10, 10, 0f)]
    [InlineData(WeaponClass.OneHandedPolearm, "OneHandSpear", false, BlowFlags.KnockBack, true, 10, 10, 0f)]
    [InlineData(WeaponClass.TwoHandedSword, "TwoHandSword", false, BlowFlags.KnockDown, false, 10, 10, 0f)]
    [InlineData(WeaponClass.TwoHandedAxe, "TwoHandAxe", false, BlowFlags.KnockDown, false, 10, 10, 0f)]
    [InlineData(WeaponClass.TwoHandedMace, "TwoHandMace", false, BlowFlags.KnockDown, false, 10, 10, 0f)]
    [InlineData(WeaponClass.TwoHandedPolearm, "TwoHandSpear", false, BlowFlags.KnockDown, false, 11, 12, 0f)]
    [InlineData(WeaponClass.TwoHandedPolearm, "TwoHandSpear", true, BlowFlags.KnockDown, false, 10, 10, 0f)]
    [InlineData(WeaponClass.LargeShield, "LargeShield", false, BlowFlags.KnockDown, false, 11, 19, 0f)]
    [InlineData(WeaponClass.LargeShield, "LargeShield", true, BlowFlags.KnockDown, false, 10, 10, 0f)]
    [InlineData(WeaponClass.SmallShield, "SmallShield", false, BlowFlags.KnockBack, true, 10, 10, 0f)]
    public void Bash_critical_success_does_what_its_handler_writes(WeaponClass weaponClass, string group, bool blocked,
        BlowFlags blowFlag, bool disarmed, int lowestDamage, int highestDamage, float defenderStun)
    {
        // Each row is what one group's critical success does. For OneHandedAxe, that is a knock
        // back with no disarm, 12 to 19 damage and a defender stun of 3. Blocked two-handed
        // polearm and large shield bashes keep 10 damage, unlike unblocked ones.
        SetGroup(group, 100, 100, -1);
        var hit = Hit(Bash, weaponClass, blocked);
        Assert.Equal((blowFlag, disarmed, defenderStun), (hit.Blow.BlowFlag, hit.Victim.DroppedWeapon, hit.Blow.DefenderStunPeriod));
        Assert.InRange(hit.Blow.InflictedDamage, lowestDamage, highestDamage);
    }

    [Theory]
    [InlineData(true, 100, 50, -5, 94)]
    [InlineData(true, 59, 60, 0, 99)]
    [InlineData(false, 100, 50, 0, 99)]
    public void Roll_window_gives_the_advantage_to_more_athletics(bool advantage, int attackerAthletics, int victimAthletics, int lowest, int highest)
    {
        // With debug messages on, each kick prints its roll, and across 400 kicks the rolls must
        // reach within 10 of both ends of the window. With advantage, 100 athletics against 50
        // shifts the window to -5 through 94, while 59 against 60, or no advantage, leaves 0
        // through 99.
        Settings.EnableSkillCheckAdvantage = advantage;
        Settings.EnableDebugMessages = true;
        var rolls = Enumerable.Range(0, 400)
            .Select(_ => int.Parse(Regex.Match(Hit(Kick, attackerAthletics: attackerAthletics, victimAthletics: victimAthletics).Messages, @"Rolled: (-?\d+)").Groups[1].Value))
            .ToList();
        Assert.InRange(rolls.Min(), lowest, lowest + 10);
        Assert.InRange(rolls.Max(), highest - 10, highest);
    }

    [Fact]
    public void Outcome_messages_follow_the_message_switches()
    {
        SetGroup("kick", -1, -1, -1);
        Assert.Equal("Fail", Hit(Kick).Messages);
        Settings.EnableDebugMessages = true;
        // Debug output adds a first line with the roll, both athletics values and a percent, then
        // the outcome on the next line. With both switches off, nothing is written.
        Assert.Matches(@"^Rolled: -?\d+ \| aVal: 50 \| dVal: 50 \| percent: 1\s+Fail$", Hit(Kick).Messages);
        Settings.EnableDebugMessages = false;
        Settings.EnableInformationMessages = false;
        Assert.Equal("", Hit(Kick).Messages);
    }

    [Fact]
    public void Settings_are_one_instance_with_the_defaults_and_the_stored_values()
    {
        Assert.Same(Settings, GlobalSettings<UAASettings>.Instance);
        // 75 and 60 are defaults of UAASettings; 7 is the value the fixture stored before deleting
        // its file.
        Assert.Equal((true, 75, 60), (Settings.EnableKickChanges, Settings.kickSuccessChance, Settings.TwoHandAxeCritSuccessChance));
        Assert.Equal(7, Settings.SmallShieldCritFailureChance);
    }

    [Fact]
    public void Hits_the_module_leaves_alone_come_back_as_the_game_made_them()
    {
        // Every group is set to succeed, so any of these hits the module handled would change. A
        // null attacker or victim, a non-human or mounted victim, a standard attack and a bash
        // with a bow, crossbow or no class must all come back untouched.
        foreach (var group in Groups)
            SetGroup(group, 100, -1, -1);
        AssertAsTheGameMadeIt(Hit(null, MakeAgent(50), Kick).Blow);
        AssertAsTheGameMadeIt(Hit(MakeAgent(50), null, Kick).Blow);
        AssertAsTheGameMadeIt(Hit(MakeAgent(50), MakeAgent(50, isHuman: false), Kick).Blow);
        AssertAsTheGameMadeIt(Hit(MakeAgent(50), MakeAgent(50, mounted: true), Kick).Blow);
        AssertAsTheGameMadeIt(Hit(Standard, WeaponClass.Dagger).Blow);
        foreach (var weaponClass in new[] { WeaponClass.Bow, WeaponClass.Crossbow, WeaponClass.Undefined })
            AssertAsTheGameMadeIt(Hit(Bash, weaponClass).Blow);
    }
}
