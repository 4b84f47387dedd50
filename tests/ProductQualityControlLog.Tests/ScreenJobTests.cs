using System;
using System.IO;
using System.Linq;
using ProductQualityControlLog.Resources.Models;
using Xunit;

namespace ProductQualityControlLog.Tests
{
    public class ScreenJobTests
    {
        const string SelectMessage = "toast \"You must select a product, enter a temperature, and a time.\"";
        const string RangeMessage = "toast \"The temperature must be between 140° and 220°.\"";

        /// <summary>
        /// Builds a record for direct insertion, bypassing the dialog, with no removal time set.
        /// </summary>
        static CookLogModel Stopped(string product, DateTime timeChecked) =>
            new CookLogModel { Product = product, Quantity = 4, Temperature = 170, TimeChecked = timeChecked };

        [Fact]
        public void LoggingACheckAddsARowWithItsHoldTimerAndAlarm()
        {
            var device = Phone.Start();
            device.Do("tap button_addnewfragment_open");
            // The spinner's menu marks the prompt as selected and lists products by name.
            Assert.StartsWith("menu (x) [Select Product...], Bacon, Bacon Biscuit, ", Phone.Line(device.Do("tap product_spinner"), "menu "));
            // Picking a product fills in its units.
            Assert.Equal("unit_text \"Pieces\"", Phone.Line(device.Do("tap Biscuits"), "unit_text"));
            device.Do("type temperature_edit 165");
            device.Do("type quantity_edit 12");
            string screen = device.Do("tap button_add");

            var record = new LocalDao().GetCreatedUnSyncdRecords().Single();
            Assert.DoesNotContain("dialog", screen);
            // The end time may read 02:59 or 03:00, since a second can pass between Add and the
            // screen being read.
            Assert.Matches("^row 0: background #ffffff \\| desc_text \"Biscuits\" \\| quantity_text \"12\" \\| checkedtime_text \"" + record.TimeChecked.ToString("hh:mm tt") + "\" \\| checkedtemp_text \"165\" \\| endtime_text \"0(2:59|3:00)\" \\| stop_button$", Phone.Line(screen, "row 0"));
            Assert.Equal("alarm " + record.RemovalTime.ToString("yyyy-MM-dd HH:mm:ss") + " timer.ACTION_SHOW|" + record.Id, Phone.Alarms(screen).Single());
            // A new record has status "c" and its timer running.
            Assert.Equal(("Biscuits", 12, 165, "c", true), (record.Product, record.Quantity, record.Temperature, record.Status, record.IsTimerActive));
            // The upper bound allows for the moment between taking the check time and computing
            // the removal time.
            Assert.InRange((record.RemovalTime - record.TimeChecked).TotalMinutes, 180, 180.1);
        }

        [Fact]
        public void ACheckTheDatabaseCannotTakeIsLoggedAndTheAppRunsOn()
        {
            var device = Phone.Start();
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ProductLog", "ProductLog.db");
            // A directory at the database's path makes the insert fail.
            File.Delete(file);
            Directory.CreateDirectory(file);
            try
            {
                Phone.WithLog(errors =>
                {
                    // No row appears after the failed insert.
                    Assert.Null(Phone.Line(device.LogCheck("Biscuits", "165", "12"), "row 0"));
                    Assert.Contains("E/InsertRecord: ", errors.ToString());
                });
            }
            finally
            {
                // Frees the path so the tests after this one can create the database again.
                Directory.Delete(file);
            }
        }

        [Fact]
        public void AddRefusesAMissingProductTemperatureOrQuantityAndAnOutOfRangeTemperature()
        {
            var device = Phone.Start();
            device.Do("tap button_addnewfragment_open");
            device.Do("type temperature_edit 165");
            device.Do("type quantity_edit 12");
            Assert.Contains(SelectMessage, device.Do("tap button_add"));
            device.Do("pick product_spinner Biscuits");
            // Typing with no text clears the field.
            device.Do("type temperature_edit");
            Assert.Contains(SelectMessage, device.Do("tap button_add"));
            device.Do("type temperature_edit 165");
            device.Do("type quantity_edit");
            Assert.Contains("toast \"You must enter a quantity.\"", device.Do("tap button_add"));
            device.Do("type quantity_edit 12");
            device.Do("type temperature_edit 139");
            // 139 lies just below the allowed range, and 221 just above it.
            Assert.Contains(RangeMessage, device.Do("tap button_add"));
            device.Do("type temperature_edit 221");
            string screen = device.Do("tap button_add");

            Assert.Contains(RangeMessage, screen);
            // A refused Add keeps the dialog open and stores nothing.
            Assert.Contains("\ndialog\n", screen);
            Assert.Null(Phone.Line(screen, "row 0"));
            Assert.Empty(new LocalDao().GetCreatedUnSyncdRecords());

            // Both ends of the range are accepted; this Add still has Biscuits at quantity 12 from
            // before.
            device.Do("type temperature_edit 140");
            device.Do("tap button_add");
            screen = device.LogCheck("Biscuits", "220", "12");
            // Newest first, so 220 comes before 140.
            Assert.Equal(new[] { 220, 140 }, new LocalDao().GetCreatedUnSyncdRecords().Select(r => r.Temperature));
            Assert.DoesNotContain("dialog", screen);
        }

        [Fact]
        public void AFilterProductHidesTemperatureAndQuantityAndHasNoTimer()
        {
            var device = Phone.Start();
            device.Do("tap button_addnewfragment_open");
            string screen = device.Do("pick product_spinner Filter Fryer A");
            foreach (string hidden in new[] { "addnewFragment_temperature_text", "temperature_edit", "addnewFragment_degrees", "quantity_edit" })
            {
                // A hidden view gets no line on the screen.
                Assert.Null(Phone.Line(screen, hidden));
            }
            Assert.NotNull(Phone.Line(device.Do("pick product_spinner Biscuits"), "temperature_edit"));
            device.Do("pick product_spinner Filter Fryer A");
            screen = device.Do("tap button_add");

            // A filter row stores zero temperature and quantity, shows "--:--" and gets no alarm.
            Assert.Matches("^row 0: background #ffa0a0 \\| desc_text \"Filter Fryer A\" \\| quantity_text \"0\" \\| checkedtime_text \"[^\"]+\" \\| checkedtemp_text \"0\" \\| endtime_text \"--:--\" \\| stop_button$", Phone.Line(screen, "row 0"));
            Assert.Empty(Phone.Alarms(screen));
            var record = new LocalDao().GetCreatedUnSyncdRecords().Single();
            Assert.Equal((0, 0), (record.Temperature, record.Quantity));
        }

        [Fact]
        public void StopEndsTheRowsTimer()
        {
            var device = Phone.Start();
            device.LogCheck("Biscuits", "165", "12");
            string screen = device.Do("tap stop_button 0");

            Assert.Contains("endtime_text \"--:--\"", Phone.Line(screen, "row 0"));
            Assert.Empty(Phone.Alarms(screen));
            Assert.False(new LocalDao().GetCreatedUnSyncdRecords().Single().IsTimerActive);
        }

        [Fact]
        public void DeleteAsksFirstThenHidesTheRowAndKeepsItMarkedForTheService()
        {
            var device = Phone.Start();
            device.LogCheck("Biscuits", "165", "12");
            // A long tap on a row asks for confirmation before deleting.
            Assert.Contains("dialog \"Confirm delete\"\n  message \"Are you sure you want to DELETE this log?  It will be gone forever...\"\n  buttons [Delete] [Cancel]\n", device.Do("longtap timer_item_listview 0"));
            string screen = device.Do("tap Cancel");
            Assert.Contains("toast \"Cancelled!\"", screen);
            Assert.NotNull(Phone.Line(screen, "row 0"));

            device.Do("longtap timer_item_listview 0");
            screen = device.Do("tap Delete");
            Assert.Null(Phone.Line(screen, "row 0"));
            Assert.Empty(Phone.Alarms(screen));
            // The deleted record stays in the database, listed among deleted records that are not
            // yet synced.
            Assert.Equal("Biscuits", new LocalDao().GetDeletedUnSyncdRecords().Single().Product);
        }

        [Fact]
        public void AnEarlierDayShowsItsOwnRecordsAndTakesNoNewOnes()
        {
            var device = Phone.Start();
            DateTime yesterday = DateTime.Now.AddDays(-1);
            new LocalDao().InsertRecord(Stopped("Champstix", yesterday));
            device.LogCheck("Biscuits", "165", "12");
            // The date picker opens on today.
            Assert.Contains("  date " + DateTime.Now.ToString("yyyy-MM-dd") + "\n", device.Do("tap button_date"));
            string screen = device.Do("date " + yesterday.ToString("yyyy-MM-dd"));

            // On an earlier day the add button is disabled and shows its disabled image.
            Assert.Contains("button_date \"" + yesterday.ToShortDateString() + "\"\n  button_addnewfragment_open image plusbutton_disabled disabled\n", screen);
            Assert.Contains("desc_text \"Champstix\"", Phone.Line(screen, "row 0"));
            Assert.Null(Phone.Line(screen, "row 1"));

            device.Do("tap button_date");
            screen = device.Do("date " + DateTime.Now.ToString("yyyy-MM-dd"));
            Assert.Contains("button_date \"TODAY\"\n  button_addnewfragment_open image plusbutton\n", screen);
            Assert.Contains("desc_text \"Biscuits\"", Phone.Line(screen, "row 0"));
            Assert.Null(Phone.Line(screen, "row 1"));
        }

        [Fact]
        public void TheMenuChoosesTheAlertSound()
        {
            var device = Phone.Start();
            // Sound choices are raw resource URIs under the app's package.
            string resources = "android.resource://" + GlobalContext.gContext.PackageName + "/";
            // Rooster is checked before any choice is made.
            Assert.Equal("menu None, Beep, (x) Rooster", Phone.Line(device.Do("tap menu_button"), "menu "));
            device.Do("tap Beep");
            Assert.Equal(resources + Resource.Raw.timesUp, MainActivity.NotificationSoundUri.ToString());
            Assert.Equal("menu None, (x) Beep, Rooster", Phone.Line(device.Do("tap menu_button"), "menu "));
            device.Do("tap None");
            // None clears the sound URI.
            Assert.Null(MainActivity.NotificationSoundUri);
            device.Do("tap menu_button");
            device.Do("tap Rooster");
            Assert.Equal(resources + Resource.Raw.PotOn, MainActivity.NotificationSoundUri.ToString());
        }

        [Fact]
        public void TheListIsRebuiltWhenTheAddDialogClosesAndEveryMinute()
        {
            var device = Phone.Start();
            var dao = new LocalDao();
            dao.InsertRecord(Stopped("Champstix", DateTime.Now));
            device.Do("tap button_addnewfragment_open");
            // Closing the add dialog with back rebuilds the list.
            Assert.Contains("desc_text \"Champstix\"", Phone.Line(device.Do("back"), "row 0"));

            dao.InsertRecord(Stopped("Biscuits", DateTime.Now));
            // One second on, the new record is not yet shown.
            Assert.Null(Phone.Line(device.Do("wait 1"), "row 1"));
            // After a minute the list is rebuilt, and the newer record takes row 0.
            Assert.Contains("desc_text \"Biscuits\"", Phone.Line(device.Do("wait 61"), "row 0"));
        }
    }
}
