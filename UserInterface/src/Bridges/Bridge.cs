using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using System;
using System.ComponentModel;
using Ixtarex.Engine.UI;
using UserInterface.Managers;
using EventDispatcher = Ixtarex.Engine.UI.Flash.Events.EventDispatcher;

namespace UserInterface.Bridges
{
    /// \addtogroup UserInterface
    /// @{

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract partial class Bridge
	{
        /// cancellation token provide a way of canceling a tween while it's running		
        /// for example when changing screens canceling the running tweens
        protected TweenCancellationToken _cancellationToken;

		/// <summary>
		/// These are sentinels. Because they are public consts, changing one requires rebuilding
		/// every caller. A real ID equal to "unassigned", or a skill ID of "generic_passive", would
		/// read as unset.
		/// </summary>
		public const int UNASSIGNED_INDEX = -1;			///< Default don't care
		public const string UNASSIGNED_ID = "unassigned";	///< Default unset
		public const int UNASSIGNED_INVENTORY_ID = -1;	///< Default unset
		public const string UNASSIGNED_PATH = "./";		///< Default unset
		public const string INVALID_SKILLID = "generic_passive";	///< No skill string

        private Stage _stage;
        public Stage Stage
        {
            get
            {
                return _stage;
            }

            private set
            {
                _stage = value;
            }
        }

        public RootManager Root { get; private set; }

        /// <summary>
        /// The player's profile, as the root holds it.
        /// </summary>
        public Game.PlayerProfileComponent PlayerProfile => Root.Profile;

        public event Bridge.BridgeEventHandler BridgeDestroyed;

		/// <summary>
		/// A null root throws here as soon as root.stage is read. Stage holds the root.stage value
		/// read at construction, so it does not follow later reassignments of root.stage.
		/// </summary>
		public Bridge(RootManager root)
		{
			Root = root;
			Stage = root.Stage;
		}

		/// <summary>
		/// A bridge that names no root belongs to the root being set up (RootManager.Instance), as
		/// the root's CreateBridges makes its bridges.
		/// </summary>
		public Bridge() : this(RootManager.Instance)
		{
		}

		/// <summary>
		/// The values the bridge's setters sent to the UI, by name.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<string, object> variables = new System.Collections.Generic.Dictionary<string, object>();

		/// <summary>
		/// The value last sent under that name, or null when none was.
		/// </summary>
		public object GetVariable(string name)
		{
			variables.TryGetValue(name, out object value);
			return value;
		}

		/// <summary>
		/// Sends a value to the UI under its name and keeps it in the property's field.
		/// </summary>
		protected void SetVariable<T>(string name, T value, ref T field)
		{
			variables[name] = value;
			field = value;
		}

		/// <summary>
		/// Raised for each message the bridge sends its UI: the message's name and its values.
		/// </summary>
		public event Action<string, object[]> MessageSent;

		/// <summary>
		/// Sends the bridge's UI a message by name with its values.
		/// </summary>
		public void SendMessage(string name, params object[] values)
		{
			MessageSent?.Invoke(name, values);
		}

		/// Safely clean up the Bridge, typically for most sub-classes.
		public virtual void Destroy()
		{
		}

        protected virtual void DispatchBridgeDestroyed(BridgeEventArgs args)
        {
        }

		// Noop for debug. Override as needed in sub-classes.
		protected virtual void DebugChangedHandler(EventDispatcher sender, Event e)
		{
		}

        /// Catch Tween.LoadDependenciesAsync fail events 
		// Use for decommissioning a Bridge
		// childs can further override this behavior for their need
        public virtual void LoadDependenciesFailed(OperationCanceledException e)
        {
        }

        /// <summary>
        /// The shape of a bridge's own events: the bridge that raises it and its arguments.
        /// </summary>
        public delegate void BridgeEventHandler(object sender, BridgeEventArgs args);
	}

	/// <summary>
	/// Arguments of a bridge's events; they carry nothing beyond the sender.
	/// </summary>
	public class BridgeEventArgs : EventArgs
	{
	}
	/** @} */ // end of group
}
/// \endcond
