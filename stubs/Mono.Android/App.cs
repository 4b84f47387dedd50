// Stand-in for Android's Android.App namespace (Mono.Android): only what the app calls, run by
// the stand-in device in Device.cs. See the README.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// Marks an activity; the device starts the one with MainLauncher and drops one with
    /// NoHistory from the stack once it has started another.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    /// <summary>
    /// Marks a service.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    /// <summary>
    /// A screen: its content view, inflated from a layout, is what the device shows.
    /// </summary>
    public class Activity : Context
    {
        internal View Content;

        public FragmentManager FragmentManager => new FragmentManager { Activity = this };

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnResume() { }

        protected virtual void OnPause() { }

        internal void Create()
        {
            OnCreate(null);
            OnResume();
        }

        internal void Pause() => OnPause();

        public bool RequestWindowFeature(WindowFeatures featureId) => true;

        public void SetContentView(int layoutResID) => Content = Device.Current.Inflate(layoutResID);

        public T FindViewById<T>(int id) where T : View => Content?.FindViewById<T>(id);

        public void RunOnUiThread(Action action) => Device.Current.RunOnUiThread(action);
    }

    /// <summary>
    /// The application; its Context is the device's own.
    /// </summary>
    public class Application : Context
    {
        public static Context Context => Device.Current.AppContext;
    }

    /// <summary>
    /// A background component the device creates when an intent names it.
    /// </summary>
    public class Service : Context
    {
        public virtual void OnCreate() { }
    }

    /// <summary>
    /// A service whose intents the device hands to OnHandleIntent on a worker thread.
    /// </summary>
    public abstract class IntentService : Service
    {
        protected abstract void OnHandleIntent(Intent intent);

        internal void HandleIntent(Intent intent) => OnHandleIntent(intent);
    }

    /// <summary>
    /// Reaches the activity that shows fragments.
    /// </summary>
    public class FragmentManager
    {
        internal Activity Activity;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction { Manager = this };
    }

    /// <summary>
    /// A transaction that shows a fragment at once.
    /// </summary>
    public class FragmentTransaction
    {
        internal FragmentManager Manager;
    }

    /// <summary>
    /// A fragment shown as a dialog: OnCreateDialog's, else one that holds OnCreateView's view.
    /// </summary>
    public class DialogFragment
    {
        Dialog dialog;

        public Activity Activity { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => null;

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnDismiss(IDialogInterface dialog) { }

        public void Show(FragmentTransaction transaction, string tag) => Show(transaction.Manager, tag);

        public void Show(FragmentManager manager, string tag)
        {
            Activity = manager.Activity;
            dialog = OnCreateDialog(null) ?? new Dialog(Activity) { Content = OnCreateView(LayoutInflater.From(Activity), null, null) };
            dialog.Dismissed = OnDismiss;
            dialog.Show();
        }

        public void Dismiss() => dialog?.Dismiss();
    }

    /// <summary>
    /// A window over the activity: a view, or a title, message and buttons.
    /// </summary>
    public class Dialog : IDialogInterface
    {
        internal View Content;
        internal string Title;
        internal string Message;
        internal readonly List<(string Text, Action<Dialog> Press)> Buttons = new List<(string, Action<Dialog>)>();
        internal Action<Dialog> Dismissed;

        public Dialog(Context context) { }

        public void Show() => Device.Current.Dialogs.Add(this);

        public void Dismiss()
        {
            if (Device.Current.Dialogs.Remove(this))
            {
                Dismissed?.Invoke(this);
            }
        }
    }

    /// <summary>
    /// A dialog with a title, a message and buttons, made by its Builder.
    /// </summary>
    public class AlertDialog : Dialog
    {
        AlertDialog(Context context) : base(context) { }

        /// <summary>
        /// Collects the dialog's parts; a button's handler runs, then the dialog closes.
        /// </summary>
        public class Builder
        {
            readonly AlertDialog dialog;

            public Builder(Context context) => dialog = new AlertDialog(context);

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(text, handler);

            Builder SetButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons.Add((text, d => handler(d, new DialogClickEventArgs())));
                return this;
            }

            public AlertDialog Create() => dialog;
        }
    }

    /// <summary>
    /// A dialog that shows a date; the device's date command sets it and presses OK.
    /// </summary>
    public class DatePickerDialog : Dialog
    {
        internal DateTime Date;
        internal readonly IOnDateSetListener Listener;

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            Listener = listener;
            Date = new DateTime(year, month + 1, dayOfMonth);
        }

        /// <summary>
        /// Told the date picked; months count from 0.
        /// </summary>
        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }

    public enum AlarmType
    {
        RtcWakeup = 0
    }

    /// <summary>
    /// Keeps the alarms set, one per equal PendingIntent; the device fires each at its time.
    /// </summary>
    public class AlarmManager
    {
        internal readonly List<(long Time, PendingIntent Operation)> Alarms = new List<(long, PendingIntent)>();

        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            lock (Alarms)
            {
                Cancel(operation);
                Alarms.Add((triggerAtMillis, operation));
            }
        }

        public void Cancel(PendingIntent operation)
        {
            lock (Alarms)
            {
                Alarms.RemoveAll(alarm => alarm.Operation.Equals(operation));
            }
        }

        /// <summary>
        /// Takes the earliest alarm due by the given time, or null.
        /// </summary>
        internal PendingIntent TakeNext(long dueBy)
        {
            lock (Alarms)
            {
                Alarms.Sort((a, b) => a.Time.CompareTo(b.Time));
                if (Alarms.Count == 0 || Alarms[0].Time > dueBy)
                {
                    return null;
                }
                var next = Alarms[0].Operation;
                Alarms.RemoveAt(0);
                return next;
            }
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }

    /// <summary>
    /// An intent to start a service later; two are equal when their action, component and
    /// request code are.
    /// </summary>
    public class PendingIntent
    {
        internal Intent Intent;
        int requestCode;

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent { Intent = intent, requestCode = requestCode };

        public void Send() => Device.Current.StartService(Intent);

        public override bool Equals(object obj) =>
            obj is PendingIntent other && other.Intent.Action == Intent.Action && other.Intent.Component == Intent.Component && other.requestCode == requestCode;

        public override int GetHashCode() => HashCode.Combine(Intent.Action, Intent.Component, requestCode);
    }

    /// <summary>
    /// Keeps the posted notifications by id.
    /// </summary>
    public class NotificationManager
    {
        internal readonly Dictionary<int, Notification> Posted = new Dictionary<int, Notification>();

        public void Notify(int id, Notification notification)
        {
            lock (Posted)
            {
                Posted[id] = notification;
            }
        }

        public void Cancel(int id)
        {
            lock (Posted)
            {
                Posted.Remove(id);
            }
        }
    }

    /// <summary>
    /// A notification as its Builder made it.
    /// </summary>
    public class Notification
    {
        internal bool AutoCancel;
        internal Android.Net.Uri Sound;
        internal string Title;
        internal string Text;
        internal PendingIntent ContentIntent;

        /// <summary>
        /// Sets the notification's parts.
        /// </summary>
        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(Context context) { }

            public Builder SetAutoCancel(bool autoCancel)
            {
                notification.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetSound(Android.Net.Uri sound)
            {
                notification.Sound = sound;
                return this;
            }

            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentTitle(string title)
            {
                notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                notification.Text = text;
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                notification.ContentIntent = intent;
                return this;
            }

            public Notification Build() => notification;
        }
    }
}
