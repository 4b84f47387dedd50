using Android.App;
using Android.Content;
using Android.OS;
using System.Runtime.CompilerServices;

namespace ProductQualityControlLog.Resources.Helpers
{
    /// <summary>
    /// Keeps one process-wide wake lock in a static field. Every call to Acquire replaces the
    /// previous lock, so at most one is held at a time; timer threads take turns at the field.
    /// </summary>
    public class WakeLockerHelper
    {
        static PowerManager.WakeLock wakeLock;

        /// <summary>
        /// Acquire the WakeLock
        /// </summary>
        /// <param name="ctx"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void Acquire(Context ctx)
        {
            try
            {
                if (wakeLock != null)
                {
                    // Releases the old lock before making a new one, so repeated timer ticks do
                    // not pile up held locks.
                    wakeLock.Release();
                }

                PowerManager pm = (PowerManager)ctx.GetSystemService(Context.PowerService);
                // A full lock with AcquireCausesWakeup turns the screen on when it is acquired.
                // OnAfterRelease keeps the screen on for a short while after release.
                wakeLock = pm.NewWakeLock(WakeLockFlags.Full | WakeLockFlags.AcquireCausesWakeup | WakeLockFlags.OnAfterRelease, "MainActivity");
                //Acquire the lock
                wakeLock.Acquire();
            }
            catch (System.Exception ex)
            {
                Android.Util.Log.Error("Acquire", ex.Message);
            }
        }

        /// <summary>
        /// Releases the WakeLock
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void Release()
        {
            //Release the lock
            if (wakeLock != null)
            {
                // Clearing the field lets a later Acquire skip the release step, so a lock is
                // never released twice.
                wakeLock.Release(); wakeLock = null;
            }
        }
    }
}
