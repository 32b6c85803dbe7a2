namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// The keys a link's notification values go under.
	/// </summary>
	public static class NotificationUtils
	{
		/// <summary>
		/// The property naming how notifications reach the device.
		/// </summary>
		public const string TransportMethodKey = "transport_method";

		/// <summary>
		/// The attribute naming the device's manufacturer.
		/// </summary>
		public const string ManufacturerKey = "manufacturer";

		/// <summary>
		/// The attribute naming the device's manufacturer for the push service.
		/// </summary>
		public const string ManufacturerKeyOneSignal = "onesignal_manufacturer";

		/// <summary>
		/// The device's manufacturer, as the device tells it.
		/// </summary>
		public static string Manufacturer
		{
			get { return GameOptionManager.DeviceManufacturer; }
		}
	}
}
