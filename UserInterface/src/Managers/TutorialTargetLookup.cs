using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Tutorial;

namespace UserInterface.Managers
{
	/// <summary>
	/// Finds tutorial targets inside a part of the display list: the targets registered with the
	/// tutorial bridge, else a display object named as the id.
	/// </summary>
	public static class TutorialTargetLookup
	{
		/// <summary>
		/// The target of that id inside container, ready to be highlighted; null when container holds
		/// none.
		/// </summary>
		public static TutorialHighlightTarget GetTutorialTargetById(this DisplayObjectContainer container, TutorialTarget target)
		{
			TutorialTarget registered = null;
			var targets = TutorialBridge.Instance?.Targets;

			if (targets == null || !targets.TryGetValue(target.Id, out registered) || !IsInside(registered.DisplayObject, container))
			{
				var named = FindByName(container, target.Id);
				registered = named == null ? null : new TutorialTarget(target.Id, named);
			}

			if (registered == null)
				return null;

			if (registered.DisplayObject is ITutorialScrollableView)
				return new TutorialScroller(registered);

			return new TutorialButton(registered);
		}

		/// <summary>
		/// The registered targets inside container that the adventure's HUD treats with that action.
		/// </summary>
		public static List<TutorialHighlightTarget> GetTutorialTargetListByAdventureId(this DisplayObjectContainer container, string adventureId, string action)
		{
			var list = new List<TutorialHighlightTarget>();
			var targets = TutorialBridge.Instance?.Targets;

			if (targets == null)
				return list;

			foreach (var target in targets.Values)
			{
				if (target.AdventureId == adventureId && target.Action == action && IsInside(target.DisplayObject, container))
					list.Add(new TutorialButton(target));
			}

			return list;
		}

		private static bool IsInside(DisplayObject displayObject, DisplayObjectContainer container)
		{
			for (var parent = displayObject?.Parent; parent != null; parent = parent.Parent)
			{
				if (parent == container)
					return true;
			}

			return false;
		}

		private static DisplayObject FindByName(DisplayObjectContainer container, string name)
		{
			foreach (var child in container.Children)
			{
				if (child.Name == name)
					return child;

				var found = child is DisplayObjectContainer ? FindByName((DisplayObjectContainer)child, name) : null;

				if (found != null)
					return found;
			}

			return null;
		}
	}
}
