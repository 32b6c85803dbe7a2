/*
 * Keeps a horizontal row of star bitmaps as children and shows the first Tier of them. The
 * constructors build a row of unfilled icons: five portrait icons or six store stars. TierMax
 * grows or shrinks the row to a given count, and StarAssetList resizes the children to a new
 * list's count and then adopts that list. Each resizing setter calls UpdateXPos and reapplies the
 * stored tier, so visibility follows the new length.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Controls.StarComponent
{
	public partial class LinearStarComponent : Sprite
	{
		public int Tier
		{
			get { return _tierMax; }
			set
			{
				// Shows stars by zero-based index up to value - 1. Tier 3 shows indices 0 to 2,
				// and Tier 0 hides every star. The same value also becomes _tierMax, which the
				// getter returns.
				int displayTiers = value -1 ;
				_tierMax = value;

				for (int i = 0; i < _starList.Count; i = i + 1)
				{
					_starList[i].Visible = i <= displayTiers;
				}

				UpdateXPos();
			}
		}

		public int TierMax
		{
			set
			{
				var count = _starList.Count;

				// Added stars are created hidden. Each one takes its image from the last bitmap
				// currently in the list, with the StarVO prefix in front.
				if (value > count)
				{
					var loopTier = value - count;
					var starList = _starList;

					for (int i = 0; i < loopTier; i++)
					{
						var tierView = BitmapBase.Instantiate<BitmapBase>();

						tierView.Img = StarVO.STARUP_BITMAP_LINK + starList[starList.Count - 1].Img;
						tierView.Visible = false;

						AddChild(tierView);
						starList.Add(tierView);
					}
				}
				else if (value < count)
				{
					// Shrinking removes stars from the end, taking each off the display and out of
					// the list.
					var loopTier = count - value;
					var estrella = _starList;

					for (int i = 0; i < loopTier; i++)
					{
						RemoveChild(estrella[estrella.Count - 1]);
						estrella.Remove(estrella[estrella.Count - 1]);
					}
				}

				UpdateXPos();
				// Reapplies the stored tier so that newly added stars get the same visibility rule
				// as the rest.
				Tier = _tierMax;
			}
		}

		public float Distance
		{
			set
			{
				_distance = value;
				UpdateXPos();
			}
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
				var count = _starList.Count;
				var valueCount = value.Count;

				// First matches the child count to the new list's count by removing or adding
				// hidden children at the end.
				if (count > valueCount)
				{
					var diff = count - valueCount;

					for (int i = 0; i < diff; i++)
					{
						RemoveChild(_starList[_starList.Count - 1]);
						_starList.Remove(_starList[_starList.Count - 1]);
					}
				}
				else if (count < valueCount)
				{
					var diff = valueCount - count;

					for (int i = 0; i < diff; i++)
					{
						var starView = BitmapBase.Instantiate<BitmapBase>();

						// New children copy the image at index count - 1, which is the last star
						// of the old list.
						starView.Img = _starList[count - 1].Img;
						starView.Visible = false;

						AddChild(starView);
						_starList.Add(starView);
					}
				}

				// The field now refers to the caller's list itself rather than a copy, so later
				// Tier calls toggle the caller's bitmaps.
				_starList = value;
				UpdateXPos();
				Tier = _tierMax;
			}
		}

		private int _tierMax;
		private bool _isPortraitIcon;
		private List<BitmapBase> _starList;
		private float _distance;
		private StarType _type;

		/// <summary>
		/// A row of stars the movie placed, as the default row.
		/// </summary>
		public LinearStarComponent() : this(61f)
		{
		}

		public LinearStarComponent(float distance = 61f, bool bgVisible = true, bool isPortraitIcon = false)
		{
			_distance = distance;
			_isPortraitIcon = isPortraitIcon;
			var storeStarSource = BitmapData.FromFile("store.4");
			// Portrait rows get five glow icons; other rows get six store stars.
			var unfilledTierVector = isPortraitIcon
				? new[] {"BasicSkill_Glow_Empty", "BasicSkill_Glow_Empty",
					"BasicSkill_Glow_Empty", "BasicSkill_Glow_Empty", "BasicSkill_Glow_Empty"}
				: new[] {"icon_star_3", "icon_star_3", "icon_star_3",
					"icon_star_3", "icon_star_3", "icon_star_3"};

			_starList = new List<BitmapBase>();

			for (var tier = 0; tier < unfilledTierVector.Length; tier++)
			{
				var bitmap = unfilledTierVector[tier];
				var tierView = BitmapBase.Instantiate<BitmapBase>();

				// Portrait icons are set by image name only. Store stars also take their bitmap
				// data from the loaded store source.
				if (isPortraitIcon)
				{
					tierView.Img = bitmap;
				}
				else
				{
					tierView.BitmapData = storeStarSource;
					tierView.Img = bitmap;
				}

				AddChild(tierView);
				_starList.Add(tierView);
			}

			// _tierMax depends on the row length here, but the value only lasts until the
			// assignments below.
			if (unfilledTierVector.Length == 5)
			{
				_tierMax = 6;
			}
			else if (unfilledTierVector.Length == 6)
			{
				_tierMax = 7;
			}

			UpdateXPos();

			// Tier = 0 hides every star and also sets _tierMax to 0, so a constructed row starts
			// with no stars shown.
			_tierMax = 2;
			Tier = 0;
		}

		public LinearStarComponent(StarType type, float distance = 61f, bool bgVisible = true,
			bool isPortraitIcon = false) : base()
		{
			_distance = distance;
			_type = type;
			_isPortraitIcon = isPortraitIcon;

			// The list starts empty, so SetStarIcons creates every star, all hidden until a tier
			// is set.
			_starList = new List<BitmapBase>();

			SetStarIcons();
		}

		/// <summary>
		/// Existing bitmaps are reused by index, and only missing indices get a new hidden child. A
		/// row that already holds more stars than the icon set keeps the extras unchanged.
		/// </summary>
		private void SetStarIcons()
		{
			var storeStarSource = BitmapData.FromFile("store.4");
			var isDarkSide = _type == StarType.PLAYERBASE_DARKSIDE_GREEN;

			var unfilledTierVector = _isPortraitIcon
				? new[] {"BasicSkill_Glow_Empty", "BasicSkill_Glow_Empty",
					"BasicSkill_Glow_Empty", "BasicSkill_Glow_Empty", "BasicSkill_Glow_Empty"}
				: new[] {"icon_star_3", "icon_star_3", "icon_star_3",
					"icon_star_3", "icon_star_3", "icon_star_3"};
			var count = _starList.Count;

			for (var tier = 0; tier < unfilledTierVector.Length; tier++)
			{
				BitmapBase tierView;

				if (tier < count)
				{
					tierView = _starList[tier];
				}
				else
				{
					tierView = BitmapBase.Instantiate<BitmapBase>();

					tierView.Visible = false;

					_starList.Add(tierView);
					AddChild(tierView);
				}

				if (_isPortraitIcon)
				{
					// Portrait icons drop any store bitmap data before being set by name through
					// Utils.
					tierView.BitmapData = null;
					Utils.BitmapBaseSetBitmapName(tierView, unfilledTierVector[tier]);
				}
				else
				{
					// If the store source did not load, the star stays on the row without an
					// image.
					if (storeStarSource == null)
						continue;

					tierView.BitmapData = storeStarSource;
					tierView.Img = unfilledTierVector[tier];

					// Only the PLAYERBASE_DARKSIDE_GREEN type gets the extra bitmap offsets.
					if (!isDarkSide)
						continue;

					Utils.SetBitmapBaseOffsets(tierView);
				}
			}
		}
	}
}
