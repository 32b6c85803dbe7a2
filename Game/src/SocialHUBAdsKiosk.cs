/*
 * Declares three things: a scriptable kiosk component built on a property table, a record of field
 * index, path, subscript and attribute, and Database.Table extensions that take such records keyed
 * by string.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Collections;

namespace Game
{
	[Scriptable]
	class SocialHUBAdsKioskComponent : PropertyTableComponent
	{
		string objectToSpawn;

		public string ObjectToSpawn
		{
			set
			{
			}
		}

		public bool IsHero
		{
			set
			{
			}
		}

		public int SpawnPosition
		{
			set
			{
			}
		}

		public string OutfitID
		{
			set
			{
			}
		}

		public int OutfitLevel
		{
			set
			{
			}
		}

		/// <summary>
		/// It is get-only, so only a constructor can give it a value.
		/// </summary>
		Dictionary<string, string> HeroID_Values
		{
			get;
		}

		/// <summary>
		/// Choice names HeroID_Values by string, so a rename there must be matched here.
		/// </summary>
		[TemplateIgnore(true)]
		[Choice("HeroID_Values")]
		public string HeroID
		{
			set
			{
			}
		}

		protected override void OnCreate()
		{
		}

		protected override void OnDestroy()
		{
		}

		void TimeLimitedEventsComponent_OnEventsProcessed(object s, EventArgs a)
		{
		}

		public override void OnPostStart()
		{
		}

		void UnspawnObject()
		{
		}

		bool isHero;

		int spawnPosition;

		string outfitID;

		int outfitLevel;

		SocialHUBRoomComponent socialHUBRoom;

		GameDatabase gameDatabase;

		GameObject nonHeroObject;
	}

	public class MyFieldInfo
	{
		int fieldIdx;

		string path;

		string subScript;

		string attribute;

		internal int FieldIdx
		{
			set
			{
			}
		}

		internal string Path
		{
			set
			{
			}
		}

		internal string SubScript
		{
			set
			{
			}
		}

		internal string Attribute
		{
			set
			{
			}
		}
	}

	public static class TableExtensions
	{
		/// <summary>
		/// This overload takes obj by ref and may replace the caller's object; the other takes an
		/// object name and a row index that defaults to -1.
		/// </summary>
		public static void ResolveDictAndList(this Database.Table table, Dictionary<string, MyFieldInfo> fieldHeaders, ref object obj, object[] row)
		{
		}

		public static void ResolveDictAndList(this Database.Table table, Dictionary<string, MyFieldInfo> header, string objName, object obj, int rowIdx = -1)
		{
		}
	}
}
