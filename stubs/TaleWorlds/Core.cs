// Stand-in for the game's TaleWorlds.Core: a plain stand-in, not the game, with only the members
// that the module calls.
namespace TaleWorlds.Core
{
    public enum BlowFlags
    {
        None,
        KnockBack,
        KnockDown,
        ShrugOff
    }

    public enum AgentAttackType
    {
        Standard,
        Bash,
        Kick
    }

    public enum WeaponClass
    {
        Undefined,
        Dagger,
        OneHandedSword,
        TwoHandedSword,
        OneHandedAxe,
        TwoHandedAxe,
        Mace,
        Pick,
        TwoHandedMace,
        OneHandedPolearm,
        TwoHandedPolearm,
        LowGripPolearm,
        Bow,
        Crossbow,
        ThrowingAxe,
        ThrowingKnife,
        Javelin,
        SmallShield,
        LargeShield
    }

    public enum EquipmentIndex
    {
        None = -1
    }

    public class WeaponComponentData
    {
        public WeaponClass WeaponClass { get; init; }
    }

    public class SkillObject
    {
    }

    public static class DefaultSkills
    {
        public static SkillObject Athletics { get; } = new();
    }

    public class BasicCharacterObject
    {
        private readonly Dictionary<SkillObject, int> skills = new();

        public void SetSkillValue(SkillObject skill, int value) => skills[skill] = value;

        public int GetSkillValue(SkillObject skill) => skills.GetValueOrDefault(skill);
    }

    public static class MBRandom
    {
        /// <summary>A whole number from min up to, but not including, max.</summary>
        public static int RandomInt(int min, int max) => Random.Shared.Next(min, max);
    }
}
