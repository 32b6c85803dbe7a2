using System;

namespace Ixtarex.Engine {
	/// <summary>
	/// helper class to run action from main thread
	/// </summary>
	public class ActionProgress<T> : IProgress<T> {

		private Action<T> action;

		/// <summary>
		/// Because it implements IProgress&lt;T&gt;, it can be passed to any API that takes a
		/// progress reporter.
		/// </summary>
		public ActionProgress(Action<T> action) {
		}

		/// <summary>
		/// report performed it will run main thread
		/// </summary>
		public void Report(T value) {
		}
	}
}
