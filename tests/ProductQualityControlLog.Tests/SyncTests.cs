/*
 * Tests check that records written through LocalDao are synced to a stub ComtabApi service. Each
 * test gets a fresh database and a running service started against Phone.Host. It inserts or
 * deletes a record, polls until the sync outcome is visible, then inspects the JSON rows the
 * service captured in Inserted or Deleted. The refusal test starts the service with a different
 * password and reads the error log through Phone.WithLog.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ProductQualityControlLog.Resources.Models;
using Xunit;

namespace ProductQualityControlLog.Tests
{
    public class SyncTests
    {
        /// <summary>
        /// Each call stamps TimeChecked with the current time; the fixed product, 12 and 165 are
        /// the values the assertions expect back from the service.
        /// </summary>
        static CookLogModel Check() =>
            new CookLogModel { Product = "Biscuits", Quantity = 12, Temperature = 165, TimeChecked = DateTime.Now, IsTimerActive = true };

        /// <summary>
        /// Polls every 100 ms for up to 20 seconds; the final Assert re-evaluates the condition so
        /// a timeout fails the test instead of passing silently.
        /// </summary>
        static void WaitUntil(Func<bool> done)
        {
            for (var end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end;)
            {
                Thread.Sleep(100);
            }
            Assert.True(done());
        }

        static async Task WithService(string password, Action<ComtabApi, LocalDao> test)
        {
            var dao = Phone.FreshDatabase();
            var api = ComtabApi.Start(Phone.Host, "YOUR_API_USERNAME", password);
            try
            {
                // The test body is a synchronous Action, so WaitUntil blocks this thread until the
                // sync finishes.
                test(api, dao);
            }
            finally
            {
                // Runs even when an assertion throws, so a failed test still shuts the service
                // down.
                await api.App.StopAsync();
            }
        }

        [Fact]
        public Task ANewEntryReachesTheServiceAndIsMarkedSent() => WithService("YOUR_API_PASSWORD", (api, dao) =>
        {
            var check = Check();
            dao.InsertRecord(check);
            // Single() also requires exactly one displayed record; it throws from inside WaitUntil
            // otherwise.
            WaitUntil(() => dao.GetDisplayRecords(DateTime.Now).Single().Status == "s");

            var row = api.Inserted.Single();
            Assert.Equal(Environment.MachineName, row.GetProperty("AccountNumber").GetString(), ignoreCase: true);
            Assert.Equal((check.Id, "Biscuits", 12, 165, "PQCL"), (row.GetProperty("LocalLogId").GetInt32(), row.GetProperty("FinishedProduct").GetString(), row.GetProperty("Quantity").GetInt32(), row.GetProperty("Temp").GetInt32(), row.GetProperty("CreatedBy").GetString()));
            Assert.Equal(check.TimeChecked, row.GetProperty("Time").GetDateTime());
            // ActivationDate must fall between the check's own time and the moment of assertion.
            Assert.InRange(row.GetProperty("ActivationDate").GetDateTime(), check.TimeChecked, DateTime.Now);
        });

        [Fact]
        public Task ADeletionReachesTheServiceAndTheRecordLeavesTheTable() => WithService("YOUR_API_PASSWORD", (api, dao) =>
        {
            var check = Check();
            dao.InsertRecord(check);
            WaitUntil(() => dao.GetDisplayRecords(DateTime.Now).Single().Status == "s");
            dao.DeleteRecord(check);
            // Waits for both sides, because the service may record the deletion before the local
            // table is updated.
            WaitUntil(() => api.Deleted.Count == 1 && dao.GetDeletedUnSyncdRecords().Count == 0);

            var row = api.Deleted.Single();
            Assert.Equal((check.Id, "PQCL"), (row.GetProperty("LocalLogId").GetInt32(), row.GetProperty("ModifiedBy").GetString()));
            Assert.Equal(Environment.MachineName, row.GetProperty("AccountNumber").GetString(), ignoreCase: true);
            Assert.Empty(dao.GetDisplayRecords(DateTime.Now));
        });

        [Fact]
        public Task ARefusedSyncLeavesTheRecordsUnmarkedAndLogsTheError() => WithService("not the password", (api, dao) =>
            Phone.WithLog(errors =>
            {
                var check = Check();
                dao.InsertRecord(check);
                // The refusal is visible only through the logged error prefix, after which the
                // record must still be unsynced with status "c".
                WaitUntil(() => errors.ToString().Contains("E/RemoteDaoInsertRecord: "));
                Assert.Equal("c", dao.GetCreatedUnSyncdRecords().Single().Status);
                dao.DeleteRecord(check);
                WaitUntil(() => errors.ToString().Contains("E/RemoteDaoDeleteRecord: "));
                Assert.Equal("d", dao.GetDeletedUnSyncdRecords().Single().Status);
                Assert.Empty(api.Inserted.Concat(api.Deleted));
            }));
    }
}
