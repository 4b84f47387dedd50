// Stand-in for an Android phone (no emulator or device exists here): it launches the app, reads
// its resources, keeps one UI thread, the alarms, notifications and dialogs, and takes typed
// commands. See the README.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
    /// <summary>
    /// A list of items that a touch picks from: a popup menu or a spinner's drop-down.
    /// </summary>
    internal interface IPopup
    {
        IEnumerable<(string Text, bool Checked)> Items { get; }

        void Pick(int position);
    }

    /// <summary>
    /// Queues work posted to the UI thread.
    /// </summary>
    internal class UiContext : SynchronizationContext
    {
        readonly ConcurrentQueue<Action> queue;

        internal UiContext(ConcurrentQueue<Action> queue) => this.queue = queue;

        /// <summary>
        /// Posted work runs only when the UI thread drains the queue, between commands or during a
        /// wait, whereas Android's main looper runs it as soon as that thread is idle.
        /// </summary>
        public override void Post(SendOrPostCallback callback, object state) => queue.Enqueue(() => callback(state));
    }

    /// <summary>
    /// The phone. The thread that starts it is its UI thread, which runs the typed commands and,
    /// between them and during wait, what other threads queued for it.
    /// </summary>
    public class Device
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        public static Device Current { get; private set; }

        readonly string folder;
        readonly Type resource;
        readonly Thread uiThread = Thread.CurrentThread;
        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        readonly List<Thread> workers = new List<Thread>();
        readonly List<Activity> activities = new List<Activity>();
        readonly AlarmManager alarms = new AlarmManager();
        readonly NotificationManager notifications = new NotificationManager();
        readonly PowerManager power = new PowerManager();
        readonly Timer clock;

        internal readonly Context AppContext = new Context();
        internal readonly string PackageName;
        internal readonly string VersionName;
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal readonly List<string> Toasts = new List<string>();
        internal IPopup Popup;

        Device(Assembly app)
        {
            folder = Path.GetDirectoryName(app.Location);
            resource = app.GetTypes().First(type => type.Name == "Resource" && type.GetNestedType("Layout") != null);
            var manifest = XDocument.Load(Path.Combine(folder, "Properties", "AndroidManifest.xml")).Root;
            PackageName = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(AndroidNs + "versionName");
            // Alarms are checked once a second on a timer thread, so one can fire up to about a
            // second late and its service is started from that thread, whereas Android's SetExact
            // fires at the requested time.
            clock = new Timer(_ => FireAlarms(Java.Lang.JavaSystem.CurrentTimeMillis()), null, 1000, 1000);
        }

        /// <summary>
        /// Boots the phone afresh on this thread and launches the app's MainLauncher activity.
        /// Awaits on this thread resume through its queue, as on Android's main looper.
        /// </summary>
        public static Device Start(Assembly app)
        {
            Current?.clock.Dispose();
            var device = Current = new Device(app);
            SynchronizationContext.SetSynchronizationContext(new UiContext(device.queue));
            var launcher = app.GetTypes().First(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            device.StartActivity(new Intent(device.AppContext, launcher));
            device.Settle();
            return device;
        }

        /// <summary>
        /// Starts the app, then runs each line of input as a command, printing the screen at
        /// start and after each.
        /// </summary>
        public static void Run(Assembly app, TextReader input, TextWriter output)
        {
            var device = Start(app);
            output.Write(device.Screen());
            for (string line; (line = input.ReadLine()) != null;)
            {
                output.Write("> " + line + "\n" + device.Do(line));
            }
        }

        /// <summary>
        /// Runs one command and answers with what it said, if anything, and the screen.
        /// </summary>
        public string Do(string command)
        {
            var words = command.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            string said;
            try
            {
                said = words[0] switch
                {
                    "tap" => Touch(rest, false),
                    "longtap" => Touch(rest, true),
                    "type" => Type(rest),
                    "pick" => Pick(rest),
                    "date" => SetDate(DateTime.Parse(rest)),
                    "back" => Back(),
                    "notification" => TapNotification(int.Parse(rest)),
                    "alarm" => FireAlarms(long.MaxValue, 1) ? null : "no alarm is set",
                    "wait" => Wait(double.Parse(rest)),
                    _ => "commands: tap ID [ROW], longtap ID [ROW], tap TEXT, type ID TEXT, pick ID TEXT, date YYYY-MM-DD, back, notification ID, alarm, wait SECONDS"
                };
            }
            catch (FormatException)
            {
                said = "cannot read: " + command;
            }
            Settle();
            return (said == null ? string.Empty : said + "\n") + Screen();
        }

        string Touch(string target, bool longPress)
        {
            if (Popup != null)
            {
                int position = Popup.Items.ToList().FindIndex(item => item.Text == target);
                if (position < 0)
                {
                    return "no item " + target + " in the open menu";
                }
                var popup = Popup;
                Popup = null;
                popup.Pick(position);
                return null;
            }
            var dialog = Dialogs.LastOrDefault();
            int button = dialog?.Buttons.FindIndex(b => b.Text == target) ?? -1;
            if (button >= 0)
            {
                dialog.Buttons[button].Press(dialog);
                dialog.Dismiss();
                return null;
            }
            var view = Find(target, out string error);
            if (view == null || !view.Enabled)
            {
                return error ?? target + " is disabled";
            }
            if (view is Spinner spinner)
            {
                Popup = spinner;
            }
            else if (longPress)
            {
                view.PerformLongClick();
            }
            else
            {
                view.PerformClick();
            }
            return null;
        }

        string Type(string idAndText)
        {
            var words = idAndText.Split(' ', 2);
            if (!(Find(words[0], out string error) is EditText edit))
            {
                return error ?? words[0] + " takes no text";
            }
            edit.Text = words.Length > 1 ? words[1] : string.Empty;
            return null;
        }

        string Pick(string idAndText)
        {
            var words = idAndText.Split(' ', 2);
            if (!(Find(words[0], out string error) is Spinner spinner))
            {
                return error ?? words[0] + " is not a spinner";
            }
            int position = ((IPopup)spinner).Items.ToList().FindIndex(item => item.Text == (words.Length > 1 ? words[1] : string.Empty));
            if (position < 0)
            {
                return "no item " + idAndText + " in " + words[0];
            }
            ((IPopup)spinner).Pick(position);
            return null;
        }

        string SetDate(DateTime date)
        {
            if (!(Dialogs.LastOrDefault() is DatePickerDialog picker))
            {
                return "no date picker is open";
            }
            picker.Date = date;
            picker.Listener.OnDateSet(new DatePicker(), date.Year, date.Month - 1, date.Day);
            picker.Dismiss();
            return null;
        }

        string Back()
        {
            if (Popup != null)
            {
                Popup = null;
            }
            else if (Dialogs.Count > 0)
            {
                Dialogs[^1].Dismiss();
            }
            else if (activities.Count > 0)
            {
                // Back only calls OnPause before dropping the activity, whereas Android would also
                // stop and destroy it.
                activities[^1].Pause();
                activities.RemoveAt(activities.Count - 1);
            }
            return null;
        }

        string TapNotification(int id)
        {
            Notification notification;
            lock (notifications.Posted)
            {
                if (!notifications.Posted.TryGetValue(id, out notification))
                {
                    return "no notification " + id;
                }
                if (notification.AutoCancel)
                {
                    notifications.Posted.Remove(id);
                }
            }
            notification.ContentIntent?.Send();
            return null;
        }

        /// <summary>
        /// Fires the alarms due by the given time, earliest first, at most the given number.
        /// </summary>
        bool FireAlarms(long dueBy, int most = int.MaxValue)
        {
            int fired = 0;
            for (PendingIntent due; fired < most && (due = alarms.TakeNext(dueBy)) != null; fired++)
            {
                due.Send();
            }
            return fired > 0;
        }

        string Wait(double seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                Drain();
                Thread.Sleep(50);
            }
            return null;
        }

        /// <summary>
        /// Lets the services started finish their intents, then runs what they queued.
        /// </summary>
        void Settle()
        {
            Thread[] started;
            lock (workers)
            {
                started = workers.ToArray();
                workers.Clear();
            }
            foreach (var worker in started)
            {
                worker.Join(5000);
            }
            Drain();
        }

        void Drain()
        {
            while (queue.TryDequeue(out var action))
            {
                action();
            }
        }

        internal void RunOnUiThread(Action action)
        {
            if (Thread.CurrentThread == uiThread)
            {
                action();
            }
            else
            {
                queue.Enqueue(action);
            }
        }

        internal void StartActivity(Intent intent) => queue.Enqueue(() =>
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            var top = activities.LastOrDefault();
            activities.Add(activity);
            // The activity underneath is never paused when a new one starts, unlike Android, which
            // pauses it before the new one resumes.
            activity.Create();
            if (top?.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            {
                activities.Remove(top);
            }
        });

        internal void StartService(Intent intent)
        {
            // Each start makes a new service instance with its own OnCreate call and worker
            // thread, so intents can run in parallel, unlike Android's IntentService, which keeps
            // one running instance and handles its intents one at a time on a single worker
            // thread.
            var service = (IntentService)Activator.CreateInstance(intent.Component);
            service.OnCreate();
            var worker = new Thread(() => service.HandleIntent(intent)) { IsBackground = true };
            lock (workers)
            {
                workers.Add(worker);
            }
            worker.Start();
        }

        internal object GetSystemService(string name) => name switch
        {
            Context.AlarmService => alarms,
            Context.NotificationService => notifications,
            Context.PowerService => power,
            _ => null
        };

        /// <summary>
        /// The name of a resource id in the app's Resource class, or null.
        /// </summary>
        internal string Name(string kind, int id) =>
            resource.GetNestedType(kind)?.GetFields().FirstOrDefault(field => field.IsLiteral && (int)field.GetRawConstantValue() == id)?.Name;

        int Id(string kind, string reference) => (int)resource.GetNestedType(kind).GetField(reference.Split('/').Last()).GetRawConstantValue();

        internal XDocument ReadXml(string type, string kind, int id) => XDocument.Load(Path.Combine(folder, "Resources", type, Name(kind, id) + ".xml"));

        internal string GetString(int id) =>
            Directory.GetFiles(Path.Combine(folder, "Resources", "values"), "*.xml")
                .SelectMany(file => XDocument.Load(file).Root.Elements("string"))
                .First(element => (string)element.Attribute("name") == Name("String", id)).Value;

        internal View Inflate(int layout) => Build(ReadXml("layout", "Layout", layout).Root);

        /// <summary>
        /// Makes a view of the widget the element names, with its id, text, image and children.
        /// </summary>
        View Build(XElement element)
        {
            var assembly = typeof(View).Assembly;
            // An element that names no known widget becomes a plain ViewGroup, where Android's
            // inflater throws InflateException. Only the id, text and src attributes are read, and
            // all others, such as visibility, are ignored. The text is taken literally, so a
            // @string reference is not resolved as Android would resolve it.
            var type = assembly.GetType("Android.Widget." + element.Name.LocalName) ?? assembly.GetType("Android.Views." + element.Name.LocalName) ?? typeof(ViewGroup);
            var view = (View)Activator.CreateInstance(type);
            string Attribute(string name) => (string)element.Attribute(AndroidNs + name);
            if (Attribute("id") is string id)
            {
                view.Id = Id("Id", id);
            }
            if (view is TextView text)
            {
                text.Text = Attribute("text") ?? string.Empty;
            }
            if (view is ImageButton image && Attribute("src") is string src)
            {
                image.SetImageResource(Id("Drawable", src));
            }
            if (view is ViewGroup group)
            {
                group.Views.AddRange(element.Elements().Select(Build));
            }
            return view;
        }

        /// <summary>
        /// Finds a shown view by id name on the open dialog, else on the activity; with a row
        /// number, in that row of the list, or the row itself when the id is the list's.
        /// </summary>
        View Find(string target, out string error)
        {
            var words = target.Split(' ');
            var views = Shown(Dialogs.Count > 0 ? Dialogs[^1].Content : activities.LastOrDefault()?.Content);
            error = null;
            if (words.Length > 1 && int.TryParse(words[1], out int position))
            {
                var list = views.OfType<ListView>().FirstOrDefault();
                if (list == null || position < 0 || position >= list.Rows.Count)
                {
                    error = "no row " + position + " on the screen";
                    return null;
                }
                if (Name("Id", list.Id) == words[0])
                {
                    return list.Rows[position];
                }
                views = Shown(list.Rows[position]);
            }
            var view = views.FirstOrDefault(v => v.Id != 0 && Name("Id", v.Id) == words[0]);
            if (view == null)
            {
                error = "no view " + target + " on the screen";
            }
            return view;
        }

        static IEnumerable<View> Shown(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return Enumerable.Empty<View>();
            }
            return new[] { view }.Concat(view.Children.SelectMany(Shown));
        }

        /// <summary>
        /// The screen as text: the activity's views and list rows, the open dialog or menu,
        /// new toasts, notifications, the wake lock and the alarms set.
        /// </summary>
        public string Screen()
        {
            var screen = new StringBuilder();
            var activity = activities.LastOrDefault();
            screen.Append(activity == null ? "(no activity)\n" : "[" + activity.GetType().Name + "]\n");
            Lines(activity?.Content, screen);
            foreach (var dialog in Dialogs)
            {
                screen.Append("dialog" + (dialog.Title == null ? "" : " \"" + dialog.Title + "\"") + "\n");
                if (dialog.Message != null)
                {
                    screen.Append("  message \"" + dialog.Message + "\"\n");
                }
                if (dialog is DatePickerDialog picker)
                {
                    screen.Append("  date " + picker.Date.ToString("yyyy-MM-dd") + "\n");
                }
                Lines(dialog.Content, screen);
                if (dialog.Buttons.Count > 0)
                {
                    screen.Append("  buttons " + string.Join(" ", dialog.Buttons.Select(b => "[" + b.Text + "]")) + "\n");
                }
            }
            if (Popup != null)
            {
                screen.Append("menu " + string.Join(", ", Popup.Items.Select(item => (item.Checked ? "(x) " : "") + item.Text)) + "\n");
            }
            Toasts.ForEach(toast => screen.Append("toast \"" + toast + "\"\n"));
            Toasts.Clear();
            lock (notifications.Posted)
            {
                foreach (var (id, n) in notifications.Posted)
                {
                    string sound = n.Sound == null ? "none" : Name("Raw", int.TryParse(n.Sound.ToString().Split('/').Last(), out int raw) ? raw : 0) ?? n.Sound.ToString();
                    screen.Append("notification " + id + " \"" + n.Title + "\" \"" + n.Text + "\" sound " + sound + "\n");
                }
            }
            if (power.Held > 0)
            {
                screen.Append("wake lock held\n");
            }
            lock (alarms.Alarms)
            {
                foreach (var (time, operation) in alarms.Alarms.OrderBy(alarm => alarm.Time))
                {
                    screen.Append("alarm " + DateTimeOffset.FromUnixTimeMilliseconds(time).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss") + " " + operation.Intent.Action + "\n");
                }
            }
            return screen.ToString();
        }

        void Lines(View root, StringBuilder screen)
        {
            foreach (var view in Shown(root))
            {
                string line = Describe(view);
                if (line.Length > 0)
                {
                    screen.Append("  " + line + "\n");
                }
                if (view is ListView list)
                {
                    list.Draw();
                    for (int position = 0; position < list.Rows.Count; position++)
                    {
                        screen.Append("    row " + position + ": " + string.Join(" | ", Shown(list.Rows[position]).Select(Describe).Where(d => d.Length > 0)) + "\n");
                    }
                }
            }
        }

        string Describe(View view)
        {
            var parts = new List<string>();
            if (view.Id != 0)
            {
                parts.Add(Name("Id", view.Id));
            }
            if (view is Spinner spinner && spinner.Adapter != null)
            {
                parts.Add("\"" + ((TextView)spinner.Adapter.GetView(spinner.Selected, null, spinner)).Text + "\"");
            }
            if (view is TextView text && (!string.IsNullOrEmpty(text.Text) || view is EditText))
            {
                parts.Add("\"" + text.Text + "\"");
            }
            if (view is ImageButton image && image.Image != 0)
            {
                parts.Add("image " + Name("Drawable", image.Image));
            }
            if (!view.Enabled)
            {
                parts.Add("disabled");
            }
            if (view.Background != null)
            {
                parts.Add("background " + view.Background);
            }
            return string.Join(" ", parts);
        }
    }
}
