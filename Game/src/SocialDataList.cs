using Ixtarex.OnlinePlatform;
using System;
using System.Collections.Generic;

namespace Game
{
	public class SocialDataList : List <SocialDataObject>
	{
		/// <summary>
		/// Credentials we need to update.
		/// </summary>
		public HashSet<string> CredentialsToUpdate = new HashSet<string> ();

		/// <summary>
		/// True when the list holds that player (by federation id) as restricted: no connection
		/// request goes to them.
		/// </summary>
		public bool IsBlocking(Credential credential)
		{
			return Exists(data => data.IsRestricted && data.FedId == credential.Username);
		}

		#region Add variants

		/// <summary>
		/// An item already present is merged into the first entry with the same Name rather than
		/// being added a second time.
		/// </summary>
		void add(SocialDataObject item)
		{
			if (!this.Exists(delegate (SocialDataObject obj) { return obj.Name == item.Name; }))
			{
				base.Add(item);
			}
			else
			{
				int oldDataIndex = this.FindIndex(delegate (SocialDataObject obj) { return obj.Name == item.Name; });
				if (oldDataIndex != -1)
					this[oldDataIndex].UpdateData(item);
				else
					throw new Exception("its index is -1, dude! Unacceptable!");
			}
		}

		/// <summary>
		/// Add variants are used to automatically build SocialData objects from incoming data.
		/// </summary>
		public void Add(SocialConnection item)
		{
			this.add(new SocialDataObject(item));
		}

		public void Add(SocialRequestObject item, SocialConnectionType type)
		{
			this.add(new SocialDataObject(item, type));
		}

		/// <summary>
		/// With no subtype given, suggestions get SocialConnectionSubtype.None.
		/// </summary>
		public void Add(ExtraSocialData item, SocialConnectionSubtype subtype = SocialConnectionSubtype.None)
		{
			this.add(new SocialDataObject(item, subtype));
		}

		public void Add(List<SocialConnection> friendList)
		{
			foreach (SocialConnection entry in friendList)
			{
				this.Add(entry);
			}
		}

		public void Add(List<SocialRequestObject> requestList, SocialConnectionType type)
		{
			foreach (SocialRequestObject entry in requestList)
			{
				this.Add(entry, type);
			}
		}

		public void Add(List<ExtraSocialData> suggestedFriendList, SocialConnectionSubtype subtype = SocialConnectionSubtype.None)
		{
			foreach (ExtraSocialData entry in suggestedFriendList)
			{
				this.Add(entry, subtype);
			}
		}
		#endregion

		/// <summary>
		/// Filter duplicates.
		/// </summary>
		public void Filter()
		{
			// This drops External entries whose Name matches a Friend entry. For example, Friend
			// "Ann" plus External "Ann" leaves only the Friend.
			this.RemoveAll(x => x.Type == SocialConnectionType.External && this.Exists (y => y.Name == x.Name && y.Type == SocialConnectionType.Friend));
		}
	}
}
