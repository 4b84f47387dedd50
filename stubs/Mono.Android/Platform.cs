// Stand-in for the smaller Android namespaces the app calls (Mono.Android): Android.OS, Util,
// Graphics, Net, Bluetooth, Runtime and Java.Lang, answered by the stand-in device in Device.cs.
// See the README.
using System;
using System.Threading;

namespace Android.OS
{
    public class Bundle { }

    [Flags]
    public enum WakeLockFlags
    {
        Full = 26,
        AcquireCausesWakeup = 268435456,
        OnAfterRelease = 536870912
    }

    /// <summary>
    /// Counts the wake locks held.
    /// </summary>
    public class PowerManager
    {
        internal int Held;

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock { manager = this };

        /// <summary>
        /// A lock that is held from Acquire to Release.
        /// </summary>
        public class WakeLock
        {
            internal PowerManager manager;
            bool held;

            public void Acquire()
            {
                if (!held)
                {
                    held = true;
                    Interlocked.Increment(ref manager.Held);
                }
            }

            public void Release()
            {
                if (held)
                {
                    held = false;
                    Interlocked.Decrement(ref manager.Held);
                }
            }
        }
    }
}

namespace Android.Util
{
    /// <summary>
    /// Writes "E/Tag: message" lines to standard error.
    /// </summary>
    public static class Log
    {
        public static void Error(string tag, string msg) => Console.Error.WriteLine("E/" + tag + ": " + msg);

        public static void Info(string tag, string msg) => Console.Error.WriteLine("I/" + tag + ": " + msg);

        public static void Debug(string tag, string msg) => Console.Error.WriteLine("D/" + tag + ": " + msg);
    }
}

namespace Android.Graphics
{
    /// <summary>
    /// An RGB colour, shown as #rrggbb.
    /// </summary>
    public struct Color
    {
        int rgb;

        public static Color ParseColor(string colorString) => new Color { rgb = Convert.ToInt32(colorString.Substring(1), 16) & 0xffffff };

        public override string ToString() => "#" + rgb.ToString("x6");
    }
}

namespace Android.Net
{
    /// <summary>
    /// A resource or web address.
    /// </summary>
    public class Uri
    {
        string text;

        public static Uri Parse(string uriString) => new Uri { text = uriString };

        public override string ToString() => text;
    }
}

namespace Android.Bluetooth
{
    /// <summary>
    /// The device's Bluetooth adapter, named as the machine is.
    /// </summary>
    public class BluetoothAdapter
    {
        public static BluetoothAdapter DefaultAdapter => new BluetoothAdapter();

        public string Name => System.Net.Dns.GetHostName();
    }
}

namespace Android.Runtime
{
    /// <summary>
    /// Resource ids are fixed here, so there is nothing to update.
    /// </summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Java.Lang
{
    /// <summary>
    /// The wall clock as Java tells it.
    /// </summary>
    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
