using System;

namespace Game
{
	/// <summary>
	/// The level of detail the game runs at, shared by the LOD tags (TagLODComponent): the level
	/// that LODViewerComponent or the game sets in TagLODComponent.MasterLevel.
	/// </summary>
	internal class GameLODManager
	{
		public static GameLODManager Instance { get; } = new GameLODManager();

		/// <summary>
		/// Raised when the level of detail changes; the tags then evaluate their state again.
		/// </summary>
		public event EventHandler OnLODLevelChanged;

		public TagLODComponent.DeviceLevel DeviceLevel
		{
			get { return TagLODComponent.MasterLevel; }
			set
			{
				if (TagLODComponent.MasterLevel == value)
					return;
				TagLODComponent.MasterLevel = value;
				OnLODLevelChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
