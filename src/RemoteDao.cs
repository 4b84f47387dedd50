/*
 * Pushes locally pending cook-log changes to the remote HTTP API, then settles them in the local
 * table. InsertRecord and DeleteRecord each read pending rows through a new LocalDao, get a bearer
 * token from GetToken, and send every pending row in one JSON array. Only a response body of
 * exactly "true" counts as success; then UpdateUnSyncdRecords marks created rows "s" or removes
 * deleted rows. Any exception is logged, and the method sleeps five minutes and calls itself
 * again, up to 10 times per RemoteDao instance, blocking its thread throughout.
 */
using Android.Bluetooth;
using Android.Util;
using Newtonsoft.Json;
using ProductQualityControlLog.Resources.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace ProductQualityControlLog
{
    /// <summary>
    /// The two fail counters are instance fields that are never reset, so an instance gets 10
    /// retries per method over its lifetime, not per call.
    /// </summary>
    public class RemoteDao
    {
        // host address: the PQCL_API_HOST setting, else the company's service.
        static string host = Environment.GetEnvironmentVariable("PQCL_API_HOST") ?? "https://comtab-api.example/";

        // to track how many times it failed to insert the record to the remote database. 
        private int InsertFailCount = 0;

        // to track how many times it failed to delete the record to the remote database. 
        private int DeleteFailCount = 0;


        /// <summary>
        /// Insert the record(s) into the remote database.
        /// </summary>
        public void InsertRecord(DateTime activationDate)
        {
            try
            {
                // A new LocalDao is made on each attempt, so each retry re-reads the table and
                // also picks up rows created since the last attempt.
                LocalDao localDao = new LocalDao();
                List<CookLogModel> list = localDao.GetCreatedUnSyncdRecords();
                // If the local read failed and returned null, Count throws and the call goes to
                // the retry path. An empty list skips the request, and the later
                // UpdateUnSyncdRecords call does nothing.
                if (list.Count > 0)
                {
                    // GetToken returns null on failure; the post is still sent, and any reply
                    // other than "true" leads to the retry path.
                    string token = GetToken();

                    //Post the data
                    using (HttpClient client = new HttpClient())
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                        List<InsertProductQualityControlLogModel> postModel = new List<InsertProductQualityControlLogModel>();
                        // The Bluetooth adapter's device name is sent as AccountNumber. On a
                        // device without Bluetooth, DefaultAdapter is null and none is sent.
                        BluetoothAdapter myDeviceAdapter = BluetoothAdapter.DefaultAdapter;
                        foreach (CookLogModel item in list)
                        {
                            // LocalLogId carries the local row Id, which the delete request later
                            // sends again to identify the same record.
                            postModel.Add(new InsertProductQualityControlLogModel
                            {
                                AccountNumber = myDeviceAdapter?.Name,
                                LocalLogId = item.Id,
                                FinishedProduct = item.Product,
                                Quantity = item.Quantity,
                                Time = item.TimeChecked,
                                Temp = item.Temperature,
                                ActivationDate = activationDate,
                                CreatedBy = "PQCL"
                            });
                        }

                        //Serialize the data
                        string data = JsonConvert.SerializeObject(postModel);

                        // Result blocks this thread until the response arrives. The status code is
                        // not checked; only the body decides success.
                        var response = client.PostAsync(host + "api/ProductQualityControlLog/Insert", new StringContent(data, Encoding.UTF8, "application/json")).Result;
                        using (HttpContent content = response.Content)
                        {
                            // The comparison is exact, so a body such as "True", a quoted JSON
                            // string or trailing whitespace counts as failure.
                            if (content.ReadAsStringAsync().Result != "true")
                                throw new Exception();
                        }
                    }
                }

                //Update the syncd records.
                localDao.UpdateUnSyncdRecords(list);
            }
            catch (Exception ex)
            {
                Log.Error("RemoteDaoInsertRecord", ex.Message);
                Log.Info("RemoteDaoInsertRecord", host + "api/ProductQualityControlLog/Insert");
                // With 10 retries of 300000 ms (5 minutes) each, one call can make up to 11
                // attempts and hold its thread for about 50 minutes. The same activationDate is
                // reused on every retry.
                if (InsertFailCount < 10)
                {
                    InsertFailCount++;
                    Thread.Sleep(300000);
                    InsertRecord(activationDate);
                }
            }
        }

        /// <summary>
        /// Delete the record(s) from the remote database.
        /// </summary>
        public void DeleteRecord(DateTime deactivationDate)
        {
            try
            {
                LocalDao localDao = new LocalDao();
                // Deleted rows stay in the table with status "d" until this request succeeds, so
                // they are resent on each attempt.
                List<CookLogModel> list = localDao.GetDeletedUnSyncdRecords();
                if (list.Count > 0)
                {
                    string token = GetToken();

                    //Post the data
                    using (HttpClient client = new HttpClient())
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                        List<DeleteProductQualityControlLogModel> postModel = new List<DeleteProductQualityControlLogModel>();
                        BluetoothAdapter myDeviceAdapter = BluetoothAdapter.DefaultAdapter;
                        foreach (CookLogModel item in list)
                        {
                            // Only the identifying fields and the deactivation time are sent, not
                            // the product data.
                            postModel.Add(new DeleteProductQualityControlLogModel
                            {
                                AccountNumber = myDeviceAdapter?.Name,
                                LocalLogId = item.Id,
                                DeactivationDate = deactivationDate,
                                ModifiedBy = "PQCL"
                            });
                        }

                        //Serialize the data
                        string data = JsonConvert.SerializeObject(postModel);

                        // Unlike the insert, this uses PUT, with the same exact "true" check
                        // below.
                        var response = client.PutAsync(host + "api/ProductQualityControlLog/Delete", new StringContent(data, Encoding.UTF8, "application/json")).Result;
                        using (HttpContent content = response.Content)
                        {
                            if (content.ReadAsStringAsync().Result != "true")
                                throw new Exception();
                        }
                    }
                }

                //Update the syncd records.
                localDao.UpdateUnSyncdRecords(list);
            }
            catch (Exception ex)
            {
                Log.Error("RemoteDaoDeleteRecord", ex.Message);
                Log.Info("RemoteDaoDeleteRecord", host + "api/ProductQualityControlLog/Delete");
                // Works like the insert retry, with its own counter, so delete failures do not use
                // up insert retries.
                if (DeleteFailCount < 10)
                {
                    DeleteFailCount++;
                    Thread.Sleep(300000);
                    DeleteRecord(deactivationDate);
                }
            }
        }

        /// <summary>
        /// Get the Token for authentication.
        /// </summary>
        /// <returns>The string token.</returns>
        private string GetToken()
        {
            // Requests a token with a form-encoded password grant to the host's Token endpoint.
            using (HttpClient client = new HttpClient())
            {
                try
                {
                    //Authenticate
                    List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>()
                    {
                        new KeyValuePair<string, string>("grant_type", "password"),
                        new KeyValuePair<string, string>("username", "YOUR_API_USERNAME"),
                        new KeyValuePair<string, string>("Password", "YOUR_API_PASSWORD")
                    };

                    var data = new FormUrlEncodedContent(pairs);
                    var response = client.PostAsync(host + "Token", data).Result;

                    var str = response.Content.ReadAsStringAsync().Result;
                    var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(str);
                    // If the reply has no access_token key, or is not a flat JSON object, an
                    // exception is thrown and caught below.
                    return result["access_token"];
                }
                catch (Exception ex)
                {
                    Log.Error("GetToken", ex.Message);
                    // Null goes back to the caller, which still sends its request with this token.
                    return null;
                }
            }
        }
    }
}
