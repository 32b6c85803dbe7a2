/*
 * On start, fills in defaults on the client's Default link: a transport-method property set to the
 * current platform and a manufacturer attribute. Each is added only when none of the client's
 * links already has one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.Collections;
using Ixtarex.Engine.Notifications;
using PlatformHelper = Ixtarex.Engine.PlatformInfo;

namespace Ixtarex.Engine
{
	[Component("Notification", false)]
	public class NotificationStarterComponent : Component, IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			var links = Links.ToList();
			var attributes = links.Select(l => l.GetAttributes()).ToList();
			var properties = links.Select(l => l.GetProperties()).ToList();

			var notificationLink = this.DefaultLink;
			// The check covers all links, so one link with a transport method is enough to skip
			// the default.
			if (!properties.Any((p) => p.HasValueForKey(NotificationUtils.TransportMethodKey)))
			{
				var propertyKeyValueSet = new KeyValueSet();
				propertyKeyValueSet[NotificationUtils.TransportMethodKey] = PlatformHelper.Platform;
				notificationLink.GetProperties().CopyFrom(propertyKeyValueSet);
			}
			// An attribute under either manufacturer key counts as already present.
			if (!attributes.Any((a) => a.HasValueForKey(NotificationUtils.ManufacturerKey) || a.Contains(NotificationUtils.ManufacturerKeyOneSignal)))
			{
				var attributeKeyValueSet = new KeyValueSet();
				attributeKeyValueSet[NotificationUtils.ManufacturerKeyOneSignal] = NotificationUtils.Manufacturer;
				notificationLink.GetAttributes().CopyFrom(attributeKeyValueSet);
			}
		}

		/// <summary>
		/// The links of the client on the same object.
		/// </summary>
		IEnumerable<ClientLink> Links
		{
			// This uses the first ClientComponent on the same object. First throws if there is
			// none.
			get { return GameObject.AllComponents.OfType<ClientComponent>().First().Links; }
		}

		/// <summary>
		/// The client's "Default" link, the one it makes when it was given none.
		/// </summary>
		ClientLink DefaultLink
		{
			// This returns null when no link has the Id "Default".
			get { return Links.FirstOrDefault(l => l.Id == "Default"); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
