using System;
using System.Runtime.CompilerServices;

namespace Game
{
	/// <summary>
	/// The kinds of progress a granted mission's objective counts.
	/// </summary>
	internal enum ActiveObjectiveMission
	{
		/// <summary>
		/// The destructibles still standing.
		/// </summary>
		ActiveDistructibles,
	}

	/// <summary>
	/// Hands on the progress of the missions granted to the player: each update is raised as an
	/// event that the mission trackers and the UI may hear.
	/// </summary>
	internal static class MissionGrantedManager
	{
		/// <summary>
		/// Raised with the objective, the flag and the kind of progress of each update.
		/// </summary>
		public static event Action<string, bool, ActiveObjectiveMission> SingleMissionUpdated;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateSingleMission(string objective, bool value, ActiveObjectiveMission mission)
		{
			SingleMissionUpdated?.Invoke(objective, value, mission);
		}
	}
}
