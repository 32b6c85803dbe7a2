using System.Net.Http;

using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Defines a class that can be used to represent a user's save section (RAW chunk of data)
	/// </summary>
	public abstract class BinaryProfileSection
		: ProfileSection
	{
		/// <summary>
		/// The maximum size, in bytes, of a BinaryProfileSection data entry(1MB)
		/// </summary>
		public const int ProfileSizeLimit = 1048576; // 1MB

		protected BinaryProfileSection(Profile profile, string selector)
			: base(profile, selector)
		{
		}

		/// <summary>
		/// The scope within Verak on which the profile section applies ("GAME", "USER", etc)
		/// </summary>
		public override string Scope
		{
			// Profile sections of this type always apply to the "GAME" scope; subclasses can
			// override it.
			get
			{
				return "GAME";
			}
		}

		/// <summary>
		/// Empty unless a subclass overrides it.
		/// </summary>
		public virtual string MetaDataDescription
		{
			get
			{
				return "";
			}
		}
	}
}
