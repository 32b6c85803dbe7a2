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
		/// Ids of the targets that hard mode uses start with this.
		/// </summary>
		public const string LOCAL_PREFIX = "local_";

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

		public String TargetId
		{
			get
			{
				return _id;
			}
		}

		/// <summary>
		/// LOCAL_PREFIX when the id starts with it, otherwise empty.
		/// </summary>
		public String PrefixMode
		{
			get
			{
				return _id != null && _id.StartsWith(LOCAL_PREFIX) ? LOCAL_PREFIX : String.Empty;
			}
		}

		/// <summary>
		/// Whether a look-up may also take a display object named as the id.
		/// </summary>
		public bool CheckSiblingId { get; set; }

		/// <summary>
		/// The kind of list the target belongs to; empty when it is no list item.
		/// </summary>
		public String ListType { get; set; }

		/// <summary>
		/// The adventure whose HUD shows the target, and what the HUD does with it then.
		/// </summary>
		public String AdventureId { get; set; }

		public String Action { get; set; }

		public DisplayObject DisplayObject
		{
			get
			{
				return _displayObject;
			}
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
		public TutorialTarget(String id)
		{
			_id = id;
		}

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

		/// <summary>
		/// The target named by the last part of a display path ("a/b/id/" gives "id"). With
		/// localOnly, a path whose id lacks LOCAL_PREFIX gives null.
		/// </summary>
		public static TutorialTarget Parse(String path, bool checkSiblingId = false, bool localOnly = false)
		{
			if (path == null)
				return null;

			String id = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();

			if (id == null || (localOnly && !id.StartsWith(LOCAL_PREFIX)))
				return null;

			return new TutorialTarget(id) { CheckSiblingId = checkSiblingId };
		}
	}
	/** @} */ // end of group
}
/// \endcond
