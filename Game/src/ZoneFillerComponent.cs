/*
 * Grows the size of the ZoneComponent on the same game object from MinSize toward the largest
 * burst size, either continuously over TimeToFill or one step per burst, and can shrink it back
 * afterwards. OnStart resets the zone through Initialize. OnUpdate computes the fill fraction and
 * calls InitializeFill, which either sets the next size or, once full, starts retraction. Later
 * OnUpdate passes shrink the zone until it nears MinSize, and then Initialize runs again.
 * BurstFill lets scripts trigger the next burst, and every size change goes through
 * setterFunction, which writes zone.Size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;using System.Runtime.CompilerServices;
using Ixtarex.Aspects;namespace Game
{
	[Scriptable]
	[Component("Skills/Zone Filler", false)]
	internal class ZoneFillerComponent : Component, IFastAccess
	{
		public bool UseProgressiveFilling
		{
			set
			{
				this.useProgressiveFilling = value;
			}
		}

		private bool UseBurstFilling
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return !this.useProgressiveFilling;
			}
		}

		[VisibleIf("UseProgressiveFilling")]
		public float MinSize
		{
			set
			{
				this.minSize = value;
			}
		}

		[VisibleIf("UseProgressiveFilling")]
		public Time TimeToFill
		{
			set
			{
				// Stored in seconds.
				this.timeToFill = value.Seconds;
			}
		}

		[VisibleIf("UseBurstFilling")]
		public List<float> BurstSizes
		{
			set
			{
				this.burstSizes = value;
				// List.Sort sorts the caller's own list in place, ascending, so the last entry is
				// the largest; a null list throws here.
				this.burstSizes.Sort();
			}
		}

		public bool RetractWhenFilled
		{
			set
			{
				this.retractWhenFilled = value;
			}
		}

		[Scriptable]
		public int CurrentBurst
		{
			get
			{
				return this.currentBurst;
			}
			private set
			{
				this.currentBurst = value;
			}
		}
		public float MaxSize
		{
			get
			{
				float result;
				// Progressive filling reads this too, so BurstSizes must be set in both modes;
				// with no entries the maximum is 0.
				if (this.burstSizes.Count > 0)
				{
					result = this.burstSizes[this.burstSizes.Count - 1];
				}
				else
				{
					result = 0f;
				}
				return result;
			}
		}

		private ITargetSelector TargetSelector
		{
			get
			{
				return this._targetSelector;
			}
		}
		private bool useProgressiveFilling;

		private float minSize;

		private float timeToFill;

		private float startTimeFilling;

		private float fill;

		private List<float> burstSizes;

		private bool retractWhenFilled;

		private bool retracting;

		private int currentBurst = -1;

		private ITargetSelector _targetSelector;

		private Action<float> setterFunction;

		private ZoneComponent zone;

		private bool fillingCompleted;
		
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{ new FastTokenKey("UseProgressiveFilling"), 0 },
			{ new FastTokenKey("MinSize"), 1 },
			{ new FastTokenKey("TimeToFill"), 2 },
			{ new FastTokenKey("BurstSizes"), 3 },
			{ new FastTokenKey("RetractWhenFilled"), 4 },
			{ new FastTokenKey("CurrentBurst"), 5 },
		};
[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			this.zone = this.GameObject.GetComponent<ZoneComponent>();
			this.setterFunction = (size) => this.zone.Size = size;
			this.zone.ZoneInitEvent += this.ZoneInit;
			this.zone.AnticipationEndEvent += this.ZoneAnticipationEnded;
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			this.fillingCompleted = false;
			this.Initialize();
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			if (!this.fillingCompleted)
			{
				if (this.useProgressiveFilling)
				{
					// This is the fraction of the fill time that has passed. With TimeToFill 2 s,
					// a start at 10000 ms and now at 11000 ms, fill is 1000 / 2000 = 0.5. A zero
					// or negative TimeToFill fills at once.
					this.fill = ((this.timeToFill <= 0f) ? 1f : (((World.TotalTime.Seconds * 1000f) - this.startTimeFilling) / (this.timeToFill * 1000f)));
				}
				// In progressive mode the method returns right after InitializeFill, which skips
				// the retraction step below for that frame.
				if ((!this.useProgressiveFilling && this.CurrentBurst <= 0 && this.burstSizes.Count > 0) || this.CurrentBurst < this.burstSizes.Count - 1 || (this.useProgressiveFilling && this.fill <= 1f))
				{
					this.InitializeFill();
					if (this.useProgressiveFilling)
					{
						return;
					}
					// In burst mode with any sizes, fillingCompleted becomes true unless
					// RetractWhenFilled is set, so after the first pass later bursts come only
					// from BurstFill.
					if (this.fill >= 1f || this.burstSizes.Count > 0)
					{
						this.fillingCompleted = !this.retractWhenFilled;
					}
				}
			}
			if (this.retracting)
			{
				// Each frame the size drops by half the budget: with DeltaTime 0.02 the budget is
				// 0.7 and the size drops by 0.35. Once the gap to MinSize is within the budget,
				// retraction ends and Initialize puts unscripted zones back at MinSize.
				float shrinkBudget = 35f * World.DeltaTime;
				if (this.zone.Size - this.minSize > shrinkBudget)
				{
					float retractedSize = this.zone.Size - shrinkBudget / 2f;
					this.setterFunction(retractedSize);
					this.zone.Stretchable = true;
				}
				else
				{
					this.retracting = false;
					this.Initialize();
				}
			}
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			this.retracting = false;
			this.currentBurst = -1;
			this.zone.AnticipationEndEvent -= this.ZoneAnticipationEnded;
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			this.zone.ZoneInitEvent -= this.ZoneInit;
			this.zone.AnticipationEndEvent -= this.ZoneAnticipationEnded;
			this.zone.AnticipationEndEvent -= this.ZoneAnticipationEnded;
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		private void ZoneInit(object sender, EventArgs e)
		{
			if (!this.zone.Scripted)
			{
				this.zone.Stretchable = true;
			}
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		private void ZoneAnticipationEnded(object sender, EventArgs e)
		{
			this.startTimeFilling = (World.TotalTime.Seconds * 1000f);
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		private void Initialize()
		{
			this.retracting = false;
			// After this, anticipation end no longer restamps startTimeFilling; the start time is
			// taken here only when the zone has no anticipation time.
			this.zone.AnticipationEndEvent -= this.ZoneAnticipationEnded;
			if (!this.zone.Scripted)
			{
				this.setterFunction(this.minSize);
				this.zone.Stretchable = true;
			}
			if (this.zone.AnticipationDuration.Seconds <= 0)
			{
				this.startTimeFilling = (World.TotalTime.Seconds * 1000f);
			}
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeFill()
		{
			// The zone counts as full in progressive mode when fill >= 1. In burst mode it is full
			// when the last burst has been reached or there are no sizes at all. When full,
			// retraction starts once, if enabled, and the zone stops stretching.
			if ((this.useProgressiveFilling && this.fill >= 1f) || (!this.useProgressiveFilling && ((this.CurrentBurst >= this.burstSizes.Count - 1 && this.burstSizes.Count > 0) || this.burstSizes.Count <= 0)))
			{
				if (this.retractWhenFilled && !this.retracting)
				{
					this.zone.Stretchable = false;
					this.retracting = true;
				}
			}
			else
			{
				// Burst steps are spread evenly between MinSize and the largest size. With MinSize
				// 1, sizes {2, 4, 6} and CurrentBurst -1, 0 and 1, the targets are 1, 2.67 and
				// 4.33. The first equals MinSize and is not applied. Only the largest entry and
				// the count affect the result.
				float targetSize = (!this.useProgressiveFilling) ? (this.minSize + (this.MaxSize - this.minSize) * ((this.CurrentBurst + 1.0f) / this.burstSizes.Count)) : (this.minSize + (this.MaxSize - this.minSize) * this.fill);
				if (targetSize > this.minSize)
				{
					this.setterFunction(targetSize);
				}
				if (!this.useProgressiveFilling)
				{
					this.CurrentBurst++;
				}
			}
		}

		[Scriptable]
		public void BurstFill()
		{
			if (this.UseBurstFilling)
			{
				this.InitializeFill();
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			case 0:
				this.UseProgressiveFilling = (bool)value;
				break;
			case 1:
				this.MinSize = (float)value;
				break;
			case 2:
				this.TimeToFill = (global::Ixtarex.Engine.Time)value;
				break;
			case 3:
				this.BurstSizes = (System.Collections.Generic.List<float>)value;
				break;
			case 4:
				this.RetractWhenFilled = (bool)value;
				break;
			default:
				base.SetFastValue(token, level, value);
				break;
			}
		}
	}
}
