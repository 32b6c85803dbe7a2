using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The credential families a connection can come from: one per credential type, named by it
	/// ("facebook"), whose From gives that type for a credential of it and none otherwise, and
	/// "gl", the game's own list, whose From gives the credential's type whatever it is.
	/// </summary>
	internal static class CredentialTypeList
	{
		internal class Entry
		{
			private readonly Func<Credential, CredentialType> from;

			public Entry(string type, Func<Credential, CredentialType> from)
			{
				Type = type;
				this.from = from;
			}

			public string Type { get; private set; }

			public CredentialType From(Credential credential)
			{
				return from(credential);
			}
		}

		internal static readonly Lazy<List<Entry>> List = new Lazy<List<Entry>>(() =>
		{
			var entries = CredentialType.All
				.Select(type => new Entry(type.type, credential => credential.CredentialType.Equals(type) ? type : CredentialType.none))
				.ToList();
			entries.Add(new Entry("gl", credential => credential.CredentialType));
			return entries;
		});
	}
}
