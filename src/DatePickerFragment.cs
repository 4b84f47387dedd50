/*
 * Wraps a DatePickerDialog that opens on today's date and passes the chosen date to a callback
 * supplied through NewInstance.
 */
using System;
using Android.App;
using Android.OS;

namespace ProductQualityControlLog
{
    public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

        // callback to be invoked when a date is selected
        Action<DateTime> dateSelectedHandler = delegate { };

        public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected)
        {
            var frag = new DatePickerFragment();
            // Replaces the default no-op delegate so that a selection reaches the caller.
            frag.dateSelectedHandler = onDateSelected;

            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently = DateTime.Now;
            // The Android dialog counts months from zero, so March goes in as 2; OnDateSet adds
            // the one back.
            return new DatePickerDialog(Activity, this, currently.Year, currently.Month - 1, currently.Day);
        }

        public void OnDateSet(Android.Widget.DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            DateTime selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
            Android.Util.Log.Debug(TAG, selectedDate.ToLongDateString());
            dateSelectedHandler(selectedDate);
        }
    }
}
