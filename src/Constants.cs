namespace ProductQualityControlLog
{
	/// <summary>
	/// Action prefixes; callers append "|" and the record's Id to make each alarm intent
	/// distinct.
	/// </summary>
	public class Constants
	{
		public const string ACTION_SHOW_ALARM = "timer.ACTION_SHOW";
		public const string ACTION_DELETE_ALARM = "timer.ACTION_DELETE";
	}
}
