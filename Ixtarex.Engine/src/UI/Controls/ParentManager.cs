using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// The trace of the menus that led to the one shown, one entry a menu, the last on top; a
	/// menu stack's Pop drops the last entry. Null until something keeps a trace.
	/// </summary>
	public class ParentManager
	{
		private static ParentManager instance;

		public List<Type> stackTrace;

		public static ParentManager GetInstance()
		{
			if (instance == null)
			{
				instance = new ParentManager();
			}
			return instance;
		}
	}
}
