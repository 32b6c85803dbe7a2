using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Takes the children out of a display container at once.
	/// </summary>
	public static class SpriteCollectionExtension
	{
		/// <summary>
		/// What is done to each child taken out: nothing, or its transform put back as a new one's
		/// (at the origin, unscaled, unturned, opaque).
		/// </summary>
		public enum RemoveMethod
		{
			None,
			ResetTransform
		}

		/// <summary>
		/// Takes every child out of the container and gives them back, in their order.
		/// </summary>
		public static List<DisplayObject> RemoveAndReturnAll(this DisplayObjectContainer container, RemoveMethod method)
		{
			List<DisplayObject> children = container.GetChildren();
			foreach (DisplayObject child in children)
			{
				container.RemoveChild(child);
				if (method == RemoveMethod.ResetTransform)
				{
					child.X = child.Y = 0;
					child.ScaleX = child.ScaleY = 1;
					child.RotationZ = 0;
					child.Alpha = 1;
				}
			}
			return children;
		}
	}
}
