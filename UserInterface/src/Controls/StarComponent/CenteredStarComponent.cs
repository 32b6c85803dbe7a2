/*
 * Shows a row of up to six star bitmaps from a caller-supplied list and makes the first ones
 * visible according to a tier. Setting StarAssetList copies the list and then reapplies the icon
 * type and the tier. The Type and Tier setters also refresh, but both refresh methods return early
 * until a list has been given, so these setters can be called in any order. Distance and Alignment
 * are only stored.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Config;

namespace UserInterface.Controls.StarComponent
{
	public class CenteredStarComponent : Sprite
	{
		public int Tier
		{
			set
			{
				// Tier is capped at 6, so 9 becomes 6. A value of 0 or less is stored unchanged,
				// and SetTier then leaves visibility as it was, except for FEARED_CHARACTER.
				_tier = value > 6 ? 6 : value;
				SetTier();
			}
		}

		public float Distance
		{
			set { _distance = value; }
		}

		/// <summary>
		/// Where the row of stars sits.
		/// </summary>
		public EAlign Alignment
		{
			set { _alignment = value; }
		}

		/// <summary>
		/// Whether the row is the focused one of its list.
		/// </summary>
		public bool IsFocused { get; set; }

		public enum EAlign
		{
			LEFT,
			CENTER,
			RIGHT
		}

		public StarType Type
		{
			set
			{
				_type = value;
				SetStarIcons();
			}
		}

		public List<BitmapBase> StarAssetList
		{
			set
			{
				// Requires at least six bitmaps. A null or shorter list throws before any field
				// changes.
				if (value == null || value.Count < 6)
					throw new ArgumentException(Global.TYPE_MISS_MATCH_ERROR);

				// The copy means later Add or Remove calls on the caller's list do not change
				// which bitmaps this row tracks. The bitmaps themselves are still shared.
				_starList = new List<BitmapBase>(value);
				_star1 = _starList[0];
				SetStarIcons();
				SetTier();
			}
		}

		private StarType _type;
		private int _tier;
		private BitmapBase _star1;
		private BitmapBase _star2;
		private BitmapBase _star3;
		private BitmapBase _star4;
		private BitmapBase _star5;
		private BitmapBase _star6;
		private List<BitmapBase> _starList;
		private float _starWidth;
		private float _distance;
		private EAlign _alignment;

		public CenteredStarComponent() : base()
		{
		}

		public CenteredStarComponent(StarType starType) : base()
		{
			Type = starType;
		}

		public CenteredStarComponent(float scale) : base()
		{
			ScaleX = ScaleY = scale;
		}

		public CenteredStarComponent(StarType type, float scale) : base()
		{
			Type = type;
			ScaleX = ScaleY = scale;
		}

		private void SetTier()
		{
			if (_starList == null)
				return;

			// FEARED_CHARACTER always shows only the first star, whatever the tier.
			if (_type == StarType.FEARED_CHARACTER)
			{
				for (int i = 0; i < _starList.Count; i++)
					_starList[i].Visible = i == 0;

				_starWidth = _star1.Width;
			}
			else if (_tier > 0)
			{
				// The counter is one-based, so with _tier 3 and six stars, indices 0 to 2 are
				// shown and 3 to 5 are hidden.
				for (int i = 1; i <= _starList.Count; i++)
					_starList[i - 1].Visible = i <= _tier ? true : false;

				_starWidth = _star1.Width;
			}
		}

		private void SetStarIcons()
		{
			if (_starList == null)
				return;

			switch (_type)
			{
				// Only this type replaces the images, giving every star the same name. Any other
				// type keeps the images the list came with.
				case StarType.PLAYERBASE_DARKSIDE_GREEN:
				{
					var bitmapData = "stars.player_base.0";

					for (var tier = 0; tier < _starList.Count; tier++)
					{
						_starList[tier].Img = bitmapData;
					}
					break;
				}
			}

			_starWidth = _star1.Width;
		}
	}
}
