using BrowsableAttribute = System.ComponentModel.BrowsableAttribute;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Aspects;

namespace Game
{
	[Scriptable][Component("AI/Behavior/Root")]
	class BT_Root : Component, IFastAccess
	{
		private SequenceComponent behaviorTree;
		private CharacterComponent character;

		/// <summary>
		/// Browsable(false) hides it from property browsing, and only this component can assign it
		/// through the private setter.
		/// </summary>
		[TemplateIgnore(true)][Browsable(false)]
		public SequenceComponent BehaviorTree
		{
			get { return behaviorTree; }
			private set { }
		}

		/// <summary>
		/// The kind of AI this root runs; each BT_AI_* root gives its own.
		/// </summary>
		[TemplateIgnore(true)][Browsable(false)]
		public AIType AIType { get; protected set; }

		[Scriptable] public event System.EventHandler stimulus;

		public override void OnStart()
		{
			behaviorTree = GameObject.GetComponent<SequenceComponent>();
			character = GameObject.GetComponent<CharacterComponent>();
			World.Root.GetComponentInChildren<AIRootManagerComponent>()?.RegisterAI(this);
		}

		public override void OnStop()
		{
			World.Root.GetComponentInChildren<AIRootManagerComponent>()?.UnRegisterAI(this);
		}

		public override void OnDeactivate()
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// The AI's tick: while this root is enabled its behaviour tree runs again from its root
		/// once its last run has ended.
		/// </summary>
		public void UpdateAI()
		{
			if (Enabled && behaviorTree != null)
				behaviorTree.Restart();
		}
	}
}
