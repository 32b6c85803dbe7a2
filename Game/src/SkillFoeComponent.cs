using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Tracks one foe at a time and runs the OnFoeDeath path when that foe dies.
	/// </summary>
	[Scriptable]
	class SkillFoeComponent : SkillEffectComponent, IFastAccess
	{
		EventHandler<FoeDeathEventArgs> foeDeathHandler;
		/// <summary>
		/// Event Triggered when all foes are dead
		/// </summary>
		[Scriptable]
		public event EventHandler<FoeDeathEventArgs> FoeDeathEvent
		{
			// The delegate is kept in a field so that OnFoeDeath can invoke it after the skill
			// path has run.
			add { foeDeathHandler = (EventHandler<FoeDeathEventArgs>)Delegate.Combine(foeDeathHandler, value); }
			remove { foeDeathHandler = (EventHandler<FoeDeathEventArgs>)Delegate.Remove(foeDeathHandler, value); }
		}

		/// <summary>
		/// The foe component.
		/// </summary>
		FoeComponent foeComponent;
		/// <summary>
		/// Gets a value indicating whether this instance has foe.
		/// </summary>
		[Scriptable]
		public bool HasFoe
		{
			get
			{
				return foeComponent != null;
			}
		}

		/// <summary>
		/// Called when [start].
		/// </summary>
		public override void OnStart()
		{
			// nothing here
		}
		/// <summary>
		/// Called when [stop].
		/// </summary>
		public override void OnStop()
		{
			if(null != foeComponent)
			{
				foeComponent.FoeDeathEvent -= OnFoeDeath;
			}
		}
		/// <summary>
		/// Adds the foe.
		/// </summary>
		/// <param name="newFoe">New foe.</param>
		[Scriptable]
		public void AddFoe(GameObject newFoe)
		{
			// If a foe is already tracked, adding another runs the OnFoeDeath path as if the
			// previous foe had died.
			if(HasFoe)
			{
				foeComponent.FoeDeathEvent -= OnFoeDeath;
				PerformPath(SkillEffectComponent.SkillPathActions.OnFoeDeath);
			}

			foeComponent = newFoe.GetComponent<FoeComponent>();

			// If the object has no FoeComponent, the field is now null, so HasFoe is false.
			if(null == foeComponent)
			{
				LogWarning("SkillFoeComponent.AddFoe: Foe doesn't contain a FoeComponent -> " + newFoe);
				return;
			}

			foeComponent.FoeDeathEvent += OnFoeDeath;
		}

		[Scriptable]
		public void RemoveFoe(GameObject foeToRemove)
		{
			var f = foeToRemove.GetComponent<FoeComponent>();
			// Only the foe currently tracked is released. Any other object is ignored.
			if (null != foeComponent && foeComponent == f)
			{
				foeComponent.FoeDeathEvent -= OnFoeDeath;
				foeComponent = null;
			}
		}
		
		/// <summary>
		/// Called when [foe death].
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		void OnFoeDeath(object sender, FoeDeathEventArgs e)
		{
			FoeComponent deadFoe = foeComponent;
			// The skill path runs before external FoeDeathEvent subscribers are notified.
			PerformPath(SkillEffectComponent.SkillPathActions.OnFoeDeath);

			if(null!=foeDeathHandler)
				foeDeathHandler(sender, e);

			// The handler detaches but keeps the reference, so HasFoe stays true after the death.
			deadFoe.FoeDeathEvent -= OnFoeDeath;
		}
	}
}
