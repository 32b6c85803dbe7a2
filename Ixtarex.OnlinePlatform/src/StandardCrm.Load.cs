using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Loading the standard CRM section: GET {crm_required}/standard, the CRM URL the
	/// configuration composes (prefix_crm, crm_required, postfix_crm). The section's entity tag
	/// goes with the request, so an unchanged section (304) is kept as it is; a changed one is
	/// read into Content.
	/// </summary>
	public partial class StandardCrm : CrmSection
	{
		public const string SectionSelector = "standard";

		public StandardCrm(Crm crm)
			: base(crm, SectionSelector)
		{
		}

		/// <summary>
		/// The section read: its actions, store, news feed and limits. Built anew each time a
		/// changed section is loaded.
		/// </summary>
		public Data Content { get; private set; }

		public async Task LoadAsync(CancellationToken ct)
		{
			var configuration = await Session.Federation.LoadConfigurationAsync(ct);
			string crmUrl;
			if (!configuration.Services.TryGetValue("crm_required", out crmUrl))
			{
				throw new InvalidOperationException("The configuration names no CRM (crm_required).");
			}
			using (var request = new FedRequestMessage(new Uri(crmUrl.TrimEnd('/') + "/" + Selector), Session))
			{
				request.AddQueryParameterString("credential", Config.Credential.FormattedCredential);
				if (Etag != null)
				{
					request.Headers.IfNoneMatch.Add(Etag);
				}
				var response = await Session.Federation.SendRequestAsync(request, ct);
				if (response.StatusCode == System.Net.HttpStatusCode.NotModified && IsLoaded)
				{
					return;
				}
				response.EnsureSuccessStatusCode();
				var text = await response.Content.AsString();
				SetConfig(text, response.Headers.ETag);
				Content = new Data(text);
			}
		}
	}
}
