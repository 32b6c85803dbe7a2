/*
 * Carries no data, so applying it is the only information it conveys.
 */
using System;

namespace Ixtarex.Engine
{
	public class PassCheckSumAttribute : Attribute
	{

	}
}
