using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The flags an object holds for its sounds: DISABLED keeps its sound components from
	/// following the listener, SOUND_2D makes them 2D (persistent emitters), SOUND_2D_PAUSE adds the
	/// game-pause play condition to a 2D sound's emitter; IGNORE_TRANSFORM_UPDATE_FROM_PARENT marks an
	/// object (the sound manager's emitter roots) whose transform is kept apart from its parent's;
	/// SOUND_3D marks an object whose sound components play 3D.
	/// </summary>
	[Flags]
	public enum object3DFlag
	{
		DISABLED = 1,
		SOUND_2D = 2,
		SOUND_2D_PAUSE = 4,
		IGNORE_TRANSFORM_UPDATE_FROM_PARENT = 8,
		SOUND_3D = 16
	}
}
