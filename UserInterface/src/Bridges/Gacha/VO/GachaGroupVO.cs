/*
 * Plain data for one gacha group, its type and its gachas, which property grids can expand through
 * ExpandableObjectConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;

namespace UserInterface.Bridges.Gacha.VO
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class GachaGroupVO
	{
		public GachaGroupType Type;

		public List<GachaVO> GachaList;
	}
}
