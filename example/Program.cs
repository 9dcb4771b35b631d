// The game's part, in short: starts the module from its SubModule.xml, then makes one melee hit
// per argument "Attack,WeaponClass,attackerAthletics,victimAthletics[,blocked][,mounted]" and
// prints what came back.
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;

// Start reads SubModule.xml from the program's own folder, so the module's DLL and that file must
// sit beside the executable. The list it returns is handed to End after the loop.
var subModules = ModuleStarter.Start(AppContext.BaseDirectory);
var mission = new Mission();
foreach (var arg in args)
{
    var parts = arg.Split(',');
    var attacker = MakeAgent(int.Parse(parts[2]), false);
    // The optional flags are found with Contains anywhere in the argument, so "blocked" and
    // "mounted" may come in either order, and only the victim can be mounted.
    var victim = MakeAgent(int.Parse(parts[3]), parts.Contains("mounted"));
    var collisionData = new AttackCollisionData
    {
        AttackType = Enum.Parse<AgentAttackType>(parts[0]),
        BaseDamage = 10,
        AttackBlockedWithShield = parts.Contains("blocked")
    };
    var weapon = new MissionWeapon { CurrentUsageItem = new WeaponComponentData { WeaponClass = Enum.Parse<WeaponClass>(parts[1]) } };
    // cancelDamage is false, so the unpatched blow keeps the base damage of 10. For
    // "Kick,Undefined,50,50", any flag, stun or other damage printed comes from a patch on this
    // method.
    var blow = mission.CreateMeleeBlow(attacker, victim, collisionData, weapon, CrushThroughState.None, new Vec3(), new Vec3(), false);
    Console.WriteLine($"{arg}: BlowFlag {blow.BlowFlag}, InflictedDamage {blow.InflictedDamage}, AttackerStunPeriod {blow.AttackerStunPeriod}, "
        + $"DefenderStunPeriod {blow.DefenderStunPeriod}, victim dropped weapon {victim.DroppedWeapon}, blow registered on attacker {attacker.RegisteredBlows.Count > 0}");
}
ModuleStarter.End(subModules);

static Agent MakeAgent(int athletics, bool mounted)
{
    var character = new BasicCharacterObject();
    character.SetSkillValue(DefaultSkills.Athletics, athletics);
    return new Agent { IsHuman = true, HasMount = mounted, Character = character };
}
