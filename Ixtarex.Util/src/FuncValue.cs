using System;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
	/// <summary>
	/// A function with no argument that gives a value (an async body gives its task).
	/// </summary>
	public delegate T FuncValue<T>();

	public static class TaskErrors
	{
		/// <summary>
		/// A task whose failure is only logged: the returned task ends when it ends, whatever its
		/// outcome.
		/// </summary>
		public static async Task WrapErrors(this Task task)
		{
			try
			{
				await task;
			}
			catch (Exception e)
			{
				Ixtarex.Log.Error(e);
			}
		}
	}
}
