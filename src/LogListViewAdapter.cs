/*
 * Binds a list of CookLogModel records to rows showing product, quantity, check time, temperature
 * and time left. When GetView meets an active record with no removal time, it starts that record's
 * timer. It saves the removal time through LocalDao and schedules an exact wake-up alarm to
 * TimerNotificationService. The stop button and a long press act on the row's record through the
 * position kept in view Tags. Both update or delete the record and cancel its alarm, and then
 * MainActivity rebuilds the list, so the context passed in must be MainActivity.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ProductQualityControlLog.Resources.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ProductQualityControlLog
{
    public class LogListViewAdapter : BaseAdapter<CookLogModel>
    {
        List<CookLogModel> logList;
        Context context;
        LocalDao dao = new LocalDao();

        public LogListViewAdapter(Context context, List<CookLogModel> itemList)
        {
            logList = itemList;
            this.context = context;
        }

        public override CookLogModel this[int position] { get { return logList[position]; } }

        public override int Count { get { return logList.Count(); } }

        /// <summary>
        /// Item ids are just positions, so they change whenever the list is rebuilt.
        /// </summary>
        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = null;
            try
            {
                // A recycled row is reused when one is given, so every text and colour below must
                // be set on each call.
                view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.ListViewTimerItem, null, false);
                TextView textViewTimerDesc = view.FindViewById<TextView>(Resource.Id.desc_text);
                textViewTimerDesc.Text = logList[position].Product;

                TextView textViewQuantity = view.FindViewById<TextView>(Resource.Id.quantity_text);
                textViewQuantity.Text = logList[position].Quantity.ToString();

                TextView textViewCheckedTime = view.FindViewById<TextView>(Resource.Id.checkedtime_text);
                // A twelve-hour clock with AM/PM, for example 02:30 PM.
                textViewCheckedTime.Text = logList[position].TimeChecked.ToString("hh:mm tt");

                TextView textViewCheckedTemp = view.FindViewById<TextView>(Resource.Id.checkedtemp_text);
                textViewCheckedTemp.Text = logList[position].Temperature.ToString();

                TextView textViewTimeLeft = view.FindViewById<TextView>(Resource.Id.endtime_text);

                //set endtime
                if(logList[position].IsTimerActive && logList[position].RemovalTime == DateTime.MinValue)
                {
                    StartTimer(logList[position]);
                }

                // A recycled row may still be red from a filter item, so each row starts white
                // with black text, and only a filter row turns red below.
                view.SetBackgroundColor(Color.ParseColor("#ffffff"));
                textViewTimerDesc.SetTextColor(Color.ParseColor("#000000"));
                textViewQuantity.SetTextColor(Color.ParseColor("#000000"));
                textViewCheckedTime.SetTextColor(Color.ParseColor("#000000"));
                textViewTimeLeft.SetTextColor(Color.ParseColor("#000000"));

                //update endtime text
                if (logList[position].RemovalTime > DateTime.Now)
                {
                    var timeLeft = logList[position].RemovalTime.Subtract(DateTime.Now);
                    var text = timeLeft.ToString("hh\\:mm");

                    textViewTimeLeft.Text = text;
                }
                else if(IsItemFilter(logList[position].Product))
                {
                    textViewTimeLeft.Text = "--:--";
                    view.SetBackgroundColor(Color.ParseColor("#ffa0a0"));
                }
                else if (logList[position].RemovalTime != DateTime.MinValue && logList[position].RemovalTime < DateTime.Now && !IsItemFilter(logList[position].Product))
                {
                    textViewTimeLeft.Text = "REMOVE FROM HOTCASE!";
                }
                else if (logList[position].RemovalTime == DateTime.MinValue)
                {
                    textViewTimeLeft.Text = "--:--";
                }

                ImageButton stopButton = view.FindViewById<ImageButton>(Resource.Id.stop_button);
                // Positions are kept in the Tags and rewritten on every bind, so the handlers
                // below always read the row's current position.
                stopButton.Tag = position;
                view.Tag = position;
                // Handlers are attached only to freshly inflated views, because attaching them to
                // recycled rows would add another handler each time.
                if (convertView == null)
                {
                    stopButton.Click += (sender, e) =>
                    {
                        StopButtonClick(logList[(int)((ImageButton)sender).Tag]);
                    };

                    view.LongClick += (sender, e) =>
                    {
                        DeleteButtonClick(logList[(int)((View)sender).Tag]);
                    };
                }

                return view;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("GetView", ex.Message);
                return view;
            }
        }


        /// <summary>
        /// Deletes only after the user confirms in a dialog; choosing Cancel just shows a toast.
        /// </summary>
        private void DeleteButtonClick(CookLogModel item)
        {
            try
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(context);
                builder.SetTitle("Confirm delete");
                builder.SetMessage("Are you sure you want to DELETE this log?  It will be gone forever...");
                builder.SetPositiveButton("Delete", delegate (Object senderAlert, DialogClickEventArgs args)
                {
                    dao.DeleteRecord(item);
                    // logList itself is not changed here. The shown list is rebuilt from the
                    // database by RefreshListView inside CancelNotifications.
                    NotifyDataSetChanged();
                    // Alarm intents are keyed by the record's Id, so cancellation targets this
                    // record's alarm wherever the row now stands.
                    CancelNotifications(item.Id);
                });
                builder.SetNegativeButton("Cancel", delegate (Object senderAlert, DialogClickEventArgs args)
                {
                    Toast.MakeText(context, "Cancelled!", ToastLength.Short).Show();
                });

                Dialog dialog = builder.Create();
                dialog.Show();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("DeleteButtonClick", ex.Message);
            }
        }

        /// <summary>
        /// Clearing RemovalTime and IsTimerActive stops GetView from restarting the timer and makes
        /// the row show dashes.
        /// </summary>
        private void StopButtonClick(CookLogModel item)
        {
            try
            {
                    item.RemovalTime = DateTime.MinValue;
                    item.IsTimerActive = false;
                    dao.UpdateRecord(item);
                    NotifyDataSetChanged();
                    CancelNotifications(item.Id);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("StopButtonClick", ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the main list, cancels the record's pending alarm, sends the delete action and
        /// clears notification 1002. The context is cast to MainActivity for the refresh.
        /// </summary>
        private void CancelNotifications(int recordId)
        {
            try
            {
                ((MainActivity)context).RefreshListView();

                AlarmManager manager = (AlarmManager)context.GetSystemService(Context.AlarmService);
                Intent intentShow = new Intent(Constants.ACTION_SHOW_ALARM + "|" + recordId, null, context, typeof(TimerNotificationService));
                // PendingIntents match on action and request code. Rebuilding the same action
                // string with code 0 finds the alarm StartTimer scheduled for this record, so
                // Cancel can remove it.
                PendingIntent pendingUpdateIntent = PendingIntent.GetService(context, 0, intentShow, PendingIntentFlags.UpdateCurrent);
                manager.Cancel(pendingUpdateIntent);

                Intent intentDelete = new Intent(Constants.ACTION_DELETE_ALARM + "|" + recordId, null, context, typeof(TimerNotificationService));
                PendingIntent pendingDeleteIntent = PendingIntent.GetService(context, 0, intentDelete, PendingIntentFlags.UpdateCurrent);
                // Sends the delete action to the notification service for this record in
                // addition to cancelling the alarm.
                pendingDeleteIntent.Send();

                NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
				notificationManager.Cancel(1002);
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("CancelNotifications", ex.Message);
            }
        }

        /// <summary>
        /// Sets the removal time from the product's expiration time in milliseconds, saves it, and
        /// schedules an exact wake-up alarm for that moment. Filter products get no timer.
        /// </summary>
        private void StartTimer(CookLogModel item)
        {
            try
            {
                if (!IsItemFilter(item.Product))
                {
                    item.RemovalTime = DateTime.Now.AddMilliseconds(ProductTimerHelper.GetProductExpirationTime(item.Product));
                    dao.UpdateRecord(item);

                    AlarmManager manager = (AlarmManager)context.GetSystemService(Context.AlarmService);
                    Intent intent = new Intent(Constants.ACTION_SHOW_ALARM + "|" + item.Id, null, context, typeof(TimerNotificationService));
                    PendingIntent pendingUpdateIntent = PendingIntent.GetService(context, 0, intent, PendingIntentFlags.UpdateCurrent);

                    // RtcWakeup takes wall-clock milliseconds since the epoch, so the alarm time
                    // is now plus the same expiration. For example, a 30-minute expiration adds
                    // 1,800,000 ms.
                    long timeToSound = Java.Lang.JavaSystem.CurrentTimeMillis() + ProductTimerHelper.GetProductExpirationTime(item.Product);
                    manager.SetExact(AlarmType.RtcWakeup, timeToSound, pendingUpdateIntent);

                    item.RemovalTime = DateTime.Now.AddMilliseconds(ProductTimerHelper.GetProductExpirationTime(item.Product));
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("StartButtonClick", ex.Message);
            }
        }

        /// <summary>
        /// Names containing "Filter", matched case-sensitively, count as filter products.
        /// </summary>
        private bool IsItemFilter(string item)
        {
            if(item.Contains("Filter"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
