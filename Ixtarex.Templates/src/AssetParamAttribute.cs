using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Marks a parameter whose value names an asset (a file of the game's data).
	/// </summary>
	/// <seealso cref="System.Attribute" />
	[AttributeUsage(AttributeTargets.Parameter)]
	public class AssetParamAttribute : Attribute
	{
	}
}
