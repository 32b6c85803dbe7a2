namespace Game
{
	using Ixtarex.Engine;
	using Ixtarex.Aspects;

	using System.Collections.Generic;
	using Game.Util;
	using System.Runtime.CompilerServices;

	[KeepInHeadlessMode(false)]
	[Component("Meta/CombatTextAnimationTable", false)]
	public class CombatTextAnimationComponent : Component, IFastAccess
	{
		/// <summary>
		/// Each int key holds a list, so several animation entries can share one key.
		/// </summary>
		private Dictionary<int, List<CombatTextAnimationData>> CombatTextAnimationDict;
		private DatabaseLoader combatTextDatabaseLoader;
		/// <summary>
		/// Static, so the map is shared by every instance of the component.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// How far (UI pixels), from which scale to which and how long (ms) a combat text moves, and its ease.
		/// </summary>
		public float Distance { get; set; }
		public float InitialScale { get; set; }
		public float FinalScale { get; set; }
		public float Duration { get; set; }
		public CombatTextEasingTypes Easing { get; set; }

		/// <summary>
		/// The table's entries for a kind of text from a source character to a target character.
		/// </summary>
		public List<CombatTextAnimationData> GetCTDataForCharacters(CombatTextType type, CharacterRole targetCharacter, CharacterRole sourceCharacter, ElementalRelation elementalRelation)
		{
			var result = new List<CombatTextAnimationData>();
			if (CombatTextAnimationDict == null)
			{
				return result;
			}
			foreach (List<CombatTextAnimationData> entries in CombatTextAnimationDict.Values)
			{
				result.AddRange(entries.FindAll(x => x.CombatTextType == type && x.TargetCharacter == targetCharacter && x.SourceCharacter == sourceCharacter));
			}
			return result;
		}

		/// <summary>
		/// The table's first entry for a kind of text, whatever its characters.
		/// </summary>
		public CombatTextAnimationData GetUpdateCTDataByType(CombatTextType type)
		{
			if (CombatTextAnimationDict == null)
			{
				return null;
			}
			foreach (List<CombatTextAnimationData> entries in CombatTextAnimationDict.Values)
			{
				CombatTextAnimationData data = entries.Find(x => x.CombatTextType == type);
				if (data != null)
				{
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// The kinds of text the table has an animation for.
		/// </summary>
		public List<CombatTextType> CombatTextTypes
		{
			get
			{
				var types = new List<CombatTextType>();
				if (CombatTextAnimationDict != null)
				{
					foreach (List<CombatTextAnimationData> entries in CombatTextAnimationDict.Values)
					{
						types.AddRange(entries.ConvertAll(x => x.CombatTextType).FindAll(type => !types.Contains(type)));
					}
				}
				return types;
			}
		}

		/// <summary>
		/// Explicit interface implementation. It can only be called through an IFastAccess
		/// reference, not on the component type itself.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			// The table is read once the loader tells it (the load is waited for, so that is before the
			// world's next update), and again each time its tables change.
			combatTextDatabaseLoader = new DatabaseLoader();
			combatTextDatabaseLoader.TablesChanged += CombatTextDatabaseChanged;
			combatTextDatabaseLoader.Load("Meta/CombatTextAnimationTable", World);
			combatTextDatabaseLoader.EnsureLoaded();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			if (combatTextDatabaseLoader != null)
			{
				combatTextDatabaseLoader.TablesChanged -= CombatTextDatabaseChanged;
				combatTextDatabaseLoader.Dispose();
				combatTextDatabaseLoader = null;
			}
		}

		/// <summary>
		/// Each row is one text's animation: its kind, its target and source characters, its font colour
		/// (hexadecimal RGB) and its duration (ms), listed under the row's key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CombatTextDatabaseChanged(Database database)
		{
			if (database == null || database.RowCount == 0)
			{
				return;
			}
			var combatTextAnimationDict = new Dictionary<int, List<CombatTextAnimationData>>();
			foreach (Database.SubTable.Row row in database.Rows)
			{
				int key = row["Key"];
				List<CombatTextAnimationData> entries;
				if (!combatTextAnimationDict.TryGetValue(key, out entries))
				{
					entries = new List<CombatTextAnimationData>();
					combatTextAnimationDict[key] = entries;
				}
				entries.Add(new CombatTextAnimationData
				{
					Key = key,
					CombatTextType = row["CombatTextType"].Value.ToValue<CombatTextType>(),
					TargetCharacter = row["TargetCharacter"].Value.ToValue<CharacterRole>(),
					SourceCharacter = row["SourceCharacter"].Value.ToValue<CharacterRole>(),
					FontColor = uint.Parse(row["FontColor"], System.Globalization.NumberStyles.HexNumber),
					Duration = row["Duration"],
					Message = row["Message"],
					AutoFilterMinMaxAmount = row["AutoFilterMinMaxAmount"],
				});
			}
			CombatTextAnimationDict = combatTextAnimationDict;
		}
	}

	/// <summary>
	/// Settings for one floating combat text animation. Its public properties are set-only, so
	/// values are supplied through setters.
	/// </summary>
	public class CombatTextAnimationData
	{
		private CombatTextType combatTextType;
		private CharacterRole targetCharacter;
		private CharacterRole sourceCharacter;
		private string fontName;
		private int fontSize;
		private string textColor;
		private float duration;
		private float startX;
		private float startY;
		private float bezierX;
		private float bezierY;
		private float endX;
		private float endY;
		private float startScale;
		private float endScale;
		private float startAlpha;
		private float endAlpha;
		private bool isBackward;
		private bool useDelay;
		private bool imageFont;
		private float delay;
		private float preDelay;
		private CombatTextEasingTypes easeType;
		private CombatTextEasingBehaviorTypes easeBehavior;

		public int Key { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		public CombatTextType CombatTextType { get { return combatTextType; } [MethodImpl(MethodImplOptions.NoInlining)] set { combatTextType = value; } }
		public CharacterRole TargetCharacter { get { return targetCharacter; } [MethodImpl(MethodImplOptions.NoInlining)] set { targetCharacter = value; } }
		public CharacterRole SourceCharacter { get { return sourceCharacter; } [MethodImpl(MethodImplOptions.NoInlining)] set { sourceCharacter = value; } }
		public string FontName { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		public int FontSize { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		/// <summary>
		/// Nullable, so "no value yet" stays distinct from a color of 0.
		/// </summary>
		private uint? _fontColor;
		public uint FontColor { get { return _fontColor.GetValueOrDefault(); } [MethodImpl(MethodImplOptions.NoInlining)] set { _fontColor = value; } }

		public string TextColor { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		/// <summary>
		/// What a text of this kind shows when it has no amount (the table's Message column; empty for none).
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// Whether the texts of this kind are shown each on its own (the table's column); when not, the
		/// texts of the kind an update brings are merged into one of their range of amounts.
		/// </summary>
		public bool AutoFilterMinMaxAmount { get; set; }
		public float Duration { get { return duration; } [MethodImpl(MethodImplOptions.NoInlining)] set { duration = value; } }

		public float StartX { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		public float StartY { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		public float BezierX { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		public float BezierY { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		public float EndX { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		public float EndY { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		/// <summary>
		/// Scale at the beggining.
		/// </summary>
		public float StartScale { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		/// <summary>
		/// Scale at the end.
		/// </summary>
		public float EndScale { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		/// <summary>
		/// Alpha at the beggining.
		/// </summary>
		public float StartAlpha { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		/// <summary>
		/// Alpha at the end.
		/// </summary>
		public float EndAlpha { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		public bool IsBackward { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		public bool UseDelay { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		public bool ImageFont { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		public float Delay { get { return delay; } [MethodImpl(MethodImplOptions.NoInlining)] set { delay = value; } }
		public float PreDelay { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		private Vector2 direction;
		public Vector2 Direction { get { return direction; } [MethodImpl(MethodImplOptions.NoInlining)] set { direction = value; } }

		public CombatTextEasingTypes EaseType { get { return easeType; } [MethodImpl(MethodImplOptions.NoInlining)] set { easeType = value; } }
		public CombatTextEasingBehaviorTypes EaseBehavior { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CombatTextAnimationData()
				{
						}
	}

}
