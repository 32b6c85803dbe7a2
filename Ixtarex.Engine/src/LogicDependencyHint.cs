using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What an object's transform depends on in the frame's update: its parent's transform (it
	/// follows its parent, the default) or nothing (it is placed on its own, as a dynamic mesh's
	/// visibility detector is).
	/// </summary>
	public enum LogicDependencyHint
	{
		None,
		ParentTransform
	}
}
