using Android.Util;
using ProductQualityControlLog.Resources.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ProductQualityControlLog
{
    /// <summary>
    /// Stores check entries in a local SQLite table using a Status flag: "c" means created and not
    /// yet sent, "d" means marked deleted and not yet sent, and "s" means sent to the remote
    /// service.
    /// </summary>
    public class LocalDao
    {
        private RemoteDao remoteDao = new RemoteDao();

        // to track how many times it failed to update the syncd records.
        private int UpdateFailCount = 0;

        /// <summary>
        /// Create the table if it doesn't exist. 
        /// </summary>
        public void CreateTable()
        {
            try
            {
                using (SQLiteConnection connection = GetConnection())
                    connection.CreateTable<CookLogModel>();
            }
            catch (SQLiteException ex)
            {
                Log.Error("CreateTable", ex.Message);
            }
        }

        /// <summary>
        /// Insert a record. 
        /// </summary>
        /// <param name="item">Model to be inserted.</param>
        public async void InsertRecord(CookLogModel item)
        {
            try
            {
                using (SQLiteConnection connection = GetConnection())
                {
                    // Status is set before Insert so that the row is picked up by
                    // GetCreatedUnSyncdRecords when the remote insert runs.
                    item.Status = "c";
                    connection.Insert(item);
                }

                // The sync runs on a worker thread because RemoteDao blocks on HTTP results and
                // can sleep for minutes between retries. This method is async void, so the caller
                // cannot await it, and the catch below takes every exception, which would
                // otherwise crash the app.
                await Task.Run(() => remoteDao.InsertRecord(DateTime.Now));
            }
            catch (Exception ex)
            {
                Log.Error("InsertRecord", ex.Message);
            }
        }

        /// <summary>
        /// Get the created records by date. 
        /// </summary>
        public List<CookLogModel> GetCreatedUnSyncdRecords()
        {
            try
            {
                using (SQLiteConnection connection = GetConnection())
                {
                    // The whole table is loaded into memory and then filtered and sorted in LINQ
                    // to Objects, not in SQL.
                    var list = from item in connection.Table<CookLogModel>().ToList()
                               where item.Status == "c"
                               orderby item.TimeChecked descending
                               select item;

                    return list.ToList();
                }
            }
            catch (SQLiteException ex)
            {
                Log.Error("GetCreatedUnSyncdRecords", ex.Message);
                // This returns null, not an empty list, on a database error, so callers must check
                // for null before using Count.
                return null;
            }
        }

        /// <summary>
        /// Get the deleted records by date. 
        /// </summary>
        public List<CookLogModel> GetDeletedUnSyncdRecords()
        {
            try
            {
                using (SQLiteConnection connection = GetConnection())
                {
                    var list = from item in connection.Table<CookLogModel>().ToList()
                               where item.Status == "d"
                               orderby item.TimeChecked descending
                               select item;

                    return list.ToList();
                }
            }
            catch (SQLiteException ex)
            {
                Log.Error("GetDeletedUnSyncdRecords", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Get the records by date. 
        /// </summary>
        /// <param name="selectedDate">Selected date.</param>
        public List<CookLogModel> GetDisplayRecords(DateTime selectedDate)
        {
            try
            {
                using (SQLiteConnection connection = GetConnection())
                {
                    var list = from item in connection.Table<CookLogModel>().ToList()
                               where item.TimeChecked.Date == selectedDate.Date && item.Status != "d"
                               orderby item.TimeChecked descending
                               select item;

                    return list.ToList();
                }
            }
            catch (SQLiteException ex)
            {
                Log.Error("GetDisplayRecords", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Update a record. 
        /// </summary>
        /// <param name="item">Model to be updated.</param>
        public void UpdateRecord(CookLogModel item)
        {
            try
            {
                using (SQLiteConnection connection = GetConnection())
                    connection.Update(item);
            }
            catch (SQLiteException ex)
            {
                Log.Error("UpdateRecord", ex.Message);
            }
        }

        /// <summary>
        /// Drop the table. 
        /// </summary>
        public void DeleteTable()
        {
            try
            {
                using (SQLiteConnection connection = GetConnection())
                    connection.DropTable<CookLogModel>();
            }
            catch (SQLiteException ex)
            {
                Log.Error("DeleteTable", ex.Message);
            }
        }

        /// <summary>
        /// Set the status of the record to delete, and send the deletion to the remote database. 
        /// </summary>
        /// <param name="item">The item to be deleted.</param>
        public async void DeleteRecord(CookLogModel item)
        {
            try
            {
                using (SQLiteConnection connection = GetConnection())
                {
                    // This is a soft delete. The row is kept with status "d" so the remote delete
                    // can name its Id, and it is removed only in UpdateUnSyncdRecords.
                    item.Status = "d";
                    connection.Update(item);
                }

                await Task.Run(() => remoteDao.DeleteRecord(DateTime.Now));
            }
            catch (Exception ex)
            {
                Log.Error("DeleteRecord", ex.Message);
            }
        }

        /// <summary>
        /// Update the un-syncd records, by deleting if status is delete, and updating the status to syncd if it's create. 
        /// </summary>
        /// <param name="syncList">The list of records to update.</param>
        public void UpdateUnSyncdRecords(List<CookLogModel> syncList)
        {
            try
            {
                using (SQLiteConnection connection = GetConnection())
                {
                    foreach (CookLogModel item in syncList)
                    {
                        // Rows in any other status, such as "s", are skipped. The item's in-memory
                        // Status is not changed, only the database row.
                        if (item.Status == "d")
                            connection.Execute("DELETE FROM CookLogModel WHERE Id = ?", item.Id);
                        else if (item.Status == "c")
                            connection.Execute("UPDATE CookLogModel SET Status = ? WHERE Id = ?", "s", item.Id);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                Log.Error("UpdateUnSyncdRecords", ex.Message);

                // After a failure the whole list is retried after a random wait of 1 to 5 seconds,
                // up to 10 times per LocalDao instance, while holding the calling thread.
                // Statements that already ran before the error run again. The delete and update
                // statements have the same result when repeated.
                if (UpdateFailCount < 10)
                {
                    UpdateFailCount++;
                    Random random = new Random();
                    Thread.Sleep(random.Next(1000, 5000));
                    UpdateUnSyncdRecords(syncList);
                }
            }
        }

        /// <summary>
        /// Open the connection to the database. 
        /// </summary>
        /// <returns>the connection.</returns>
        private SQLiteConnection GetConnection()
        {
            try
            {
                // The database file is ProductLog/ProductLog.db under the app's Personal folder.
                // The directory is created first because SQLite can create the file but not its
                // missing parent folders.
                string baseDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "ProductLog");
                System.IO.Directory.CreateDirectory(baseDir);
                var path = System.IO.Path.Combine(baseDir, "ProductLog.db");
                // The second argument stores DateTime values as ticks, not as text.
                return new SQLiteConnection(path, true);
            }
            catch (Exception ex)
            {
                Log.Error("GetConnection", ex.Message);
                // On failure this returns null, and the using blocks in callers would then throw a
                // NullReferenceException rather than a SQLiteException.
                return null;
            }
        }
    }
}
