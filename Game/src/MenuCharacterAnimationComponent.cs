using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Base for components that animate heroes in menus. The game database is cached on create for
	/// use by derived classes.
	/// </summary>
	internal abstract class MenuCharacterAnimationComponent : Component, IFastAccess
	{
		public bool UseGameplaySkin
		{
			set
			{
				this.useGameplaySkin = value;
			}
		}

		protected override void OnCreate()
		{
			this.gameDatabase = GameDatabase.Instance;
		}

		protected MenuCharacterAnimationComponent()
		{
		}

		/// <summary>
		/// Names of the morpheme events that end an animation played by PlayMorphemeAnimationAsync,
		/// set by the template; an empty one ends nothing.
		/// </summary>
		public string SkillEventName1 { get { return skillEventName1; } set { skillEventName1 = value; } }
		public string SkillEventName2 { get { return skillEventName2; } set { skillEventName2 = value; } }
		public string SkillEventName3 { get { return skillEventName3; } set { skillEventName3 = value; } }
		public string SkillEventName4 { get { return skillEventName4; } set { skillEventName4 = value; } }
		public string StunnedSkillEventName { get { return stunnedSkillEventName; } set { stunnedSkillEventName = value; } }

		protected string skillEventName1;
		protected string skillEventName2;
		protected string skillEventName3;
		protected string skillEventName4;
		protected string stunnedSkillEventName;

		/// <summary>
		/// Plays the spawn animation of that index on the character's morpheme.
		/// </summary>
		public void PlaySpawnAnimation(int spawnAnimation)
		{
			GameObject.GetComponentInChildren<MorphemeComponent>(true)?.SetCurrentAnimation(spawnAnimation);
		}

		/// <summary>
		/// Sends the animation's message to the morpheme of the target (this object when null), on
		/// the given network when one is named; with delayAnimation an unregistered morpheme plays
		/// it once registered. finished runs when one of the end events is raised, at once when none
		/// is named or no morpheme is found.
		/// </summary>
		protected Task PlayMorphemeAnimationAsync(string network, string animation, GameObject target, Action finished, bool delayAnimation, params string[] endEvents)
		{
			var done = new TaskCompletionSource<bool>();
			Action finish = () => { finished?.Invoke(); done.TrySetResult(true); };
			var morpheme = (target ?? GameObject).GetComponentInChildren<MorphemeComponent>(true);
			var ends = endEvents.Where(name => !string.IsNullOrEmpty(name)).ToList();
			if (morpheme == null)
			{
				finish();
				return done.Task;
			}

			if (!string.IsNullOrEmpty(network))
				morpheme.MorphemeNetworkPath = network;

			EventHandler<MorphemeEventArgs> onEvent = null;
			onEvent = (sender, e) =>
			{
				if (!ends.Contains(e.EventName))
					return;
				morpheme.OnDiscreteEvent -= onEvent;
				finish();
			};
			if (ends.Count > 0)
				morpheme.OnDiscreteEvent += onEvent;

			Action play = () => morpheme.SendMessage(morpheme.GetMessageId(animation));
			if (delayAnimation && !morpheme.IsRegistered)
			{
				EventHandler onRegistered = null;
				onRegistered = (sender, e) => { morpheme.MorphemeRegisteredEvent -= onRegistered; play(); };
				morpheme.MorphemeRegisteredEvent += onRegistered;
			}
			else
				play();

			if (ends.Count == 0)
				finish();
			return done.Task;
		}

		private bool useGameplaySkin;
		protected GameDatabase gameDatabase;
		private OutfitDataComponent outfitDataComponent;
		private NavMeshComponent navMesh;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
