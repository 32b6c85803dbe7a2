/*
 * Keeps separate per-type counts of potions earned and spent, plus the time of the last spend for
 * a cooldown. Adding or spending only updates the dictionaries and raises a flag. OnPostUpdate
 * then saves both into the player profile under "PotionManager", raises PotionsChangedEvent and
 * may send an analytics event, so several changes in one frame lead to a single save. On start,
 * the counts are read back from the profile once it has loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	[Component("Gameplay/PotionManager", false)]
	public class PotionManagerComponent : Component, IFastAccess
	{
		public Time PotionCooldown
		{
			set
			{
				this.potionCooldown = value;
			}
		}

		[FileName("All", "*.tx")]
		[PrePool(5, 5, false, false)]
		public string HealthPotionEffectVFX
		{
			get
			{
				return this.healthPotionEffectVFX;
			}
			set
			{
				// Kept for the pre-pooling, which reads the [PrePool] property's template.
				this.healthPotionEffectVFX = value;
			}
		}

		public bool CanUsePotions
		{
			get
			{
				// True only when both the profile and the main character manager are set and the
				// rep hero ID is exactly "cathar".
				return this.playerProfile != null && this.mainCharacterManager != null && this.playerProfile.RepHeroId == "cathar";
			}
		}

		/// <summary>
		/// The time since the last potion was spent (the world's total time when none was).
		/// </summary>
		private Time TimePassed
		{
			get
			{
				return base.World.TotalTime - this.lastPotionSpentTime;
			}
		}

		public bool IsInCooldown
		{
			get
			{
				// With a 30 s cooldown and a spend at a total time of 100 s, the manager is in
				// cooldown at 120 s (20 <= 30) but no longer at 131 s.
				return this.TimePassed <= this.potionCooldown;
			}
		}

		[TemplateIgnore(true)]
		public Dictionary<string, int> PotionsEarned
		{
			get
			{
				return this.potionsEarned;
			}
			private set
			{
				this.potionsEarned = value;
			}
		}

		[TemplateIgnore(true)]
		public Dictionary<string, int> PotionsSpent
		{
			get
			{
				return this.potionsSpent;
			}
			private set
			{
				this.potionsSpent = value;
			}
		}

		public event EventHandler PotionsChangedEvent
		{
			add
			{
				// A handler already in the invocation list is not added twice. Every subscription
				// then raises the event at once to all handlers, as long as the earned dictionary
				// exists.
				if (this.potionsChanged == null || !this.potionsChanged.GetInvocationList().Contains(value))
				{
					this.potionsChanged += value;
				}
				if (this.PotionsEarned != null)
				{
					this.potionsChanged(this, EventArgs.Empty);
				}
			}
			remove
			{
				this.potionsChanged -= value;
			}
		}

		public override void OnStart()
		{
			// Empty dictionaries let counts be added and spent before the profile has loaded.
			if (this.potionsEarned == null)
			{
				this.PotionsEarned = new Dictionary<string, int>();
			}
			if (this.potionsSpent == null)
			{
				this.PotionsSpent = new Dictionary<string, int>();
			}
			// The potions are kept in the player's profile, on this component's object: read back
			// once it is loaded (ProfileLoaded removes itself), saved into it on each change.
			this.playerProfile = base.GameObject.GetComponent<PlayerProfileComponent>();
			this.playerProfile?.AddHandler(ProfileComponent.ProfileLoaded, this.ProfileLoaded);
		}

		public override void OnPostStart()
		{
		}

		public override void OnPostUpdate()
		{
			if (this.potionBalanceChanged)
			{
				// Needs a "HealthPotion" entry in the earned counts, or the indexer throws
				// KeyNotFoundException.
				double healthPotionsBefore = (double)this.PotionsEarned["HealthPotion"];
				// Earned goes first and spent second, the order ProfileLoaded reads them back in.
				this.playerProfile.Set("PotionManager", new List<Dictionary<string, int>> { this.potionsEarned, this.potionsSpent });
				this.potionBalanceChanged = false;
				if (this.potionsChanged != null)
				{
					this.potionsChanged(this, EventArgs.Empty);
				}
				if (healthPotionsBefore < (double)this.PotionsEarned["HealthPotion"])
				{
					Dictionary<string, object> eventParams = new Dictionary<string, object>();
					eventParams["adType"] = "Revives";
					eventParams["adAction"] = "click";
					DeltaDNASdk.SendEvent("adInteraction", eventParams);
				}
			}
		}

		public override void OnStop()
		{
		}

		/// <summary>
		/// A missing type counts as 0: adding 3 to it stores 3, and adding 2 more stores 5.
		/// Spending is counted separately and never lowers this figure.
		/// </summary>
		public void AddPotions(string potionType, int amount)
		{
			int current;
			this.PotionsEarned.TryGetValue(potionType, out current);
			this.PotionsEarned[potionType] = current + amount;
			this.potionBalanceChanged = true;
		}

		public void SpendPotions(string potionType, int amount)
		{
			int current;
			this.PotionsSpent.TryGetValue(potionType, out current);
			this.PotionsSpent[potionType] = current + amount;
			// Stamping the world time here starts the cooldown that IsInCooldown measures.
			this.lastPotionSpentTime = base.World.TotalTime;
			this.potionBalanceChanged = true;
		}

		private void ProfileLoaded(IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
		{
			if (e != null)
			{
				((ProfileComponent)sender).RemoveHandler(ProfileComponent.ProfileLoaded, this.ProfileLoaded);
				List<Dictionary<string, int>> attributes = ((PlayerProfileComponent)e.Profile).Get<List<Dictionary<string, int>>>("PotionManager");
				// With no stored entry, or a list of fewer than two, the current dictionaries
				// stay; otherwise the stored ones replace them, including any counts added before
				// the load.
				if (attributes != null && attributes.Count > 1)
				{
					this.potionsEarned = attributes[0];
					this.potionsSpent = attributes[1];
				}
			}
		}

		public PotionManagerComponent()
		{
		}

		private Time potionCooldown;

		private string healthPotionEffectVFX;

		private Time lastPotionSpentTime;

		private Dictionary<string, int> potionsEarned;

		private Dictionary<string, int> potionsSpent;

		private bool potionBalanceChanged;

		private PlayerProfileComponent playerProfile;

		private GameplayComponent gameplay;

		private MetaComponent meta;

		private MainCharacterManagerComponent mainCharacterManager;

		private EventHandler potionsChanged;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
