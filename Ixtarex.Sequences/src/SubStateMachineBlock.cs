using System.IO.Compression;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// State block whose behaviour comes from a nested sequence, loaded by name or supplied
	/// directly.
	/// </summary>
	[SequenceBlock("Sub state", "State machine")]
	public class SubStateMachineBlock : StateBlock
	{
		#region Constructors

		public SubStateMachineBlock()
		{
		}

		#endregion

		#region Event handlers

		protected virtual void OnSubStateMachineNameChanged(string oldValue, string newValue)
		{
			// Once SetSubSequence has supplied a sequence, name changes no longer reload it.
			if (subSequenceLoaded == false)
			{
				// With a file set, the name is looked up in that file. Otherwise it is loaded by
				// name alone.
				if (file == null)
					subSequence = SequenceLoader.LoadSequence(newValue);
				else
					subSequence = SequenceLoader.LoadSequence(file, newValue);
			}
		}

		#endregion

		#region Properties

		[BlockProperty]
		public string SubStateMachine
		{
			set
			{
				if (subStateMachine != value)
				{
					// Captured before assignment so the hook and the event both receive the old
					// and new names.
					string oldValue = subStateMachine;
					subStateMachine = value;
					OnSubStateMachineNameChanged(oldValue, value);

					if (SubStateMachineNameChanged != null)
						SubStateMachineNameChanged(this, new PropertyChangedEventArgs(oldValue, value));
				}
			}
		}

		#endregion

		#region Methods

		public void SetSubSequence(Sequence sequence)
		{
			subSequence = sequence;
			subSequenceLoaded = true;
		}

		public new Sequence SubSequence
		{
			get { return subSequence; }
			private set { subSequence = value; }
		}

		#endregion

		#region Connection

		public event PropertyChangedEventHandler SubStateMachineNameChanged;

		/// <summary>
		/// The file the sub state machine is looked up in; null loads it by name alone.
		/// </summary>
		[BlockProperty]
		public string File
		{
			set { file = value; }
		}

		/// <summary>
		/// The state the sub state machine is in; the host binds that state's events.
		/// </summary>
		public string Action { get; set; }

		private string file;

		private bool subSequenceLoaded;

		private string subStateMachine;

		private Sequence subSequence;
		#endregion
	}
}
