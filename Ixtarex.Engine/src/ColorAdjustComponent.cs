/*
 * Sets the color-adjust values by token. Each token writes one value, rebuilds the cached blend
 * through Create and sets BlendChanged, as the public setters do.
 */
namespace Ixtarex.Engine
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using Ixtarex.Sequences;
	using Platform = Ixtarex.Util.Platform;
	using Ixtarex.Aspects;

	#pragma warning disable 108
	partial class ColorAdjustComponent : IFastAccess
	{

		private float amount;
		private float saturationOffset;
		/// <summary>
		/// The vector scales start at 1, but this starts at 0, so until it is set, Create computes
		/// the saturation scale as 1 - amount.
		/// </summary>
		private float saturationScale;

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			FastTokenKey key = new FastTokenKey(token, level);
			if(__FastAccessMap.ContainsKey(key) == true)
				token = __FastAccessMap[key];
			switch(token)
			{
				// Ixtarex.Sequences.ScriptableAttribute
				case 0x0600002F: this.amount = (Single)value; Create(); BlendChanged = true; break;
				// The Vector3 values go through their properties, which rebuild and flag the blend
				// themselves.
				case 0x06000030: this.BlackPointOffset = (Ixtarex.Engine.Vector3)value; break;
				case 0x06000031: this.WhitePointOffset = (Ixtarex.Engine.Vector3)value; break;
				case 0x06000032: this.saturationOffset = (Single)value; Create(); BlendChanged = true; break;
				case 0x06000033: this.BlackPointScale = (Ixtarex.Engine.Vector3)value; break;
				case 0x06000034: this.WhitePointScale = (Ixtarex.Engine.Vector3)value; break;
				case 0x06000035: this.saturationScale = (Single)value; Create(); BlendChanged = true; break;
			}
		}
	}
	#pragma warning restore 108
}
