/*
 * Runs property, color-filter, Bezier and 2D-physics tweens on display objects from one shared
 * ticker. Each tween reads its settings by reflection from the public members of a vars object.
 * Recognised names set callbacks, timing, easing, filters and paths; any other numeric or
 * numeric-string member becomes a target property to animate. The constructor runs InitProperties
 * and then Start, which records start values, applies the starting filter, creates the static
 * ticker on first use and adds the tween to a static list. On each tick UpdateAll updates
 * unfinished tweens and drops finished ones, while removals through Remove are queued until the
 * next tick.
 */
using System.Collections.Generic;
using System.Globalization;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Util;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Utilities
{
	
	public partial class TweenMax : ITween
	{
		/// <summary>
		/// This is the default tag, so KillAllByTag() with no argument marks every tween whose
		/// TagNum equals int.MinValue.
		/// </summary>
		public const int NO_TAG = int.MinValue;
		
		/// <summary>
		/// Created by the first Start and then shared. Its interval comes from that first tween's
		/// frame rate, and later tweens do not change it.
		/// </summary>
		internal static Ticker ticker;
		
		/// <summary>
		/// Active tweens, updated in the order they were added.
		/// </summary>
		private static List<ITween> tweens = new List<ITween>();
		/// <summary>
		/// Pending removals. They are applied at the start of the next UpdateAll rather than at
		/// once, so removing a tween during an update never shifts the loop's indices.
		/// </summary>
		private static System.Collections.Generic.HashSet<ITween> targetsRemoved = new System.Collections.Generic.HashSet<ITween>();
		/// <summary>
		/// Guards against re-entry: a tick that arrives while an update pass is still running
		/// returns at once.
		/// </summary>
		private static bool isRunning = false;
		
		private static void UpdateAll (object sender, System.EventArgs e) {
			if (isRunning) return;
			isRunning = true;

			if (targetsRemoved.Count != 0) {
				// Every queued tween is dropped before any tween is updated, so a killed tween
				// gets no further Update.
				tweens.RemoveAll((c) => { return targetsRemoved.Contains(c); });
				targetsRemoved.Clear();
			}

			// n is captured once at the start. A tween added during this pass, for example from an
			// OnComplete callback, is first updated on the next tick.
			for (int i = 0, n = tweens.Count; i < n; ++i) {
				var item = tweens[i];
				// A tween that finishes inside Update is removed on the following tick. A tween
				// marked by a Kill method is removed without another Update, so its OnComplete
				// never fires.
				if (item.IsComplete) {
					int j, m;
					for (j = 0, m = tweens.Count; j < m; ++j) {
						if (item == tweens[j]) {
							break;
						}
					}
					
					// May have been removed during tween update loop (i.e. during OnComplete event)
					if (j < m) {
						// Remove current tween from list.
						tweens.RemoveAt(j);
						
						// Keep *i within bounds
						--n;
						
						// Ensure the next tween update operates on the correct index.
						--i;
					}
				} else {
					// The tween will set the item to isComplete after end of update!
					item.Update();
				}
			}
			isRunning = false;
		}

		/// <summary>
		/// Nothing here checks for duplicates; Begin guards against adding the same tween twice.
		/// </summary>
		internal static void Add(ITween tween) {
			tweens.Add(tween);
		}

		/// <summary>
		/// Only queues the tween; it stays in tweens until the next UpdateAll.
		/// </summary>
		internal static void Remove(ITween tween) {
			targetsRemoved.Add(tween);
		}

		public static void KillAll() {
			foreach (var item in tweens) {
				item.IsComplete = true;
			}
		}

		public static void KillAllByTag(int tagNum = TweenMax.NO_TAG) {
			foreach (var item in tweens) {
				var t = item as AbstractTween;
				if(t != null && t.TagNum == tagNum) {
					item.IsComplete = true;
				}
			}
		}

		/// <summary>
		/// Tokens are compared by reference. Only entries that are AbstractTween take part, as in
		/// KillAllByTag.
		/// </summary>
		public static void KillAllByCancelationToken(object token) {
			foreach (var item in tweens) {
				var t = item as AbstractTween;
				if(t != null && t.CancellationToken == token) {
					item.IsComplete = true;
				}
			}
		}

		#region M8View

		public bool IsComplete;
		/// <summary>
		/// Milliseconds in time mode. In frame mode it is a count of updates, because CurrentTime
		/// then grows by 1 per update.
		/// </summary>
		public float Duration { get; set; }
		/// <summary>
		/// In time mode this is the elapsed milliseconds after the delay, clamped to 0..Duration.
		/// </summary>
		public float CurrentTime { get; private set; }
		public float Ratio { get; private set; }
		public int Repeat { get; private set; }
		public int FrameCount { get; private set; }
		EaseDelegate ease;
		
		object cancellationToken;
		int tagNum;

		/// <summary>
		/// Repeats still to run. It is decremented each time the ratio reaches 1, and the tween
		/// completes once it is 0.
		/// </summary>
		int repeatCount;

		bool ITween.IsComplete { get { return IsComplete; } set { IsComplete = value; } }
		public override int TagNum { get { return tagNum; } set { tagNum = value; } }
		int ITween.Repeat { set { repeatCount = value; } }
		float ITween.Value { get { return Ratio; } }

		public DisplayObject Target { get; set; }

		public override object CancellationToken { get { return cancellationToken; } set { cancellationToken = value; } }

		/// <summary>
		/// Delay in milliseconds. It is subtracted from the elapsed time again after each repeat,
		/// because a repeat resets only startTime.
		/// </summary>
		long delay;
		long startTime;
		long startAndDelayTime;

		/// <summary>
		/// When set, Start swaps the direction, so the tween runs from the requested value back to
		/// the current one.
		/// </summary>
		bool isBackward;
		/// <summary>
		/// Frame mode advances by one unit per update instead of using wall-clock time.
		/// </summary>
		bool useFrame;
		bool useYoyo;

		bool useColorMatrix;
		/// <summary>
		/// Cleared after it removes the target's filters on the first real update.
		/// </summary>
		bool releaseFilters;
		bool useBezier;
		bool usePhysics2d;

		/// <summary>
		/// Seven slots per tweened property; the first four hold the start, two control points and
		/// the end of a cubic curve.
		/// </summary>
		float[] bezierProp;
		/// <summary>
		/// Control-point rows: column 0 is X and column 1 is Y. InitBezierProp makes them relative
		/// to the target's position.
		/// </summary>
		float[,] beziers;
		
		/// <summary>
		/// Read as 0xRRGGBB. For example, 0xFF8000 gives tintR 1, tintG about 0.502 and tintB 0.
		/// </summary>
		int tintColor;
		float tintR, tintG, tintB;
		float brightness;
		float contrast;
		float saturation;
		
		/// <summary>
		/// The Physics2D member assigns one object to both fields, so that instance receives both
		/// UpdateFactor calls. The other physics members create two separate instances.
		/// </summary>
		Physics2DProp physicsX;
		Physics2DProp physicsY;
		float physicsFriction;
		float physicsTimeScale;

		/// <summary>
		/// While this is positive, each Update only decrements it and skips the frame.
		/// </summary>
		int step;
		int stepsPerTimeUnit;

		/// <summary>
		/// The first Update after Start only fires OnStart and computes nothing.
		/// </summary>
		bool isStartFrame;
		/// <summary>
		/// Toggles on each update, so OnUpdate fires on every second update.
		/// </summary>
		bool isUpdateFrame;

		// used to call methods.
		public TweenDelegate OnStart; public object OnStartParam;
		public TweenDelegate OnUpdate; public object OnUpdateParam;
		/// <summary>
		/// Fires once, when the last repeat ends. It runs before other tweens sharing the
		/// cancellation token are killed.
		/// </summary>
		public TweenDelegate OnComplete; public object OnCompleteParam;
		public TweenDelegate OnRepeat; public object OnRepeatParam;

		#region M8View Settings
		/// <summary>
		/// These names are matched exactly, case included, against the member names of vars.
		/// </summary>
		const string str_useFrame = "UseFrame";
		const string str_delay = "Delay";

		const string str_onComplete = "OnComplete";
		const string str_onCompleteParam = "OnCompleteParam";
		const string str_onStart = "OnStart";
		const string str_onStartParam = "OnStartParam";
		const string str_onUpdate = "OnUpdate";
		const string str_onUpdateParam = "OnUpdateParam";
		const string str_onRepeat = "OnRepeat";
		const string str_onRepeatParam = "OnRepeatParam";

		const string str_ease = "Ease";

		const string str_brightness = "Brightness";
		const string str_saturation = "Saturation";
		const string str_contrast = "Contrast";
		const string str_releaseFilters = "ReleaseFilters";

		const string str_repeat = "Repeat";
		const string str_useYoyo = "UseYoyo";

		const string str_tint = "Tint";

		const string str_bezier = "Bezier";
		const string str_physics2d = "Physics2D";
		const string str_cancellationToken = "CancellationToken";
		const string str_angle = "Angle";
		const string str_velocity = "Velocity";
		const string str_gravity = "Gravity";
		const string str_acceleration = "Acceleration";
		const string str_friction = "Friction";
		const string str_aAngle = "AccelerationAngle";
		const string str_timeScale = "TimeScale";
		#endregion

		/// <summary>
		/// One entry per animated target property. After Start, EndValue holds the change from the
		/// start value, not the final value.
		/// </summary>
		private List<TweenPropertyInfo> list_tpi;

		/// <summary>
		/// The tween starts immediately, so Begin has no effect until this tween has been removed.
		/// </summary>
		public TweenMax(DisplayObject target, int duration, object vars, bool isBackward, int tagNum, object cancellationToken) {
			Target = target;
			Duration = duration;
			this.tagNum = tagNum;
			this.cancellationToken = cancellationToken;

			InitProperties(vars, isBackward);
			Start();
		}

		private void InitProperties(object vars, bool isBackward) {
			// handle id events
			int repeatval; bool useFrameval; long delayval;

			if (HandleIDEvent(vars, str_useFrame, out useFrameval)) useFrame = useFrameval;
			// startTime is still 0 at this point; Start recomputes startAndDelayTime from the real
			// start time.
			if (HandleIDEvent(vars, str_delay, out delayval)) {
				delay = delayval;
				startAndDelayTime = startTime + delay;
			}

			#region handle callbacks
			TweenDelegate callback; object param;
			if (HandleIDEvent(vars, str_onComplete, out callback)) OnComplete = callback;
			if (HandleIDEvent(vars, str_onCompleteParam, out param)) OnCompleteParam = param;
			if (HandleIDEvent(vars, str_onStart, out callback)) OnStart = callback;
			if (HandleIDEvent(vars, str_onStartParam, out param)) OnStartParam = param;
			if (HandleIDEvent(vars, str_onUpdate, out callback)) OnUpdate = callback;
			if (HandleIDEvent(vars, str_onUpdateParam, out param)) OnUpdateParam = param;
			if (HandleIDEvent(vars, str_onRepeat, out callback)) OnRepeat = callback;
			if (HandleIDEvent(vars, str_onRepeatParam, out param)) OnRepeatParam = param;
			#endregion
			
			#region handle repeat
			if (HandleIDEvent(vars, str_repeat, out repeatval)) repeatCount = repeatval;
			HandleIDEvent(vars, str_useYoyo, out useYoyo);
			#endregion

			#region handle ease
			EaseType easeType;
			bool easing = HandleIDEvent(vars, str_ease, out easeType);
			if (easing) ease = EaseFactory.getEase(easeType);
			#endregion

			#region handle colorfilter
			float floatVal;
			// Brightness, saturation and contrast are given in percent, and Start divides them by
			// 100. For example, Brightness 50 becomes 0.5, which adds 127.5 to each color channel.
			if (HandleIDEvent(vars, str_brightness, out floatVal)) {
				useColorMatrix = true;
				brightness = floatVal;
			}
			if (HandleIDEvent(vars, str_saturation, out floatVal)) {
				useColorMatrix = true;
				saturation = floatVal;
			}
			if (HandleIDEvent(vars, str_contrast, out floatVal)) {
				useColorMatrix = true;
				contrast = floatVal;
			}
			if (HandleIDEvent(vars, str_tint, out tintColor)) {
				useColorMatrix = true;
				tintR = ((tintColor >> 16) & 0xFF) / 255.0f;
				tintG = ((tintColor >> 8) & 0xFF) / 255.0f;
				tintB = ((tintColor >> 0) & 0xFF) / 255.0f;
			}
			// Read as a float, where any value above 0 turns the option on.
			if (HandleIDEvent(vars, str_releaseFilters, out floatVal)) {
				releaseFilters = floatVal > 0;
			}
			#endregion filters
			
			IEnumerable<Ixtarex.Util.FieldOrPropertyInfo> fields = ReflectionUtilities.FindArrayProperties(vars);

			List<TweenPropertyInfo> list = new List<TweenPropertyInfo>();
			foreach (var n in fields) {
				// Names already handled above are skipped. Each physics case builds on whatever
				// physicsX holds from members processed before it, so the order in which
				// reflection returns members matters.
				switch(n.Name) {
					// doesn't need to set property because they're set
					// seperatly below
					case str_useFrame:
					case str_delay:
					case str_onComplete:
					case str_onCompleteParam:
					case str_onStart:
					case str_onStartParam:
					case str_onUpdate:
					case str_onUpdateParam:
					case str_onRepeat:
					case str_onRepeatParam:
					case str_ease:
					case str_brightness:
					case str_saturation:
					case str_contrast:
					case str_releaseFilters:
					case str_repeat:
					case str_useYoyo:
					case str_tint:
						continue;
					
					case str_bezier:
						beziers = (float[,])n.GetValue(vars);
						useBezier = beziers != null;
						continue;
					
					case str_physics2d: {
						physicsFriction = 1;
						physicsTimeScale = 1;
						Physics2DProp physics2dProp = (Physics2DProp) n.GetValue(vars);
						physicsX = physics2dProp;
						physicsY = physics2dProp;
						usePhysics2d = true;
						continue;
					}
					
					// Converts degrees to radians, so 90 becomes about 1.5708. Velocity and
					// gravity are carried over from earlier members.
					case str_angle: {
						physicsFriction = 1;
						physicsTimeScale = 1;
						float rotation = (float) n.GetValue(vars);
						float radians = (float)(rotation * (System.Math.PI / 180.0));
						float velocity = physicsX?.Velocity ?? 0;
						float gravity = physicsX?.Gravity ?? 0;
						physicsX = new Physics2DProp (velocity, rotation, gravity, radians);
						physicsY = new Physics2DProp (velocity, rotation, gravity, radians);
						usePhysics2d = true;
						continue;
					}
					
					case str_velocity: {
						physicsFriction = 1;
						physicsTimeScale = 1;
						float velocity = (float) n.GetValue(vars);
						float angle = physicsX?.Angle ?? 0;
						float radians = (float)(angle * (System.Math.PI / 180.0));
						float gravity = physicsX?.Gravity ?? 0;
						physicsX = new Physics2DProp (velocity, angle, gravity, radians);
						physicsY = new Physics2DProp (velocity, angle, gravity, radians);
						usePhysics2d = true;
						continue;
					}
					
					case str_acceleration: {
						physicsFriction = 1;
						physicsTimeScale = 1;
						float acceleration = (float) n.GetValue(vars);
						float radians = physicsX?.AccelerationAngle ?? 0;
						physicsX = new Physics2DProp (0, 0f, acceleration, radians);
						physicsY = new Physics2DProp (0, 0f, acceleration, radians);
						usePhysics2d = true;
						continue;
					}
					
					case str_gravity: {
						physicsFriction = 1;
						physicsTimeScale = 1;
						float gravity = (float) n.GetValue(vars);
						float velocity = physicsX?.Velocity ?? 0;
						float angle = physicsX?.Angle ?? 0;
						float radians = (float)(angle * (System.Math.PI / 180.0));
						physicsX = new Physics2DProp (velocity, angle, gravity, radians);
						physicsY = new Physics2DProp (velocity, angle, gravity, radians);
						usePhysics2d = true;
						continue;
					}
					
					case str_friction:
						physicsFriction = (float) n.GetValue(vars);
						usePhysics2d = true;
						continue;
					
					case str_aAngle: {
						physicsFriction = 1;
						physicsTimeScale = 1;
						float aAngle = (float) n.GetValue(vars);
						float radians = (float)(aAngle * (System.Math.PI / 180.0));
						float acceleration = physicsX?.Acceleration ?? 0;
						physicsX = new Physics2DProp (0, 0f, acceleration, radians);
						physicsY = new Physics2DProp (0, 0f, acceleration, radians);
						usePhysics2d = true;
						continue;
					}
					
					case str_timeScale:
						physicsTimeScale = (float) n.GetValue(vars);
						usePhysics2d = true;
						continue;
					
					case str_cancellationToken:
						cancellationToken = n.GetValue(vars);
						continue;
					
					default: {
						object val = n.GetValue(vars);
						System.Reflection.PropertyInfo targetProperty = Target.GetType().GetProperty(n.Name);
						if (targetProperty == null || val == null) continue;
						
						float end;
						System.TypeCode typeCode = System.Convert.GetTypeCode(val);
						// TypeCode SByte..Double covers the integer and floating types and
						// excludes Decimal, Char and Boolean. Numbers are absolute end values.
						// Strings are offsets from the current value, so X at 100 with "-20" ends
						// at 80. Unparsable strings are skipped.
						if (typeCode >= System.TypeCode.SByte && typeCode <= System.TypeCode.Double) {
							end = System.Convert.ToSingle(val);
						} else if (typeCode == System.TypeCode.String) {
							float fVal;
							if (!float.TryParse((string) val, NumberStyles.Float, CultureInfo.InvariantCulture, out fVal)) continue;
							end = System.Convert.ToSingle(targetProperty.GetValue(Target, null)) + fVal;
						} else {
							continue;
						}
						
						TweenPropertyInfo tPI = new TweenPropertyInfo();
						tPI.DestinationValue = DestinationValue.EndValue;
						tPI.EndValueType = EndValueType.Relative;
						tPI.IsRoundProperty = false;
						tPI.PropertyName = n.Name;
						tPI.PropertyInfo = targetProperty;
						tPI.EndValue = end;
						
						// Without an Ease member, the property is interpolated linearly.
						if(easing) tPI.EaseDelegate = ease;
						list.Add(tPI);
						break;
					}
				}
			}
			list_tpi = list;
			this.isBackward = isBackward;

			// InitPhysics2dProp runs after the loop and sets friction and time scale again, so the
			// values assigned inside the loop are overwritten.
			if (usePhysics2d) {
				InitPhysics2dProp(vars);
			}
		}

		/// <summary>
		/// Order matters: current values are captured before filters, Bezier offsets and token
		/// kills are applied, and the tween joins the list last.
		/// </summary>
		private void Start() {
			isStartFrame = true;
			
			IsComplete = false;
			CurrentTime = 0;
			startTime = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
			startAndDelayTime = startTime + delay;

			// Converts the stored end into a change. X at 100 with end 80 gives start 100 and
			// change -20.
			foreach (var item in list_tpi) {
				float current = System.Convert.ToSingle(item.PropertyInfo.GetValue(Target, null));
				item.StartValue = current;
				item.EndValue = item.EndValue - current;
			}
			// The backward example becomes start 80 and change +20, so the property runs from 80
			// up to 100.
			if(isBackward) {
				foreach (var item in list_tpi) {
					item.StartValue += item.EndValue;
					item.EndValue = -item.EndValue;
				}
			}
			
			useColorMatrix |= releaseFilters;
			if(useColorMatrix) {
				SetColorMatrix(Target, brightness / 100, contrast / 100, saturation / 100);
			} else {
				// Without color settings, starting a tween clears any filters already on the
				// target.
				Target.Filters = null;
			}
			if (useBezier) {
				InitBezierProp(Target.X, Target.Y, beziers);
			}
			
			// Other active tweens with the same token are marked complete before this one is
			// added, so the newest tween wins and this tween is not affected.
			if(cancellationToken != null) {
				KillAllByCancelationToken(cancellationToken);
			}
			
			#region validate FrameExecution
			// Frame mode prefers the stage rate, then the manager rate, then 45. Time mode prefers
			// the manager rate, then the stage rate, then 0.
			int fps;
			TweenManager mgr = TweenManager.Instance();
			if(useFrame) {
				if(Target != null && Target.Stage != null) fps = Target.Stage.FrameRate;
				else if(mgr.FrameRate > 0) fps = mgr.FrameRate;
				else fps = 45;
			} else {
				if(mgr.FrameRate > 0) fps = mgr.FrameRate;
				else if(Target != null && Target.Stage != null) fps = Target.Stage.FrameRate;
				else fps = 0;
			}
			
			if(ticker == null) {
				// 30 fps gives about 0.0333 seconds; 0 falls back to 1/60.
				float interval = (fps == 0 ? .016666668f : 1.0f / fps); // sec
				ticker = new Ticker (interval, 0, false);
				ticker.Tick += UpdateAll;
			}
			#endregion
			
			ticker.Start();
			Add(this);
		}

		/// <summary>
		/// The tween counts the ticker's time from its next update, not its frames.
		/// </summary>
		public void SetUseFastTicker() {
			// Later updates compute CurrentTime from startTime and the delay instead of counting
			// frames.
			useFrame = false;
		}

		public void Update() {
			if (isStartFrame) {
				isStartFrame = false;
				if (OnStart != null)
					OnStart(this, OnStartParam);
				return;
			}

			if (step > 0) {
				--step;
				return;
			}
			#region calc currTime
			long millis = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
			if(!useFrame) {
				// For Duration 500 and delay 200, an update 450 ms after start gives 250 and a
				// ratio of 0.5. During the delay the value is negative and clamps to 0.
				float elapsedTime = millis - startTime - delay;
				CurrentTime = System.Math.Max(0f, System.Math.Min(Duration, elapsedTime));
			} else {
				CurrentTime += 1;
			}
			// With Duration 0, the ratio is 1 at once in frame mode; in time mode it is 1 once the
			// delay has passed.
			float ratio = Duration > 0 ? (CurrentTime / this.Duration) : ((useFrame || millis - startTime >= delay) ? 1 : 0);
			if (ratio > 1) {
				ratio = 1;
			}
			Ratio = ratio;
			float ease = ratio;
			
			// When the ratio reaches 1, the rest of this update still writes the end values, even
			// when the tween repeats.
			if(ratio == 1) {
				int r = repeatCount;
				if (r > 0) {
					r--;
					repeatCount = r;
					startTime = millis;
					CurrentTime = 0;
					if (useYoyo) {
						list_tpi.ForEach(ChangeStartEndValue);
						RefreshColorMatricFilter();
					}
					
					if (OnRepeat != null)
						OnRepeat(this, OnRepeatParam);
				} else {
					// The tween finishes this update and is removed by the next UpdateAll.
					IsComplete = true;
					if (OnComplete != null)
						OnComplete(this, OnCompleteParam);
					
					if(cancellationToken != null) {
						KillAllByCancelationToken(cancellationToken);
					}
				}
			}

			if (isUpdateFrame) {
				if (OnUpdate != null)
					OnUpdate(this, OnUpdateParam);
				isUpdateFrame = false;
			} else {
				isUpdateFrame = true;
			}
			#endregion calc currTime

			if (useColorMatrix) {
				if (releaseFilters) {
					Target.Filters = null;
					releaseFilters = false;
				}
				ChangePhase();
			}
			
			// At ratio 1 the exact start plus change is used. Otherwise the value is eased, or
			// linear: start 100, change -20 and ratio 0.25 give 95.
			list_tpi.ForEach(x => {
				#region compute value
				float value;
				if(x.DestinationValue == DestinationValue.StartValue) {
					value = x.StartValue;
				} else if(ratio == 1) {
					value = x.StartValue + x.EndValue;
				} else {
					if(x.EaseDelegate != null) {
						value = x.EaseDelegate(ratio) * x.EndValue + x.StartValue;
					} else {
						value = ease * x.EndValue + x.StartValue;
					}

					// Adding 0.5 and truncating rounds 94.5 up to 95.
					if (x.IsRoundProperty) {
						value = (int)(value + 0.5);
					}
				}
				#endregion compute value
				
				// Convert.ChangeType maps the float to the property's own type, such as int.
				x.PropertyInfo.SetValue(Target, System.Convert.ChangeType(value, x.PropertyInfo.PropertyType), null);

				#region "translate" callbacks into DO level...
				switch (x.PropertyName) {
					case "Alpha":
						// The in-progress flag is cleared only when alpha ends exactly at 1. A
						// fade that ends at 0 keeps the flag set.
						if (value == 1f && ratio == 1)
							Target.FlagBits &= ~DisplayObjectBit.TWEEN_INPROGRESS;
						else
							Target.FlagBits |= DisplayObjectBit.TWEEN_INPROGRESS;
						break;
				}
				#endregion "translate" callbacks into DO level...
			});

			#region reactivate colors and filters
			if(useColorMatrix) {
				SetColorMatrix(Target, brightness / 100, contrast / 100, saturation / 100);
			}
			#endregion
			
			#region useBezier
			// This runs after the property loop, so the curve's values replace the straight-line
			// values.
			if(useBezier && bezierProp != null && ratio >= 0) {
				ChangeBezierFactor(ratio);
			}
			#endregion
			
			// Physics uses the linear ratio, not the eased value.
			if (usePhysics2d && ratio >= 0) {
				ChangePhysicsFactor(ease);
			}
		}

		/// <summary>
		/// Interpolates each channel from the begin-phase tint toward the target. Begin 0, target 1
		/// and n 0.25 give 0.25.
		/// </summary>
		private void ChangeTintFactor(float n) {
			GetPhaseTint().SetR(Colorize.Mix(GetBeginPhaseTint().GetR(), tintR, n));
			GetPhaseTint().SetG(Colorize.Mix(GetBeginPhaseTint().GetG(), tintG, n)); 
			GetPhaseTint().SetB(Colorize.Mix(GetBeginPhaseTint().GetB(), tintB, n)); 
		}

		private void ChangeBezierFactor(float n) {
			for (int i = 0; i < list_tpi.Count; i++) {
				// Cubic Bezier weights: at n 0.5 the four points are weighted 1/8, 3/8, 3/8 and
				// 1/8.
				float value = bezierProp[i * 7] * (float)System.Math.Pow(1 - n, 3)
							+ bezierProp[i * 7 + 1] * 3 * n * (float)System.Math.Pow(1 - n, 2)
							+ bezierProp[i * 7 + 2] * 3 * n * n * (1 - n)
							+ bezierProp[i * 7 + 3] * n * n * n;
				TweenPropertyInfo tPI = list_tpi[i];
				
				tPI.PropertyInfo.SetValue(Target, System.Convert.ChangeType(value, tPI.PropertyInfo.PropertyType), null);
				
				// Rewrites StartValue and change from the curve's endpoints, reversed for
				// properties whose destination is the start value.
				if (tPI.DestinationValue == DestinationValue.EndValue) {					
					tPI.StartValue = bezierProp[i * 7];
					tPI.EndValue = bezierProp[i * 7 + 3] - bezierProp[i * 7];
	            } else {
	                    tPI.StartValue = bezierProp[i * 7 + 3];
	                    tPI.EndValue = bezierProp[i * 7] - bezierProp[i * 7 + 3];
				}								
			}			
						
			//Change properties
			ChangeAlpha();			
			ChangeRotation();
		}

		private void ChangePhysicsFactor(float n) {
			if (this.physicsX == null || this.physicsY == null) return;
	        this.physicsX.UpdateFactor(n);
	        this.physicsY.UpdateFactor(n);
			list_tpi.ForEach(x => {
				// Sums of both axes. Velocities 2+2 and accelerations 1+1 give a StartValue of 2
				// and an EndValue of 4, so a linear n of 0.5 yields 2 + 0.5 × 4 = 4.
				float endVal = this.physicsX.Acceleration + this.physicsY.Acceleration;
				float startVal = this.physicsX.Velocity + this.physicsY.Velocity;
				if (endVal > startVal) {
					x.StartValue = startVal;
					x.EndValue = endVal;
				} else {
					x.StartValue = endVal;
					x.EndValue = startVal;
				}
				float value;
				if (x.EaseDelegate != null) {
					value = x.EaseDelegate(n) * x.EndValue + x.StartValue;
				} else {
					value = n * x.EndValue + x.StartValue;
				}

				if (x.IsRoundProperty) {
					value = (int) (value + 0.5);
				}
				float sVal = x.StartValue;
				float eVal = value;
				if (x.DestinationValue == DestinationValue.EndValue) {					
					x.StartValue = sVal;
					x.EndValue = eVal;
                } else {
                    x.StartValue = eVal;
                    x.EndValue = sVal;
				}								

				x.PropertyInfo.SetValue(Target, System.Convert.ChangeType(value, x.PropertyInfo.PropertyType), null);
			});
		}

		/// <summary>
		/// Kills this tween.
		/// </summary>
		public void Kill() {
			// The tween is only queued for removal, and no OnComplete fires.
			Remove(this);
		}

		/// <summary>
		/// The target clip plays the animation of that label.
		/// </summary>
		public void Play(string label) {
			(Target as MovieClip)?.gotoAndPlayFrame(label, movie => { });
		}

		/// <summary>
		/// Whether the tween runs and still waits out its delay.
		/// </summary>
		public bool InDelay {
			// Returns false once the tween has left the list.
			get { return tweens.Contains(this) && System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond < startAndDelayTime; }
		}

		/// <summary>
		/// Starts the tween unless it runs already (the constructor starts it).
		/// </summary>
		public void Begin() {
			if (!tweens.Contains(this)) Start();
		}
		
		#region bezierProp

		/// <summary>
		/// Subtracts the start position from the caller's array in place, so passing the same array
		/// to a second tween shifts it again. Only the first and last rows become control points.
		/// An empty array leaves bezierProp null, so Update skips the curve.
		/// </summary>
		protected void InitBezierProp(float startX, float startY, float[,] beziers) {
			int points = beziers.GetLength(0);
	        for (int i = 0; i < points; i++) {
                beziers[i, 0] -= startX;
                beziers[i, 1] -= startY;
            }
			if (points == 0) return;

			bezierProp = new float[list_tpi.Count * 7];
			for (int i = 0; i < list_tpi.Count; i++) {
				TweenPropertyInfo tPI = list_tpi[i];
				int axis = tPI.PropertyName == "Y" ? 1 : 0;
				bezierProp[i * 7]     = tPI.StartValue;
				// Adding the start value back turns the offset into a position: start X 100 with
				// row X 150 gives a control point at 150.
				bezierProp[i * 7 + 1] = tPI.StartValue + beziers[0, axis];
				bezierProp[i * 7 + 2] = tPI.StartValue + beziers[points - 1, axis];
				bezierProp[i * 7 + 3] = tPI.StartValue + tPI.EndValue;
			}
		}
		#endregion bezierProp

		#region BEGIN usePhysics2d
		private void InitPhysics2dProp(object vars) {
			float floatVal;
			physicsTimeScale = HandleIDEvent(vars, str_timeScale, out floatVal) ? floatVal : 1;
			// Time scale defaults to 1 and friction to 0.02. Friction is clamped to 0..1, so 1.5
			// becomes 1.
			physicsFriction  = System.Math.Max(0f, System.Math.Min(1f, HandleIDEvent(vars, str_friction, out floatVal) ? floatVal : 0.02f));
		}
		#endregion END usePhysics2d

		#region colormatrix filter
		/// <summary>
		/// One filter and one matrix are shared by all calls. Each SetColorMatrix or Advanced call
		/// overwrites them before assigning the filter to a target.
		/// </summary>
		static ColorMatrixFilter _colorMatrixFilter = new ColorMatrixFilter();
		static float[] _rawMatrix = new[]{
			1f,0,0,0,0,
			0,1f,0,0,0,
			0,0,1f,0,0,
			0,0,0,1,0
		};
		
		/// <summary>
		/// Each row of five holds the red, green, blue and alpha multipliers plus an offset for one
		/// output channel. With all arguments 0, the result is the identity matrix. Saturation -1
		/// fills every row with the luminance weights, giving grayscale. Contrast 1 doubles the
		/// multipliers and adds an offset of -127.5.
		/// </summary>
		internal static void SetColorMatrix(DisplayObject target, float brightness = 0, float contrast = 0, float saturation = 0) {
			// Saturate
			const float lumR = 0.3086f;
			const float lumG = 0.6094f;
			const float lumB = 0.0820f;
			
			float rContrast = (contrast + 1f);
			
			float invContrast = 1f - rContrast;
			float invContrastDivTwo = invContrast / 2f;
			
			float invSaturation = 1f - (1f + saturation);
			
			float r = ((lumR * invSaturation) + (1f + saturation)) * rContrast;
			float rl = ((lumR * invSaturation)) * rContrast;

			float g = ((lumG * invSaturation) + (1f + saturation)) * rContrast;
			float gl = ((lumG * invSaturation)) * rContrast;

			float b = ((lumB * invSaturation) + (1f + saturation)) * rContrast;
			float bl = ((lumB * invSaturation)) * rContrast;
			
			_rawMatrix[0]  = r;
			_rawMatrix[1]  = gl;
			_rawMatrix[2]  = bl;
			_rawMatrix[3]  = 0;
			_rawMatrix[4]  = invContrastDivTwo * 255 + brightness * 255;
			_rawMatrix[5]  = rl;
			_rawMatrix[6]  = g;
			_rawMatrix[7]  = bl;
			_rawMatrix[8]  = 0;
			_rawMatrix[9]  = invContrastDivTwo * 255 + brightness * 255;
			_rawMatrix[10] = rl;
			_rawMatrix[11] = gl;
			_rawMatrix[12] = b;
			_rawMatrix[13] = 0;
			_rawMatrix[14] = invContrastDivTwo * 255 + brightness * 255;
			_rawMatrix[15] = 0;
			_rawMatrix[16] = 0;
			_rawMatrix[17] = 0;
			_rawMatrix[18] = 1; 
			_rawMatrix[19] = 0;
			
			CopyRawToCMF(_rawMatrix, _colorMatrixFilter);
			
			target.Filters = new Filter[] { _colorMatrixFilter };
		}
		
		/// <summary>
		/// Copies as many values as the filter's Matrix holds, so rawMatrix must be at least that
		/// long.
		/// </summary>
		internal static void CopyRawToCMF(float[] rawMatrix, ColorMatrixFilter colorMatrixFilter) {
			
			for (int i = 0; i < colorMatrixFilter.Matrix.Length; ++i) {
				colorMatrixFilter.Matrix[i] = rawMatrix[i];
			}
		}
		
		/// <summary>
		/// A weight of 1 gives a multiplier of 0 and an offset of 255, so the channel becomes full
		/// regardless of its source value.
		/// </summary>
		internal static void Tint(DisplayObject target,  float r, float g, float b) {
			Advanced(target, (1f - r), (int)(255 * r), (1f - g), (int)(255 * g), (1f - b), (int)(255 * b), 1f, 0);
		}

		internal static void Advanced(DisplayObject target,
									  float redMultiplier, 	  int redOffset,
		                              float greenMultiplier,  int greenOffset,
		                              float blueMultiplier,   int blueOffset,
		                              float alphaMultiplier, int alphaOffset) {
			for (int i = 0; i < 20; i += 5) {
				for (int j = 0; j < 5; j++) {
					// Multipliers go to indices 0, 6, 12 and 18, offsets to 4, 9, 14 and 19, and
					// every other entry is 0.
					_rawMatrix[i + j] = ((i == 0 && j == 0) ? redMultiplier : ((i == 5 && j == 1) ? greenMultiplier : ((i == 10 && j == 2) ? blueMultiplier : ((i == 15 && j == 3) ? alphaMultiplier : ((j == 4) ? ((i == 0) ? redOffset : ((i == 5) ? greenOffset : ((i == 10) ? blueOffset : alphaOffset))) : 0)))));
				}
			}
			CopyRawToCMF(_rawMatrix, _colorMatrixFilter);

			target.Filters = new Filter[] { _colorMatrixFilter };
		}
		#endregion colormatrix filter

		#endregion M8View
	}
}
