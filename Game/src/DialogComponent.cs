/*
 * Describes dialog content as plain data. A DialogMission holds a list of Dialog lines and a
 * trigger that ties it to a mission's start or end. Each Dialog line names a speaking character,
 * the side its portrait sits on and a description string id. Each Character gives the portrait
 * image with its position, rotation and scale. DialogComponent is the engine component that
 * carries these types and exposes the character definitions by key. The nested classes only store
 * what they are given, and none of their accessors checks or converts values.
 */
using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
	/// <summary>
	/// Manager class for Dialog.
	/// Owns all dialog definitions in the game.
	/// </summary>
	[KeepInHeadlessMode(false)]
	[Component("Meta/Dialog", false)]
	public class DialogComponent : Component, IFastAccess
	{
		/// <summary>
		/// Character definitions keyed by string. As a getter-only auto-property it can be assigned
		/// only during construction, so callers can change the dictionary's entries but never
		/// replace the dictionary itself.
		/// </summary>
		public Dictionary<string, Character> CharacterDefinitions { get; }
		Dictionary<string, Character> characterDefinitions;

		DatabaseLoader dialogDatabaseLoader;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		//--------------------------------------------------
		//--------------------------------------------------
		//------Internal Classes-----------------------------
		//--------------------------------------------------
		//--------------------------------------------------
		public class Dialog
		{
			/// <summary>
			/// The character's key as text, kept apart from CharacterObj; setting one does not
			/// change the other.
			/// </summary>
			public string Character
			{
				set
				{
					character = value;
				}
			}

			public Character CharacterObj
			{
				get
				{
					return characterObj;
				}
				set
				{
					characterObj = value;
				}
			}

			/// <summary>
			/// Side of the screen for the speaker's portrait. None is the enum's default, so a
			/// Dialog whose alignment was never set reports None.
			/// </summary>
			public DialogAlign PortraitAlign
			{
				get
				{
					return portraitAlign;
				}
				set
				{
					portraitAlign = value;
				}
			}

			public string DescStringID
			{
				get
				{
					return descStringID;
				}
				set
				{
					descStringID = value;
				}
			}

			/// <summary>
			/// The id of this dialog line.
			/// </summary>
			public string Id
			{
				get
				{
					return id;
				}
				set
				{
					id = value;
				}
			}

			/// <summary>
			/// The line belongs to a boss's mission dialog (see DialogMission.IsBoss).
			/// </summary>
			public bool IsBoss
			{
				get
				{
					return isBoss;
				}
				set
				{
					isBoss = value;
				}
			}

			private string character;
			private Character characterObj;
			private DialogAlign portraitAlign;
			private string descStringID;
			private string id;
			private bool isBoss;
		}

		/// <summary>
		/// Placement of a character's portrait. PositionX and PositionY are whole numbers, while
		/// RotationY and the scales are floats. Every field starts at zero, so an unset Scale is 0,
		/// not 1.
		/// </summary>
		public class Character
		{
			public string ImagePath
			{
				get
				{
					return imagePath;
				}
				set
				{
					imagePath = value;
				}
			}

			public bool HasChinaVersion
			{
				set
				{
					hasChinaVersion = value;
				}
			}

			public string NameStringID
			{
				get
				{
					return nameStringID;
				}
				set
				{
					nameStringID = value;
				}
			}

			public string AssetType
			{
				get
				{
					return assetType;
				}
				set
				{
					assetType = value;
				}
			}

			public int PositionX
			{
				get
				{
					return positionX;
				}
				set
				{
					positionX = value;
				}
			}

			public int PositionY
			{
				get
				{
					return positionY;
				}
				set
				{
					positionY = value;
				}
			}

			public float RotationY
			{
				get
				{
					return rotationY;
				}
				set
				{
					rotationY = value;
				}
			}

			public float Scale
			{
				get
				{
					return scale;
				}
				set
				{
					scale = value;
				}
			}

			/// <summary>
			/// The scale of the China version of the image (see HasChinaVersion).
			/// </summary>
			public float ScaleChina
			{
				// Stored separately from Scale; setting one leaves the other unchanged.
				get
				{
					return scaleChina;
				}
				set
				{
					scaleChina = value;
				}
			}

			private string imagePath;
			private bool hasChinaVersion;
			private string nameStringID;
			private string assetType;
			private int positionX;
			private int positionY;
			private float rotationY;
			private float scale;
			private float scaleChina;
		}

		public enum DialogAlign
		{
			None,
			Left,
			Right
		}

		/// <summary>
		/// When a DialogMission plays. None is the default value and means no trigger was set;
		/// StartMission and EndMission tie the mission to a mission's beginning or end.
		/// </summary>
		public enum DialogTrigger
		{
			None,
			StartMission,
			EndMission
		}

		public class DialogMission
		{
			public string DialogueID
			{
				set
				{
					dialogueID = value;
				}
			}

			/// <summary>
			/// The mission's lines in the order they were added to the list. It is null until
			/// assigned, so callers must check it before iterating.
			/// </summary>
			public List<Dialog> DialogList
			{
				get
				{
					return dialogList;
				}
				set
				{
					dialogList = value;
				}
			}

			public DialogTrigger TriggerType
			{
				get
				{
					return triggerType;
				}
				set
				{
					triggerType = value;
				}
			}

			/// <summary>
			/// Boss flag for the whole mission, stored apart from the IsBoss flag on each Dialog;
			/// setting it here does not touch the lines in DialogList.
			/// </summary>
			public bool IsBoss
			{
				set
				{
					isBoss = value;
				}
			}

			private string dialogueID;
			private List<Dialog> dialogList;
			private DialogTrigger triggerType;
			private bool isBoss;
		}

		//--------------------------------------------------
		//--------------------------------------------------
		//------Component Overrides--------------------------
		//--------------------------------------------------
		//--------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
		}

		//--------------------------------------------------
		//--------------------------------------------------
		//------Callbacks------------------------------------
		//--------------------------------------------------
		//--------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DialogDatabaseChanged(Ixtarex.Engine.Database database)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadCharacter(List<Dialog> dialogList)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
