using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A node whose children are updated one at a time: UpdateCurrentChild updates the current
	/// child and moves on to the next; it returns null once every child was updated, and the next
	/// call starts again from the first.
	/// </summary>
	public interface IGroup
	{
		GameObject UpdateCurrentChild();
	}
}
