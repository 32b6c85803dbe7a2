/*
 * An attribute holding one keep flag, set only by a constructor; the parameterless form sets it
 * true.
 */
using System;

namespace Ixtarex.Engine
{
	public class KeepInHeadlessModeAttribute : Attribute
	{
		public bool Keep { get; private set; }

		public KeepInHeadlessModeAttribute(bool keep)
		{
			Keep = keep;
		}

		/// <summary>
		/// [KeepInHeadlessMode] keeps.
		/// </summary>
		public KeepInHeadlessModeAttribute() : this(true)
		{
		}
	}
}
