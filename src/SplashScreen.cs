/*
 * Launcher activity that sets no content view, so only the Splash theme shows while it immediately
 * starts MainActivity. NoHistory keeps it out of the back stack, so pressing Back from
 * MainActivity does not return here. Any startup exception is logged and not rethrown.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;

namespace ProductQualityControlLog
{
    [Activity(Label = "@string/app_name", MainLauncher = true, Theme = "@style/Theme.Splash", NoHistory = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class SplashScreen : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                StartActivity(new Intent(Application.Context, typeof(MainActivity)));
            }
            catch (System.Exception ex)
            {
                Log.Error("SplashScreen_OnCreate", ex.Message);
            }
        }
    }
}
