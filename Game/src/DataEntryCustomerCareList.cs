using System.Collections.Generic;
using Newtonsoft.Json;

namespace Game
{
	/// <summary>
	/// The customer care tickets kept on the device, under the customer care preference key.
	/// </summary>
	public class DataEntryCustomerCareList
	{
		public static readonly DataEntryCustomerCareList Instance = new DataEntryCustomerCareList();

		/// <summary>
		/// The tickets kept on the device; empty when none are kept.
		/// </summary>
		public List<CustomerCareTicket> LoadHistory()
		{
			string value = PreferenceManager.GetValue(CustomerCareComponent.CUSTOMER_CARE_KEY, string.Empty);
			List<CustomerCareTicket> history = string.IsNullOrEmpty(value) ? null : JsonConvert.DeserializeObject<List<CustomerCareTicket>>(value);
			return history ?? new List<CustomerCareTicket>();
		}
	}
}
