// Stand-in for the Xam.Plugins.Vibrate package (not served here): says that the phone vibrated.
using System;
using Plugin.Vibrate.Abstractions;

namespace Plugin.Vibrate.Abstractions
{
    public interface IVibrate
    {
        void Vibration(int milliseconds = 500);
    }
}

namespace Plugin.Vibrate
{
    public static class CrossVibrate
    {
        public static IVibrate Current { get; } = new ConsoleVibrate();
    }

    class ConsoleVibrate : IVibrate
    {
        public void Vibration(int milliseconds = 500) => Console.WriteLine($"(the phone vibrates for {milliseconds} ms)");
    }
}
