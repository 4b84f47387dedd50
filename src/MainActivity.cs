/*
 * The main screen lists the log records for a chosen date and rebuilds the list through a new
 * LogListViewAdapter. A one-minute timer triggers the rebuild, as do resuming, dialog dismissal, a
 * date change and the adapter's stop and delete actions. The timer starts when the activity is
 * created and resumed and stops when it is paused, and a static flag keeps only one running.
 * Adding records is enabled only while the date is today. A popup menu switches the public static
 * NotificationSoundUri between sound resources or null.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using ProductQualityControlLog.Resources.Events;
using ProductQualityControlLog.Resources.Models;
using System;
using System.Collections.Generic;
using Android.Net;

namespace ProductQualityControlLog
{
    /// <summary>
    /// Orientation and screen size changes are handled without recreating the activity, so its
    /// fields survive rotation.
    /// </summary>
    [Activity(Label = "@string/app_name", MainLauncher = false, Icon = "@drawable/TempIcon", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class MainActivity : Activity, IDialogInterfaceOnDismissListener
	{
		LocalDao dao = new LocalDao();
		LogListViewAdapter adapter;
        /// <summary>
        /// Static fields are shared by every instance of the activity; the list view and date
        /// button are reassigned in each OnCreate.
        /// </summary>
        static List<CookLogModel> timerItemList = new List<CookLogModel>();
        static ListView logListView;
        static Button dateButton;
        static DateTime selectedDate;
        /// <summary>
        /// Guards StartRefreshTimer so that only one timer is started; OnPause clears it.
        /// </summary>
        static bool refreshTimerStarted;
        static System.Timers.Timer refreshTimer;
        public static Android.Net.Uri NotificationSoundUri;
        PopupMenu myMenu;

        protected override void OnCreate(Bundle savedInstanceState)
		{
            RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.Main);

            // OnResume calls StartRefreshTimer too, and the flag keeps that call from starting a
            // second timer right after creation.
            StartRefreshTimer();

            ImageButton addNewFragmentButton = FindViewById<ImageButton>(Resource.Id.button_addnewfragment_open);
            addNewFragmentButton.Click += OpenAddNewFragmentButton_Click;

            dateButton = FindViewById<Button>(Resource.Id.button_date);
            SetDateButtonText("TODAY");
            dateButton.Click += DateButton_OnClick;
            // selectedDate decides which day's records GetDisplayRecords returns.
            selectedDate = DateTime.Now;

            // Creates the table before OnResume first loads the list.
            dao.CreateTable();

            ImageButton menuButton = FindViewById<ImageButton>(Resource.Id.menu_button);
            menuButton.Click += MenuButton_Click;
            myMenu = new PopupMenu(this, menuButton);
            myMenu.Inflate(Resource.Menu.PopupMenu);
            myMenu.MenuItemClick += MenuItem_Click;

            logListView = FindViewById<ListView>(Resource.Id.timer_item_listview);
            logListView.DividerHeight = 5;

            // The default sound is the same resource as the Rooster menu choice.
            NotificationSoundUri = Android.Net.Uri.Parse("android.resource://" + PackageName + "/" + Resource.Raw.PotOn);

            TextView versionText = FindViewById<TextView>(Resource.Id.version_label);
            versionText.Text = "v" + PackageManager.GetPackageInfo(PackageName, 0).VersionName;

            GlobalContext.gContext = this;
        }

        protected override void OnResume()
        {
            base.OnResume();
            StartRefreshTimer();
            RefreshListView();
        }

        /// <summary>
        /// Stops the refresh timer while the screen is away; OnResume starts it again for this
        /// activity.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            refreshTimer.Stop();
            refreshTimerStarted = false;
        }

        /// <summary>
        /// Runs when a dialog is dismissed, including the dismissal that AddNewLogFragment passes
        /// on.
        /// </summary>
        void IDialogInterfaceOnDismissListener.OnDismiss(IDialogInterface dialog)
        {
            RefreshListView();
        }

        private void StartRefreshTimer()
        {
            if (!refreshTimerStarted)
            {
                refreshTimerStarted = true;

                // Fires every 60,000 ms, one minute, so the time-left column stays current.
                // Elapsed runs off the UI thread, which is why the work goes through
                // RunOnUiThread.
                refreshTimer = new System.Timers.Timer(60000);
                refreshTimer.Elapsed += (sender, e) =>
                {
                    RunOnUiThread(() =>
                    {
                        // A new adapter makes every row bind again, which recomputes time left and
                        // starts timers for newly added records.
                        adapter = new LogListViewAdapter(this, dao.GetDisplayRecords(selectedDate));
                        logListView.Adapter = adapter;
                    });
                };

                refreshTimer.Start();
            }
        }

        private void OpenAddNewFragmentButton_Click(Object sender, EventArgs e)
        {
            var transaction = FragmentManager.BeginTransaction();
            var addNewFragment = new AddNewLogFragment();
            addNewFragment.Show(transaction, "AddNewLogFragment");
            addNewFragment.OnAddNewTimerComplete += AddNewLogFragment_onAddNewTimerComplete;
        }

        private void AddNewLogFragment_onAddNewTimerComplete(Object sender, OnAddNewTimerArgs e)
        {
            try
            {
                   // While the refresh timer runs, nothing is refreshed here; the dialog's
                   // dismissal then refreshes the list through OnDismiss.
                   if (!refreshTimerStarted)
                   {
                    RefreshListView();
                   }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("AddNewFragment_onAddNewTimerComplete", ex.Message);
            }
        }

        private void SetDateButtonText(string dateString)
        {
            ImageButton addNewFragmentButton = FindViewById<ImageButton>(Resource.Id.button_addnewfragment_open);

            // "TODAY" is the only text that enables the add button, so logs can be added only for
            // the current day.
            if (dateString == "TODAY")
            { 
                addNewFragmentButton.Enabled = true;
                addNewFragmentButton.SetImageResource(Resource.Drawable.plusbutton);
            }
            else
            {
                addNewFragmentButton.Enabled = false;
                addNewFragmentButton.SetImageResource(Resource.Drawable.plusbutton_disabled);
            }

            dateButton.SetText(dateString, TextView.BufferType.Normal);
        }

        private void DateButton_OnClick(object sender, EventArgs eventArgs)
        {
            // pass in the delegate (a lambda func) that will be called when the date is picked
            DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (DateTime pickedDate)
            {
                string buttonDateString = string.Empty;
                // Comparing short date strings tests whether both dates fall on the same calendar
                // day.
                if (pickedDate.ToShortDateString() == DateTime.Now.ToShortDateString())
                {
                    buttonDateString = "TODAY";
                    // Today is stored as the current time rather than the picked value.
                    selectedDate = DateTime.Now;
                }
                else
                {
                    buttonDateString = pickedDate.ToShortDateString();
                    selectedDate = pickedDate;
                }

                SetDateButtonText(buttonDateString);
                RefreshListView();
            });
            frag.Show(FragmentManager, DatePickerFragment.TAG);
        }

        private void DeleteClickedEvent(Object sender, OnDeleteArgs e)
        {
            RefreshListView();
        }

        public void RefreshListView()
        {
            try
            {
                // Runs the rebuild on the UI thread, so the adapter's callbacks and other threads
                // can call this method.
                RunOnUiThread(() =>
                {
                    adapter = new LogListViewAdapter(this, dao.GetDisplayRecords(selectedDate));
                    logListView.Adapter = adapter;
                });
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("RefreshListView", ex.Message);
            }
        }

        private void MenuButton_Click(object sender, EventArgs e)
        {
            myMenu.Show();
        }

        private void MenuItem_Click(Object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            try
            {
                // Matches on the menu item's title; any other title leaves the sound unchanged.
                switch (e.Item.ToString())
                {
                    case "None":
                        NotificationSoundUri = null;
                        e.Item.SetChecked(true);
                        break;
                    case "Beep":
                        NotificationSoundUri = Android.Net.Uri.Parse("android.resource://" + PackageName + "/" + Resource.Raw.timesUp);
                        e.Item.SetChecked(true);
                        break;
                    case "Rooster":
                        NotificationSoundUri = Android.Net.Uri.Parse("android.resource://" + PackageName + "/" + Resource.Raw.PotOn);
                        e.Item.SetChecked(true);
                        break;
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("MenuItem_Click", ex.Message);
            }
        }
    }
}
