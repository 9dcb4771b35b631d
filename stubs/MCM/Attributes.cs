// Stand-in for the settings mod's (MCM) menu attributes: they carry what the in-game menu would
// show; the menu itself is not rebuilt.
namespace MCM.Abstractions.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SettingPropertyGroupAttribute(string groupName) : Attribute
    {
        public string GroupName { get; } = groupName;
    }
}

namespace MCM.Abstractions.Attributes.v2
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SettingPropertyBoolAttribute(string displayName) : Attribute
    {
        public string DisplayName { get; } = displayName;
        public int Order { get; set; }
        public bool RequireRestart { get; set; }
        public string HintText { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SettingPropertyIntegerAttribute(string displayName, int minValue, int maxValue, string valueFormat) : Attribute
    {
        public string DisplayName { get; } = displayName;
        public int MinValue { get; } = minValue;
        public int MaxValue { get; } = maxValue;
        public string ValueFormat { get; } = valueFormat;
        public int Order { get; set; }
        public bool RequireRestart { get; set; }
        public string HintText { get; set; }
    }
}
