/*
 * Extends the engine's synchronization component with level-switching entry points, a
 * custom-message hook and events around the first multiplayer synchronization. The first-sync pair
 * works as a one-shot relay. Requesting the first sync subscribes the processed handler to
 * Synchronized, and the next Synchronized raise runs that handler. The handler then unsubscribes
 * itself before raising its own event.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Engine;

namespace Game
{
	public class GameSynchronizationComponent : SynchronizationComponent, Ixtarex.Aspects.IFastAccess
	{
		public event Action MultiplayerFirstSynchronizationRequested;
		public event Action MultiplayerFirstSynchronizationProcessed;

		public GameSynchronizationComponent() { }

		public override void OnUpdate() { base.OnUpdate(); }

		public void DelayedSwitchLevel(string levelPathToLoad, string id = null) { }
		public void SwitchLevel(string levelToLoad, string id = null) { }

		private bool DontStartStop { set { } }

		public void ClientSwitchLevel(string levelToLoad, string id = null) { }

		protected override void OnLevelPathChanged() { }

		private void World_LoadedScene(System.Object sender, System.EventArgs e) { }

		public void SetLevelToloadOnResume(LevelInfo levelInfo) { }

		public void SwitchLevel(LevelInfo levelInfo) { }

		public void ReloadLevel() { }

		/// <summary>
		/// The first synchronization frame is asked for: told, and the next frame synchronized is the first one.
		/// </summary>
		public void OnMOBAFirstSyncFrameRequested()
		{
			// Subscribing before raising the requested event means that a Synchronized raise
			// caused by a listener of that event still reaches the processed handler.
			Synchronized += OnMOBAFirstSyncFrameProcessed;
			MultiplayerFirstSynchronizationRequested?.Invoke();
		}

		/// <summary>
		/// The first synchronization frame asked for is processed: told once.
		/// </summary>
		public void OnMOBAFirstSyncFrameProcessed()
		{
			// Unsubscribing first makes the handler one-shot, so later Synchronized raises no
			// longer reach it until another request subscribes it again.
			Synchronized -= OnMOBAFirstSyncFrameProcessed;
			MultiplayerFirstSynchronizationProcessed?.Invoke();
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Target, true, false)]
		public void SetSynchronizationForClientProfile(RemoteSource source = null) { }

		protected override void OnCreate() { base.OnCreate(); }

		public override void OnStart() { }
		public override void OnStop() { }

		private void ClearAllConnectionSynchronizationStreamCache() { }

		private void ClearAllSynchronizationStreamCache(List<SynchronizationStreams> allStreams) { }

		public event EventHandler<NetworkPacket> CustomDataReceived;

		public override void ProcessCustomMessage(Connection.DataReceivedEventArgs e, NetworkPacket message) { }

		private void HandleComponent(Component c) { }

        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
