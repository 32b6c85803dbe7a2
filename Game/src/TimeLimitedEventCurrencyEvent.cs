/*
 * A time-limited event that carries a list of event currencies and, in ResetEventCurrencies, a
 * list of strings. Each currency has an id, a daily cap, energy cap and refill settings, display
 * texts, redirects and a starting balance. Each currency also holds a list of Condition entries,
 * and each entry pairs a type with a rate, an amount range and a level range.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Newtonsoft.Json.Linq;

namespace Game
{
	public class TimeLimitedEventCurrencyEvent : GameTimeLimitedEvent
	{
		/// <summary>
		/// Settings for one event currency. The public fields Conditions and defaultValue sit
		/// beside private fields, and each private field has a property of the same name.
		/// </summary>
		public class EventCurrency
		{
			/// <summary>
			/// One entry of Conditions, made only of public fields: a string Type, a float Rate, a
			/// min/max amount pair, a from/to level pair, and one string DifficultyOrBoss.
			/// </summary>
			public class Condition
			{
				public string Type;

				public float Rate;

				public int MinAmount;

				public int MaxAmount;

				public string DifficultyOrBoss;

				public int LevelFrom;

				public int LevelTo;

				[MethodImpl(MethodImplOptions.NoInlining)]
				public Condition()
				{
				}
			}

			private string id;

			private int energyCap;

			private int energyRefillInterval;

			private int energyRefillAmount;

			private bool canBeDoubled;

			private string icon;

			private string name;

			private string description;

			private string notEnough;

			private string descriptionRedirect;

			private string notEnoughRedirect;

			private int dailyCap;

			public List<TimeLimitedEventCurrencyEvent.EventCurrency.Condition> Conditions;

			/// <summary>
			/// The balance a player has of this currency before any change (set by the event's data).
			/// </summary>
			public int defaultValue;

			/// <summary>
			/// Id and DailyCap are the two properties with getters. Each reads and writes its
			/// backing field directly with no checks, so null or negative values pass through
			/// unchanged.
			/// </summary>
			public string Id
			{
				get { return id; }
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					id = value;
				}
			}

			public int EnergyCap
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int EnergyRefillInterval
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int EnergyRefillAmount
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public bool CanBeDoubled
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public string Icon
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public string Name
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public string Description
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public string NotEnough
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public string DescriptionRedirect
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public string NotEnoughRedirect
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}

			public int DailyCap
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return dailyCap;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					dailyCap = value;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public EventCurrency()
			{
			}
		}

		/// <summary>
		/// The currencies this event defines, in list order. The field is null until assigned,
		/// because neither a field initializer nor the constructor creates the list.
		/// </summary>
		public List<TimeLimitedEventCurrencyEvent.EventCurrency> EventCurrencies;

		public List<string> ResetEventCurrencies;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeOldTemplate(SocialEvent osirisEvent, int priority, JObject template)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ApplyOnStart(PlayerProfileComponent profile)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeLimitedEventCurrencyEvent()
		{
		}
	}
}
