using Android.App;
using Android.Content;
using System;
using System.Linq;
using System.Timers;
using ProductQualityControlLog.Resources.Helpers;
using ProductQualityControlLog.Resources.Models;


namespace ProductQualityControlLog
{
    /// <summary>
    /// Both intent actions handled below are sent to this service. Exported = false keeps them to
    /// this app.
    /// </summary>
    [Android.App.Service(Exported = false)]
    public class TimerNotificationService : IntentService
    {
        /// <summary>
        /// Shared by every timer this service creates. Each cancel counts it up, which stops all
        /// repeating notifications started before it the next time each timer fires.
        /// </summary>
        static int userCancelCount;

        //constructor - this needed to be added for OnHandleIntent to work.
        public TimerNotificationService() { }

        public override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnHandleIntent(Intent intent)
        {
            try
            {
                // The action may carry extra text after a '|'; only the part before the first '|'
                // picks the case. An intent with a null action throws here, and the catch below
                // logs it.
                switch (intent.Action.Split('|')[0])
                {
                    case Constants.ACTION_SHOW_ALARM:
                        SetupRepeatingNotification();
                        ((MainActivity)GlobalContext.gContext).RefreshListView();
                        break;

                    case Constants.ACTION_DELETE_ALARM:
                        DeleteNotification();
                        break;

                    default:
                        // The exception lands in the catch below and is only logged.
                        throw new InvalidOperationException("Undefined constant used: " + intent.Action);
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("OnHandleIntent", ex.Message);
            }
        }

        /// <summary>
        /// Posts notification 1002 every 2.5 s on a System.Timers thread until the user dismisses
        /// it. Each SHOW action starts one more timer, and all of them post the same notification.
        /// </summary>
        void SetupRepeatingNotification()
        {
            try
            {
                var timer = new Timer(2500);
                int startCancelCount = userCancelCount;
                timer.Elapsed += (sender, e) =>
                {
                    try
                    {
                        if (startCancelCount == userCancelCount)
                        {
                            // Each tick wakes the screen and takes a new full wake lock in place
                            // of the old one. The lock is released when the timer stops.
                            WakeLockerHelper.Acquire(this);

                            // Tapping the notification sends the DELETE action back to this
                            // service, which counts a cancel. Request code 0 with
                            // UpdateCurrent reuses a single PendingIntent.
                            Intent deleteIntent = new Intent(Constants.ACTION_DELETE_ALARM, null, this, typeof(TimerNotificationService));
                            PendingIntent pendingIntent = PendingIntent.GetService(this, 0, deleteIntent, PendingIntentFlags.UpdateCurrent);
                            Notification.Builder notification = new Notification.Builder(this);
                            notification.SetAutoCancel(true)
                                           .SetSound(MainActivity.NotificationSoundUri)
                                           .SetSmallIcon(Resource.Drawable.AlarmIcon)
                                           .SetContentTitle(GetString(Resource.String.app_name))
                                           .SetContentIntent(pendingIntent)
                                           .SetContentText("Some food items are ready to be removed from the hotcase!");
                            var nMgr = (NotificationManager)GetSystemService(NotificationService);
                            // The fixed id 1002 makes every tick replace the same notification
                            // rather than stack new ones, and the sound plays each time.
                            nMgr.Notify(1002, notification.Build());

                        }
                        else
                        {
                            timer.Stop();
                            WakeLockerHelper.Release();
                        }
                    }

                    catch (Exception ex)
                    {
                        Android.Util.Log.Error("SetupRepeatingNotification - timer elapsed", ex.Message);
                    }
                };
                timer.Start();
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("SetupRepeatingNotification", ex.Message);
            }
        }

        void DeleteNotification()
        {

            userCancelCount++;
        }
    }
}
