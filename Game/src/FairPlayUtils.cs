using Ixtarex;

namespace Game
{
	/// <summary>
	/// Checks on values a player could tamper with: a value that is not a number is refused and
	/// logged under the given category.
	/// </summary>
	internal static class FairPlayUtils
	{
		/// <summary>
		/// True for a finite number; else logs the message (with the caller) and gives false.
		/// </summary>
		public static bool CheckNumber(float value, object caller, string category, string message)
		{
			if (float.IsNaN(value) || float.IsInfinity(value))
			{
				Log.Warning((caller != null ? caller.GetType().Name + ": " : "") + message, category);
				return false;
			}
			return true;
		}
	}
}
