/*
 * Resolves a profile section by name. It reuses a cached instance after reloading it, and
 * otherwise builds one with the factory registered under that name, loads it and caches it only if
 * loading succeeded.
 */
using System;
using System.Linq;
using System.Threading;
using Ixtarex.Util;
using Ixtarex.Logs;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Ixtarex.Collections;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
	public partial class Profile
	{
		private async Task<T> GetProfileSectionAsync<T>(string scope, string name, string op, CancellationToken ct, string file, string member, int line) where T : ProfileSection
		{
			ProfileSection item;
			// A cached section is loaded again before it is returned. The cast to T throws if the
			// cached section is of another type.
			if (this.sections != null && this.sections.TryGetValue(name, out item))
			{
				await item.LoadAsync();
				return (T)item;
			}
			List<string> scopes = new List<string>();
			PerformScopedOperation(delegate
			{
			}, null);
			scopes = scopes.Distinct().ToList<string>();
			// More than one distinct scope is ambiguous, so the lookup stops here rather than pick
			// one.
			if (scopes.Count > 1)
			{
				throw new InvalidOperationException(string.Format("Found multiple scopes for profile section {0} ({1})", name, string.Join(", ", scopes)));
			}
			// An explicit scope wins, then the single collected scope, then null. For example,
			// scope "a" gives "a" whatever was collected.
			string delegatedScope = (scope != null) ? scope : ((scopes.Count > 0) ? scopes[0] : null);
			T section = (T)ProfileSection.RegisteredProfileFactories[name](this, delegatedScope);
			await section.LoadAsync();
			// A section that did not load is not cached, so the next call builds and loads a fresh
			// one.
			if (section.IsLoaded)
			{
				if (this.sections == null)
				{
					this.sections = new Dictionary<string, ProfileSection>();
				}
				this.sections.Add(name, section);
			}
			return section;
		}
	}
}
