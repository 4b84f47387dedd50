// Stand-in for Android's Android.Content and Android.Content.PM namespaces (Mono.Android): only
// what the app calls, answered by the stand-in device in Device.cs. See the README.
using System;
using Android.StandIn;

namespace Android.Content
{
    /// <summary>
    /// What activities and services share: the package, resources, system services and
    /// starting activities, all on the device.
    /// </summary>
    public class Context
    {
        public const string AlarmService = "alarm";
        public const string NotificationService = "notification";
        public const string PowerService = "power";

        public string PackageName => Device.Current.PackageName;

        public PM.PackageManager PackageManager => new PM.PackageManager();

        public object GetSystemService(string name) => Device.Current.GetSystemService(name);

        public string GetString(int resId) => Device.Current.GetString(resId);

        public void StartActivity(Intent intent) => Device.Current.StartActivity(intent);
    }

    /// <summary>
    /// Names an action and the component that handles it.
    /// </summary>
    public class Intent
    {
        internal readonly Type Component;

        public Intent(Context packageContext, Type type) => Component = type;

        public Intent(string action, Android.Net.Uri uri, Context packageContext, Type type) : this(packageContext, type) => Action = action;

        public string Action { get; set; }
    }

    public interface IDialogInterface { }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    /// <summary>
    /// Tells that a dialog button was pressed.
    /// </summary>
    public class DialogClickEventArgs : EventArgs { }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    /// <summary>
    /// Reads the package's details from its manifest.
    /// </summary>
    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { VersionName = Device.Current.VersionName };
    }

    /// <summary>
    /// A package's version.
    /// </summary>
    public class PackageInfo
    {
        public string VersionName { get; set; }
    }
}
