using System.Threading;
using Ixtarex.Engine;

namespace Game.Actions
{
	/// <summary>
	/// Runs actions on the world of the component they work on (the application's world when none
	/// does), once each frame, from the frame after Execute.
	/// </summary>
	public static class Executor
	{
		public static void Execute(Action action, ActionExecutionMode mode = ActionExecutionMode.None)
		{
			Component owner = action.Owner;
			World world = owner != null ? owner.World : GameApplication.Instance.World;
			int frame = world.TotalFrames;
			SendOrPostCallback step = null;
			step = state =>
			{
				if (Stopped(owner, mode))
					return;
				// The work posted to the world runs at least once a frame: the action steps once per frame.
				if (world.TotalFrames != frame)
				{
					frame = world.TotalFrames;
					if (action.Update(world.DeltaTime))
						return;
				}
				world.Context.Post(step, null);
			};
			world.Context.Post(step, null);
		}

		private static bool Stopped(Component owner, ActionExecutionMode mode)
		{
			switch (mode)
			{
				case ActionExecutionMode.Autostop:
					return owner.Destroyed;
				case ActionExecutionMode.AutostopWithParent:
					return owner.Destroyed || !owner.Active;
				default:
					return false;
			}
		}
	}
}
