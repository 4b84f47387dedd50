/*
 * Holds one shared Context, which MainActivity sets to itself in OnCreate.
 */
using Android.Content;

namespace ProductQualityControlLog
{
    public static class GlobalContext
    {
        public static Context gContext { get; set; }
    }
}
