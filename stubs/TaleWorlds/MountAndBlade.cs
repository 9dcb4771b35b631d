// Stand-in for the game's TaleWorlds.MountAndBlade: a plain stand-in, not the game. It starts a
// module from its SubModule.xml and makes melee blows, keeping only the state that shows what a
// blow did to an agent.
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using TaleWorlds.Core;
using TaleWorlds.Library;

namespace TaleWorlds.MountAndBlade
{
    [AttributeUsage(AttributeTargets.All)]
    public class MBCallbackAttribute : Attribute
    {
    }

    public abstract class MBSubModuleBase
    {
        protected internal virtual void OnSubModuleLoad()
        {
        }

        protected internal virtual void OnSubModuleUnloaded()
        {
        }

        protected internal virtual void OnBeforeInitialModuleScreenSetAsRoot()
        {
        }
    }

    /// <summary>The game's part of starting and ending the modules.</summary>
    public static class ModuleStarter
    {
        /// <summary>
        /// Reads the module folder's SubModule.xml, loads each DLL it names and creates its
        /// SubModuleClassType, then calls OnSubModuleLoad and OnBeforeInitialModuleScreenSetAsRoot.
        /// </summary>
        public static List<MBSubModuleBase> Start(string moduleFolder)
        {
            var subModules = new List<MBSubModuleBase>();
            foreach (var entry in XDocument.Load(Path.Combine(moduleFolder, "SubModule.xml")).Descendants("SubModule"))
            {
                var assembly = Assembly.LoadFrom(Path.Combine(moduleFolder, entry.Element("DLLName").Attribute("value").Value));
                var type = assembly.GetType(entry.Element("SubModuleClassType").Attribute("value").Value, true);
                var subModule = (MBSubModuleBase)Activator.CreateInstance(type);
                subModule.OnSubModuleLoad();
                subModules.Add(subModule);
            }
            subModules.ForEach(subModule => subModule.OnBeforeInitialModuleScreenSetAsRoot());
            return subModules;
        }

        /// <summary>Called when the game ends.</summary>
        public static void End(List<MBSubModuleBase> subModules) => subModules.ForEach(subModule => subModule.OnSubModuleUnloaded());
    }

    public enum CrushThroughState
    {
        None
    }

    public struct AttackCollisionData
    {
        public AgentAttackType AttackType;
        public int BaseDamage;
        public bool AttackBlockedWithShield;
    }

    public struct MissionWeapon
    {
        public WeaponComponentData CurrentUsageItem;
    }

    public struct Blow
    {
        public AgentAttackType AttackType;
        public BlowFlags BlowFlag;
        public int InflictedDamage;
        public float AttackerStunPeriod;
        public float DefenderStunPeriod;
    }

    public class Agent
    {
        public bool IsHuman { get; init; }
        public bool HasMount { get; init; }
        public BasicCharacterObject Character { get; init; }

        public bool WantsToYell { get; private set; }
        public bool DroppedWeapon { get; private set; }
        public List<Blow> RegisteredBlows { get; } = new();

        public void SetWantsToYell() => WantsToYell = true;

        public void HandleDropWeapon(bool isDefendPressed, EquipmentIndex forcedSlotIndexToDropWeaponFrom) => DroppedWeapon = true;

        public void RegisterBlow(Blow blow, ref AttackCollisionData collisionData) => RegisteredBlows.Add(blow);
    }

    public class Mission
    {
        /// <summary>
        /// Makes the blow of a melee hit: its attack type and the collision's base damage, no flags
        /// and no stuns. Never inlined, so that a patch on it always runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Blow CreateMeleeBlow(Agent attackerAgent, Agent victimAgent, in AttackCollisionData collisionData, in MissionWeapon attackerWeapon,
            CrushThroughState crushThroughState, Vec3 blowDirection, Vec3 swingDirection, bool cancelDamage)
        {
            return new Blow
            {
                AttackType = collisionData.AttackType,
                InflictedDamage = cancelDamage ? 0 : collisionData.BaseDamage
            };
        }
    }
}
