/*
 * Shows a dialog where the user picks a product, enters a temperature and a quantity, and saves a
 * new log record through LocalDao. OnCreateView fills the spinner from ProductTimerHelper and
 * wires up the handlers. Choosing a product updates the unit label, and hides the temperature and
 * quantity inputs when the product's name contains "Filter". The add button validates the input,
 * inserts a CookLogModel marked active with no removal time, raises OnAddNewTimerComplete and
 * dismisses the dialog. OnDismiss then passes the dismissal on to the host activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using ProductQualityControlLog.Resources.Events;
using ProductQualityControlLog.Resources.Models;

namespace ProductQualityControlLog
{
    public class AddNewLogFragment : DialogFragment
    {
        LocalDao dao = new LocalDao();
        View view;
        Spinner productSpinner;
        EditText temperatureEdit;
        EditText quantityEdit;
        TextView unitText;
        /// <summary>
        /// Raised after a record is inserted and carries the chosen product name. The host
        /// subscribes after Show, and the event fires only from the add button.
        /// </summary>
        public event EventHandler<OnAddNewTimerArgs> OnAddNewTimerComplete;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                view = inflater.Inflate(Resource.Layout.AddNewLogFragment, container, false);

                productSpinner = view.FindViewById<Spinner>(Resource.Id.product_spinner);

                var spinnerAdapter = new ArrayAdapter<String>(Activity, Resource.Layout.start_dropdown_item, ProductTimerHelper.GetProductStringList());
                productSpinner.Adapter = spinnerAdapter;
                productSpinner.ItemSelected += ProductSpinner_ItemSelected;

                temperatureEdit = view.FindViewById<EditText>(Resource.Id.temperature_edit);
                quantityEdit = view.FindViewById<EditText>(Resource.Id.quantity_edit);

                unitText = view.FindViewById<TextView>(Resource.Id.unit_text);
                // The spinner's current item when the view is created sets the first unit label,
                // before any selection event has fired.
                unitText.Text = ProductTimerHelper.GetProductUnits(productSpinner.SelectedItem.ToString());

                Button addButton = view.FindViewById<Button>(Resource.Id.button_add);
                addButton.Click += AddRecordButton_Click;

                return view;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("OnCreateView", ex.Message);
                // On any failure the error is logged and no view is returned.
                return (null);
            }
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            // The host activity must implement IDialogInterfaceOnDismissListener. MainActivity
            // does, and it refreshes its list there, which covers the refresh its add handler
            // skips while the refresh timer runs.
            var activity = Activity as IDialogInterfaceOnDismissListener;
            activity.OnDismiss(dialog);
        }


        private void ProductSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            unitText.Text = ProductTimerHelper.GetProductUnits(productSpinner.SelectedItem.ToString());

            TextView textViewTemp = view.FindViewById<TextView>(Resource.Id.addnewFragment_temperature_text);
            TextView textViewDegrees = view.FindViewById<TextView>(Resource.Id.addnewFragment_degrees);

            // Filter products take no temperature or quantity, so those inputs and their labels
            // are hidden; choosing any other product shows them again.
            if (IsSelectedItemFilter(productSpinner.SelectedItem.ToString()))
            {
                textViewTemp.Visibility = ViewStates.Gone;
                temperatureEdit.Visibility = ViewStates.Gone;
                textViewDegrees.Visibility = ViewStates.Gone;
                quantityEdit.Visibility = ViewStates.Gone;
            }
            else
            {
                textViewTemp.Visibility = ViewStates.Visible;
                temperatureEdit.Visibility = ViewStates.Visible;
                textViewDegrees.Visibility = ViewStates.Visible;
                quantityEdit.Visibility = ViewStates.Visible;
            }
        }

        private void AddRecordButton_Click(object sender, EventArgs e)
        {
            try
            {
                // First check: the product must not be the placeholder entry, and a temperature is
                // required unless the product is a filter.
                if ((!String.IsNullOrEmpty(temperatureEdit.Text) || IsSelectedItemFilter(productSpinner.SelectedItem.ToString())) && productSpinner.SelectedItem.ToString() != "[Select Product...]")
                {
                    // && binds tighter than ||, so this reads: a filter product, or a temperature
                    // from 140 to 220 inclusive together with a quantity. For example, temperature
                    // 150 with an empty quantity fails, and so does 230 with quantity 3.
                    if (IsSelectedItemFilter(productSpinner.SelectedItem.ToString()) || Convert.ToInt32(temperatureEdit.Text) >= 140 && Convert.ToInt32(temperatureEdit.Text) <= 220 && quantityEdit.Text.Length > 0)
                    {
                        var newRecord = new CookLogModel();
                        newRecord.Product = productSpinner.SelectedItem.ToString();
                        // An empty field, as a filter product leaves it, is stored as 0.
                        newRecord.Temperature = String.IsNullOrEmpty(temperatureEdit.Text) ? 0 : Convert.ToInt32(temperatureEdit.Text);
                        newRecord.Quantity = String.IsNullOrEmpty(quantityEdit.Text) ? 0 : Convert.ToInt32(quantityEdit.Text);
                        newRecord.TimeChecked = DateTime.Now;
                        // MinValue together with IsTimerActive true marks a record whose timer has
                        // not started. LogListViewAdapter.GetView sees this pair and starts the
                        // expiry timer when the row is first shown.
                        newRecord.RemovalTime = DateTime.MinValue;
                        newRecord.IsTimerActive = true;

                        dao.InsertRecord(newRecord);
                        OnAddNewTimerComplete(this, new OnAddNewTimerArgs(productSpinner.SelectedItem.ToString()));
                        Dismiss();
                    }
                    else
                    {
                        // Quantity is checked before temperature, so when both are wrong only the
                        // quantity message shows. A non-numeric temperature throws in
                        // Convert.ToInt32 and is only logged by the catch below.
                        if (quantityEdit.Text.Length <= 0)
                        {
                            Toast.MakeText(Activity, "You must enter a quantity.", ToastLength.Short).Show();
                        }
                        else if (Convert.ToInt32(temperatureEdit.Text) < 140 || Convert.ToInt32(temperatureEdit.Text) > 220)
                        {
                            Toast.MakeText(Activity, "The temperature must be between 140° and 220°.", ToastLength.Short).Show();
                        }
                    }
                }
                else
                {
                    Toast.MakeText(Activity, "You must select a product, enter a temperature, and a time.", ToastLength.Short).Show();
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("SelectTimerButton_Click", ex.Message);
            }
        }

        /// <summary>
        /// A case-sensitive substring test, the same rule LogListViewAdapter uses.
        /// </summary>
        private bool IsSelectedItemFilter(string item)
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
