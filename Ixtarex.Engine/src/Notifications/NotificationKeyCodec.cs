/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
using System.IO.Compression;

namespace Ixtarex.Engine.Notifications
{
	public class NotificationKeyCodec
	{
		
		public NotificationKeyCodec()
		{
		}
	}
}
