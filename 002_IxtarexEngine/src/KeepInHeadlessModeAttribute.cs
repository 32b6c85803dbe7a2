using System;

namespace Ixtarex.Engine
{
	public class KeepInHeadlessModeAttribute : Attribute
	{
		public bool Keep { get; private set; }

		/// <summary>
		/// Keep is set only here, so it stays fixed after construction; [KeepInHeadlessMode] keeps.
		/// </summary>
		public KeepInHeadlessModeAttribute(bool keep = true)
		{
			Keep = keep;
		}
	}
}
