using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Linq;

namespace UserInterface.Bridges.Tutorial
{
    /// \addtogroup UserInterface
    /// @{

	public class TutorialTarget
	{
		/// <summary>
		/// Every property here but Id is set-only, so the other fields can be read only inside TutorialTarget.
		/// </summary>
		private String _id;
		private DisplayObject _displayObject;
		private float _offsetX;

		private float _offsetY;
		/// <summary>
		/// this is applied when a "highlight" is needed for a custom object which is not TextBase or TIcon
		/// if this is empty the object will be masked by the object's bounds properties, otherwise			
		/// mask will be overwritten with its value
		/// </summary>
		private Rectangle _maskBounds;

		/// <summary>
		/// this parameter depends from the object type
		/// for TextBase it will be the string of localization
		/// for TIcon it will be TIconParam
		/// most of the time it is probably null
		/// </summary>
		private object _setupParam;

		public String Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public DisplayObject DisplayObject
		{
			set
			{
				_displayObject = value;
			}
		}

		public float OffsetX
		{
			set
			{
				_offsetX = value;
			}
		}

		public float OffsetY
		{
			set
			{
				_offsetY = value;
			}
		}

		public Rectangle MaskBounds
		{
			set
			{
				_maskBounds = value;
			}
		}

		public object SetupParam
		{
			set
			{
				_setupParam = value;
			}
		}

		/// <summary>
		/// Leaves every field at its default until the setters are used.
		/// </summary>
		public TutorialTarget()
		{
		}

		/// <summary>
		/// The offsets stay at 0 and the mask bounds at their default. Supply them with the
		/// five-argument constructor or the setters.
		/// </summary>
		public TutorialTarget(String id, DisplayObject displayObject)
		{
			_id = id;
			_displayObject = displayObject;
		}

		public TutorialTarget(String id, DisplayObject displayObject, float offsetX, float offsetY, Rectangle maskBounds)
		{
			_id = id;
			_displayObject = displayObject;
			_offsetX = offsetX;
			_offsetY = offsetY;
			_maskBounds = maskBounds;
		}
	}
	/** @} */ // end of group
}
/// \endcond
