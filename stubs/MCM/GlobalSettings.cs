// Stand-in for the settings mod's (MCM) global settings: one shared instance per settings class,
// made with the class's defaults and holding the values stored in <FolderName>/<Id>.<FormatType>
// under the current directory, where that file exists.
using System.Text.Json;

namespace MCM.Abstractions.Base.Global
{
    public abstract class GlobalSettings<T> where T : GlobalSettings<T>, new()
    {
        private static T instance;

        public abstract string Id { get; }
        public abstract string DisplayName { get; }
        public abstract string FolderName { get; }
        public abstract string FormatType { get; }

        public static T Instance => instance ??= Load();

        private static T Load()
        {
            var defaults = new T();
            var path = Path.Combine(defaults.FolderName, defaults.Id + "." + defaults.FormatType);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : defaults;
        }
    }

    public abstract class AttributeGlobalSettings<T> : GlobalSettings<T> where T : GlobalSettings<T>, new()
    {
    }
}
