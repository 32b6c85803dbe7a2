using System.IO.Compression;
using Ixtarex.OnlinePlatform.Encryption;
using Ixtarex.Util.Logging;

namespace Ixtarex.Engine.Notifications
{
	public class NotificationKeyCodec
	{
		
		public NotificationKeyCodec()
		{
		}
	}
}
