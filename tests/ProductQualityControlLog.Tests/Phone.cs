using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.StandIn;
using Xunit;

// The device and the app keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProductQualityControlLog.Tests
{
    /// <summary>
    /// Boots the stand-in device on a fresh database, and reads its screen. RemoteDao is pointed
    /// at a free loopback port, where the service stand-in runs only while a test starts it.
    /// </summary>
    static class Phone
    {
        public static readonly string Host;

        static Phone()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Host = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            Environment.SetEnvironmentVariable("PQCL_API_HOST", Host);
            // Each refused sync holds a pool thread in RemoteDao's five-minute retry wait.
            ThreadPool.SetMinThreads(64, 64);
        }

        public static LocalDao FreshDatabase()
        {
            // Without xunit's context, the test does not wait out LocalDao's async void syncs.
            SynchronizationContext.SetSynchronizationContext(null);
            var dao = new LocalDao();
            dao.DeleteTable();
            dao.CreateTable();
            return dao;
        }

        public static Device Start()
        {
            FreshDatabase();
            return Device.Start(typeof(MainActivity).Assembly);
        }

        /// <summary>
        /// Logs a product through the add dialog and answers the screen after Add.
        /// </summary>
        public static string LogCheck(this Device device, string product, string temperature, string quantity)
        {
            device.Do("tap button_addnewfragment_open");
            device.Do("pick product_spinner " + product);
            device.Do("type temperature_edit " + temperature);
            device.Do("type quantity_edit " + quantity);
            return device.Do("tap button_add");
        }

        /// <summary>
        /// The screen's line that starts with the given text, trimmed, or null.
        /// </summary>
        public static string Line(string screen, string start) =>
            screen.Split('\n').Select(line => line.Trim()).FirstOrDefault(line => line.StartsWith(start));

        /// <summary>
        /// Runs the test with standard error, where the app logs, read into the writer it gets.
        /// </summary>
        public static void WithLog(Action<StringWriter> test)
        {
            var log = new StringWriter();
            var standardError = Console.Error;
            Console.SetError(TextWriter.Synchronized(log));
            try
            {
                test(log);
            }
            finally
            {
                Console.SetError(standardError);
            }
        }

        public static string[] Alarms(string screen) =>
            screen.Split('\n').Where(line => line.StartsWith("alarm ")).ToArray();
    }
}
