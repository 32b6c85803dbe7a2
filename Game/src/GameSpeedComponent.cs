/*
 * Each frame sets the world time speed to baseSpeed and the fixed-time scale to overrideSpeed
 * divided by that speed, then applies every active fixed-duration warp through
 * World.ModifyFixedTimeSpeed. Warps are added by StartFixedDurationTimeWarp and dropped by a
 * scheduled action once their duration has passed. When the fight manager reports the fight over,
 * the component removes itself from its GameObject, and OnStop puts both scales back to 1.
 */
using System.Collections.Generic;
using Ixtarex.Sequences;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	[Scriptable]
	[Component("Gameplay/GameSpeed")]
	public class GameSpeedComponent : Component,IFastAccess
	{
		private System.EventHandler onSlowMotion;
		private float baseSpeed = 1.0f;
		private float overrideSpeed = 1.0f;
		private List<FixedDurationTimeWarp> fixedDurationTimeWarps = new List<FixedDurationTimeWarp>();
		private FightManagerComponent fightManager;
		private bool fightOver;

		public event System.EventHandler OnSlowMotion
		{
			add { onSlowMotion += value; }
			remove { onSlowMotion -= value; }
		}

		[TemplateIgnore(true)]
		public float BaseSpeed { set { baseSpeed = value; } }
		[TemplateIgnore(true)]
		public float OverrideSpeed { set { overrideSpeed = value; } }

		public override void OnStart()
		{
			fightManager = FightManagerComponent.Instance;
			if (fightManager != null)
			{
				fightManager.FightOverEvent += OnFightOver;
			}
		}

		public override void OnUpdate()
		{
			// Runs before the warp loop, so each frame's warps are applied after the base and
			// override values for that frame have been set.
			UpdateWorldTimeSpeed();
			foreach (FixedDurationTimeWarp fixedDurationTimeWarp in fixedDurationTimeWarps)
			{
				World.ModifyFixedTimeSpeed(fixedDurationTimeWarp.TimeScale, World.DeltaTime);
			}
		}

		public override void OnStop()
		{
			// Resets to 1.0 whatever baseSpeed and overrideSpeed were.
			World.GetWorldTimeScalableFixedTime().TimeScale = 1.0f;
			World.TimeSpeed = 1.0f;
		}

		private void UpdateWorldTimeSpeed()
		{
			World.TimeSpeed = baseSpeed;
			// Dividing by the world speed keeps fixed time at overrideSpeed overall: baseSpeed 2
			// and overrideSpeed 1 give a scale of 0.5.
			World.GetWorldTimeScalableFixedTime().TimeScale = overrideSpeed/World.TimeSpeed;
		}

		internal void StartFixedDurationTimeWarp(float timeScale, Time time)
		{
			FixedDurationTimeWarp fixedDurationTimeWarp = new FixedDurationTimeWarp();
			fixedDurationTimeWarp.TimeScale = timeScale;
			fixedDurationTimeWarps.Add(fixedDurationTimeWarp);

			Actions.Action removeAction = new Actions.Action();
			removeAction.Add(new WaitForSecondsSequenceElement(time));
			// The lambda captures this exact warp object, so when two warps share a time scale
			// each removal still takes out only its own entry.
			removeAction.Add(new ComponentSequenceElement(this, (actionData) =>
				{
					fixedDurationTimeWarps.Remove(fixedDurationTimeWarp);
				})
				);

			Actions.Executor.Execute(removeAction);
		}

		[Scriptable]
		public void StartFixedDurationTimeWarp(float timeScale, float durationInSeconds)
		{
			StartFixedDurationTimeWarp(timeScale, new Time(durationInSeconds));
		}

		private void OnFightOver(object sender, FightOverEventArgs e)
		{
			fightOver = true;
			GameObject.RemoveComponent(this);
		}

		/// <summary>
		/// A class rather than a bare float, so List.Remove matches by reference and not by value.
		/// </summary>
		private class FixedDurationTimeWarp
		{
			public float TimeScale;
		}
	}
}
