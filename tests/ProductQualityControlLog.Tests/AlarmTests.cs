using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using ProductQualityControlLog.Resources.Models;
using Xunit;

namespace ProductQualityControlLog.Tests
{
    public class AlarmTests
    {
        /// <summary>
        /// Only the sound name is left off this expected notification line, so each test appends
        /// the resource it expects to be played.
        /// </summary>
        const string Notification = "notification 1002 \"Product Quality Control Log\" \"Some food items are ready to be removed from the hotcase!\" sound ";

        /// <summary>
        /// Five seconds after the ringing should have stopped, the screen must show neither the
        /// notification nor a held wake lock.
        /// </summary>
        static void AssertRingingEnded(Android.StandIn.Device device)
        {
            string screen = device.Do("wait 5");
            Assert.DoesNotContain("notification 1002", screen);
            Assert.DoesNotContain("wake lock held", screen);
        }

        [Fact]
        public void EachRecordGetsAnAlarmThatRingsUntilTheNotificationIsTapped()
        {
            var device = Phone.Start();
            device.LogCheck("Fried Pickles", "165", "12");
            string screen = device.LogCheck("Bone In Chicken", "170", "8");
            var records = new LocalDao().GetCreatedUnSyncdRecords();

            // Each alarm line carries its record's removal time and the action
            // "timer.ACTION_SHOW|" followed by the record id, and alarms are listed by removal
            // time.
            Assert.Equal(records.OrderBy(r => r.RemovalTime).Select(r => "alarm " + r.RemovalTime.ToString("yyyy-MM-dd HH:mm:ss") + " timer.ACTION_SHOW|" + r.Id), Phone.Alarms(screen));
            // Records come newest first, so the chicken, logged last, holds 240 minutes and the
            // pickles hold 60.
            Assert.Equal(new[] { 240, 60 }, records.Select(r => (int)Math.Round((r.RemovalTime - r.TimeChecked).TotalMinutes)));

            device.Do("tap menu_button");
            device.Do("tap Beep");
            // One pending alarm fires with the Beep sound chosen; the other must stay scheduled.
            device.Do("alarm");
            screen = device.Do("wait 3");
            Assert.Contains(Notification + "timesUp\n", screen);
            Assert.Contains("wake lock held\n", screen);
            Assert.Single(Phone.Alarms(screen));

            // Tapping the notification is what has to end the ringing here.
            device.Do("notification 1002");
            AssertRingingEnded(device);
        }

        [Fact]
        public void StopCancelsOnlyItsRecordsAlarmAndEndsTheRinging()
        {
            var device = Phone.Start();
            device.LogCheck("Fried Pickles", "165", "12");
            device.LogCheck("Bone In Chicken", "170", "8");
            // The newest record comes first, so this is the chicken's id.
            int chicken = new LocalDao().GetCreatedUnSyncdRecords().First().Id;
            // Row 1 is the older pickles row, so after this only the chicken's alarm may remain.
            string screen = device.Do("tap stop_button 1");
            Assert.EndsWith("timer.ACTION_SHOW|" + chicken, Phone.Alarms(screen).Single());

            device.Do("alarm");
            // No sound was picked from the menu, so the Rooster default plays PotOn.
            Assert.Contains(Notification + "PotOn\n", device.Do("wait 3"));
            screen = device.Do("tap stop_button 0");
            Assert.DoesNotContain("notification 1002", screen);
            Assert.Empty(Phone.Alarms(screen));
            AssertRingingEnded(device);
        }

        [Fact]
        public void AnOverdueRowAsksForRemovalWhileAFilterRowKeepsNoTimer()
        {
            var device = Phone.Start();
            device.LogCheck("Biscuits", "165", "12");
            device.Do("tap button_addnewfragment_open");
            device.Do("pick product_spinner Filter Fryer A");
            device.Do("tap button_add");
            var dao = new LocalDao();
            var biscuits = dao.GetCreatedUnSyncdRecords().Single(r => r.Product == "Biscuits");
            biscuits.RemovalTime = DateTime.Now.AddMinutes(-1);
            dao.UpdateRecord(biscuits);
            ((MainActivity)GlobalContext.gContext).RefreshListView();
            string screen = device.Screen();

            Assert.Matches("^row 0: background #ffa0a0 \\| desc_text \"Filter Fryer A\" .*endtime_text \"--:--\"", Phone.Line(screen, "row 0"));
            Assert.Matches("^row 1: background #ffffff \\| desc_text \"Biscuits\" .*endtime_text \"REMOVE FROM HOTCASE!\"", Phone.Line(screen, "row 1"));

            // A row scrolled out red from a filter and handed back for a running item.
            var adapter = new LogListViewAdapter(GlobalContext.gContext, new List<CookLogModel> { new CookLogModel { Product = "Filter Fryer A" }, new CookLogModel { Product = "Biscuits", RemovalTime = DateTime.Now.AddHours(1) } });
            // The filter row's view is handed back as convertView for the running item, so its
            // background must be reset rather than kept.
            Assert.Equal("#ffffff", adapter.GetView(1, adapter.GetView(0, null, null), null).Background);
        }

        [Fact]
        public void TheServiceLogsAnUnknownActionAndPostsNothing()
        {
            var device = Phone.Start();
            Phone.WithLog(errors =>
            {
                // The action has the shape of a real one but names no known constant, and it is
                // sent straight to the service.
                var intent = new Intent("timer.ACTION_UNKNOWN|1", null, GlobalContext.gContext, typeof(TimerNotificationService));
                PendingIntent.GetService(GlobalContext.gContext, 0, intent, PendingIntentFlags.UpdateCurrent).Send();
                Assert.DoesNotContain("notification", device.Do("wait 3"));
                Assert.Contains("E/OnHandleIntent: Undefined constant used: timer.ACTION_UNKNOWN|1", errors.ToString());
            });
        }
    }
}
