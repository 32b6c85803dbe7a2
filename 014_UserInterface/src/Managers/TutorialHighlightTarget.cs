using UserInterface.Bridges.Tutorial;

namespace UserInterface.Managers
{
	/// <summary>
	/// Built from an existing TutorialTarget. The constructor calls base() with no arguments, so
	/// originTarget is not passed to the base class.
	/// </summary>
	public class TutorialHighlightTarget : TutorialTarget
	{
		#region properties

		/// <summary>
		/// Setter-only: none of these Original values can be read back.
		/// </summary>
		public Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer OriginalParent { set {} }

		public Ixtarex.Engine.UI.Flash.Display.DisplayObject OriginalMask { set {} }

		public Ixtarex.Engine.Vector2 OriginalPosition { set {} }

		public int OriginalChildIndex { set {} }

		public Ixtarex.Engine.UI.Flash.Display.DisplayObject TutorialMask { set {} }

		private Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer mOriginalView;

		private int mOriginalIndex;

		#endregion properties

		#region methods

		public TutorialHighlightTarget(TutorialTarget originTarget) : base()
		{
		}

		#endregion methods
	}
}
