// Stand-in for the game's TaleWorlds.Library: a plain stand-in, not the game; the message log is
// the console.
namespace TaleWorlds.Library
{
    public struct Vec3
    {
    }

    public class InformationMessage(string information)
    {
        public string Information { get; } = information;
    }

    public static class InformationManager
    {
        public static void DisplayMessage(InformationMessage message) => Console.WriteLine(message.Information);
    }
}
