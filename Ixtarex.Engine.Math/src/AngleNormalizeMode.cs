/*
 * Declares three angle normalization modes: AroundZero, PositiveTurn and NegativeTurn.
 */
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public enum AngleNormalizeMode
	{
		AroundZero,
		PositiveTurn,
		NegativeTurn
	};
}
