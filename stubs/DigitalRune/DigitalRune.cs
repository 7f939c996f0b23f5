// Stand-in for DigitalRune's base library parts the game calls: ResourcePool, Licensing (DigitalRune) and
// Parallel/Task (DigitalRune.Threading; the work runs at once, on the calling thread).
using System;

namespace DigitalRune
{
    public static class ResourcePool
    {
        /// <summary>The stand-ins pool nothing.</summary>
        public static void ClearAll() { }
    }

    public static class Licensing
    {
        /// <summary>There is no licence check in the stand-ins: the key is neither kept nor checked.</summary>
        public static void AddSerialNumber(string serialNumber) { }
    }
}

namespace DigitalRune.Threading
{
    /// <summary>Handle of work started with Parallel.Start; the default value is a finished task too.</summary>
    public struct Task
    {
        public void Wait() { }
    }

    public static class Parallel
    {
        public static Task Start(Action action)
        {
            action();
            return new Task();
        }
    }
}
