using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
namespace Ixtarex.OnlinePlatform
{
	public partial class Profile
	{
		public const string GameSectionName = "game";
		public const string CheatsSectionName = "_cheatProfile";
		/// <summary>
		/// Stays null until the first section loads successfully. It is keyed by section name.
		/// </summary>
		private Dictionary<string, ProfileSection> sections;
		private Func<string> getDefaultGameProfileFunction;
		/// <summary>
		/// Has a setter and no getter, so callers can replace the function but cannot read it back.
		/// </summary>
		public Func<string> GetDefaultGameProfileFunction
		{
			set
			{
				this.getDefaultGameProfileFunction = value;
			}
		}
		private Session session;
		private Credential credential;
		internal Profile(Session session, Credential credential)
		{
			this.Session = session;
			this.Credential = credential;
		}
		public Session Session
		{
			get;
			private set;
		}
		public Credential Credential
		{
			get;
			private set;
		}
		public async Task<StandardProfile> GetStandardProfileAsync(CancellationToken ct = default(CancellationToken))
		{
			// "StandardProfile" is both the factory key and the cache key for this section.
			return await this.GetProfileSectionAsync<StandardProfile>("StandardProfile", ct);
		}
		private async Task<T> GetProfileSectionAsync<T>(string name, CancellationToken ct = default(CancellationToken)) where T : ProfileSection
		{
			return await this.GetProfileSectionAsync<T>(null, name, ct);
		}
		private async Task<T> GetProfileSectionAsync<T>(string scope, string name, CancellationToken ct = default(CancellationToken)) where T : ProfileSection
		{
			return await this.GetProfileSectionAsync<T>(scope, name, "V", ct, null, null, 0);
		}
	}
}
