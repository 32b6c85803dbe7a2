using System;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Additional information contained in the <see cref="Ixtarex.OnlinePlatform.ClanWallPost"/> class to let you know if the
	/// post is a Clan Notifition (When user accepts/rejects the join request, promotes or demotes a member, is removed from clan, 
	/// is invited to join a clan or clan is deleted) or a normal user post type.
	/// </summary>
	public class ClanWallPostExtraFields 
	{
		/// <summary>
		/// Backing fields for the JSON-mapped properties below. Each stays at its default (null, or
		/// the enum's zero value) when the matching key is absent.
		/// </summary>
		private ClanNotificationType type;
		private ClanMember receiver;
		private ClanMember triggeredBy;

		/// <summary>
		/// The type of the Clan notification <see cref="Ixtarex.OnlinePlatform.ClanNotificationType"/>.
		/// </summary>
		[JsonProperty("Type")]
		public ClanNotificationType Type {
			get { return this.type; }
			internal set { this.type = value; }
		}

		/// <summary>
		/// Information of the user the clan notification was sent to <see cref="Ixtarex.OnlinePlatform.ClanMember"/>.
		/// </summary>
		[JsonProperty("Receiver")]
		public ClanMember Receiver {
			get { return this.receiver; }
			internal set { this.receiver = value; }
		}

		/// <summary>
		/// Information of the user of the clan notification was triggered by (could be moderator or sent by the system) <see cref="Ixtarex.OnlinePlatform.ClanMember"/>.
		/// </summary>
		[JsonProperty("TriggeredBy")]
		public ClanMember TriggeredBy {
			get { return this.triggeredBy; }
			internal set { this.triggeredBy = value; }
		}
	}

	/// <summary>
	/// Internal message object in Clans, allows the possibility to hold extra information if the post is a clan notifications.
	/// </summary>
	public class ClanWallPost
	{
		/// <summary>
		/// Holds the post itself. The notification details are kept separately in extraFields.
		/// </summary>
		private Wall originalPost;
		private ClanWallPostExtraFields extraFields;

		/// <summary>
		/// The original post.
		/// </summary>
		/// <value>The original post.</value>
		public Wall OriginalPost{
			get { return this.originalPost; }
			internal set { this.originalPost = value; }
		}

		/// <summary>
		/// Extra information that is added to the post object if the post is a clan notification, otherwise it's null - <see cref="Ixtarex.OnlinePlatform.ClanWallPostExtraFields"/>.
		/// </summary>
		/// <value>The extra fields in the post.</value>
		public ClanWallPostExtraFields ExtraFields{
			get { return this.extraFields; }
			internal set { this.extraFields = value; }
		}

	}

}
