using System;

namespace Ixtarex.OnlinePlatform
{
	public partial class Profile
	{
		/// <summary>
		/// Runs the operation with the scope as the log's tag ("default" when none), so its lines
		/// tell which scope they concern.
		/// </summary>
		private void PerformScopedOperation(Action operation, string scope)
		{
			Log.PushTag(scope ?? "default");
			try
			{
				operation();
			}
			finally
			{
				Log.PopTag();
			}
		}
	}
}
