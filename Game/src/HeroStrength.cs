/*
 * Describes a hero strength by a tag and a quality, with read-only image paths and string ids. A
 * shared static table maps five quality types to uint colour constants.
 */
using System.Collections.Generic;

namespace Game
{
	public class HeroStrength
	{
		/// <summary>
		/// Publicly writable and shared by every instance. Indexing it with a quality type that has
		/// no entry throws KeyNotFoundException.
		/// </summary>
		public static Dictionary<QualityType, uint> QualityColors = new Dictionary<QualityType, uint>
		{			          
			{ QualityType.Blue, GameConstants.HERO_BLUE_QUALITY_COLOR }, 
			{ QualityType.Purple, GameConstants.HERO_PURPLE_QUALITY_COLOR }, 
			{ QualityType.Gold, GameConstants.HERO_GOLD_QUALITY_COLOR }, 
			{ QualityType.Rainbow, GameConstants.HERO_RAINBOW_QUALITY_COLOR }, 
			{ QualityType.Diamond, GameConstants.HERO_DIAMOND_QUALITY_COLOR } 
		};

		private TagType tag;

		private QualityType quality;

		public string FrameImagePath
		{
			get;
		}

		public string IconImagePath
		{
			get;
		}

		public string DefaultIconImagePath
		{
			get;
		}

		public TagType Tag
		{
			set { }
		}

		public string TagStrId
		{
			get;
		}

		public string DescStrId
		{
			get;
		}

		public QualityType Quality
		{
			set { }
		}

		public string QualityStrId
		{
			get;
		}
	}
}
