/*
 * Holds the state of one profile section: its owning profile, the selector that names it, and the
 * session and credential copied from that profile. The constructor also sets up the shared load
 * task that LoadAsync runs through and an empty include-field list. Etag and ProfileString are
 * virtual, so a subclass can change how the version tag is kept and how text becomes JsonProfile.
 */
using static Ixtarex.OnlinePlatform.StorageApi;
using System.Net.Http;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using System.Collections.Generic;
namespace Ixtarex.OnlinePlatform
{
	public abstract partial class ProfileSection
	{
		/// <summary>
		/// Immutable field name plus read-only flag; default(Field) has a null name and is
		/// writable.
		/// </summary>
		public struct Field
		{
			private readonly string fieldName;

			private readonly bool readOnly;

			public string FieldName
			{
				get
				{
					return this.fieldName;
				}
			}

			public bool ReadOnly
			{
				get
				{
					return this.readOnly;
				}
			}

			public Field(string fieldName, bool readOnly = false)
			{
				this.fieldName = fieldName;
				this.readOnly = readOnly;
			}
		}

		private Profile profile;

		private bool isLoaded;

		private JObject jsonProfile;

		private string selector;

		protected List<Field> includeFields;

		private EntityTagHeaderValue etag;

		private string savedProfileString;

		public Profile Profile
		{
			get
			{
				return this.profile;
			}
			private set
			{
				this.profile = value;
			}
		}

		public Credential Credential
		{
			get;
		}

		/// <summary>
		/// profile must not be null: Profile is assigned first, but the next steps read
		/// profile.Session and profile.Credential, and LoadAsync builds its storage request from
		/// Session, Credential and Selector.
		/// </summary>
		protected ProfileSection(Profile profile, string selector)
		{
			this.Profile = profile;
			this.Selector = selector;
			this.Session = profile.Session;
			this.Credential = profile.Credential;
			this.includeFields = new List<Field>();
			this.loadTask = new SharedTask(true);
		}

		public Session Session
		{
			get;
		}

		public bool IsModified
		{
			get;
		}

		public bool IsLoaded
		{
			get;
			protected set;
		}

		public virtual bool IsReadOnly
		{
			get;
		}

		public virtual string Scope
		{
			get;
		}

		public virtual Visibility? Visibility
		{
			get;
		}

		public virtual JObject JsonProfile
		{
			get;
			protected set;
		}

		/// <summary>
		/// The last segment of the storage path that LoadAsync requests, after the user id; it is
		/// fixed once the constructor sets it.
		/// </summary>
		public string Selector
		{
			get;
			private set;
		}

		/// <summary>
		/// Holds the server's version tag for this section's content.
		/// </summary>
		protected virtual EntityTagHeaderValue Etag
		{
			get
			{
				return this.etag;
			}
			set
			{
				this.etag = value;
			}
		}

		protected virtual string SavedProfileString
		{
			set
			{
				this.savedProfileString = value;
			}
		}

		protected virtual string ProfileString
		{
			set
			{
				// Replaces the whole JsonProfile with a fresh parse, leaving the saved string and
				// etag unchanged.
				this.JsonProfile = Simdjson.Parse(value);
			}
		}

		internal IReadOnlyList<Field> IncludeFields
		{
			get;
		}
	}
}
