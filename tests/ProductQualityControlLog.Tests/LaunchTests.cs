/*
 * Boots the app and checks the full main screen, and that tapping an absent view id leaves the
 * screen unchanged.
 */
using Xunit;

namespace ProductQualityControlLog.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void SplashLaunchesTheMainScreen()
        {
            var device = Phone.Start();
            string screen = device.Screen();

            Assert.Equal("[MainActivity]\n  menu_button\n  button_date \"TODAY\"\n  button_addnewfragment_open image plusbutton\n  timer_item_listview\n  version_label \"v1.0\"\n", screen);
            Assert.Equal("no view nowhere on the screen\n" + screen, device.Do("tap nowhere"));
        }
    }
}
