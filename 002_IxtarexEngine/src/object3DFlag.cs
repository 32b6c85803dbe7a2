using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The flags an object holds for its sounds: DISABLED keeps its sound components from
	/// following the listener, SOUND_2D makes them 2D (persistent emitters), SOUND_2D_PAUSE adds the
	/// game-pause play condition to a 2D sound's emitter.
	/// </summary>
	[Flags]
	public enum object3DFlag
	{
		DISABLED = 1,
		SOUND_2D = 2,
		SOUND_2D_PAUSE = 4
	}
}
