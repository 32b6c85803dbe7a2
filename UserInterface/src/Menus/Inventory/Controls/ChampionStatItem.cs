/*
 * A Sprite row for one champion stat that stores its name, value, modifier and Game.Stats.Type,
 * with name and value text fields and a background. Values arrive through write-only setters.
 * RefreshData is protected virtual so subclasses can override it, and the text fields are
 * protected and also exposed read-only.
 */
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using UserInterface.Components;

namespace UserInterface.Menus.Inventory.Controls
{
	public class ChampionStatItem : Sprite, Ixtarex.Aspects.IFastAccess
	{
		private string _statName;

		private float _statValue;

		private float _statModifier;

		private Game.Stats.Type _statType;

		protected TextBase tf_statName;

		protected TextBase tf_statValue;

		protected Sprite mc_background;

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		public string StatName
		{
			set
			{
			}
		}

		public float StatValue
		{
			set
			{
			}
		}

		public float StatModifier
		{
			set
			{
			}
		}

		public Game.Stats.Type StatType
		{
			set
			{
			}
		}

		public Ixtarex.Engine.UI.Flash.Geom.Rectangle HitBounds
		{
			set
			{
			}
		}

		public TextBase TextfieldStatName
		{
			get;
		}

		public TextBase TextfieldStatValue
		{
			get;
		}

		public ChampionStatItem()
		{
		}

		/// <summary>
		/// Overload that takes a background image name, alongside the parameterless constructor.
		/// </summary>
		public ChampionStatItem(string backgroundImg)
		{
		}

		protected virtual void RefreshData()
		{
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
    }
}
