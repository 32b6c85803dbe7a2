/*
 * Backing fields of the material component, plus a setter that writes them by token. Some tokens
 * go through the render-state properties instead of the fields.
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
	partial class MaterialComponent : IFastAccess
	{
		private string fileName;
		private bool advanced;
		private System.EventHandler PropertyProviderChangedManaged;
		private string technique;
		private Material material;
		/// <summary>
		/// Values set before the material loads are kept here, and ApplyMaterial applies them once
		/// it loads.
		/// </summary>
		private Dictionary<string, object> parameters;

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
				case 0x06000034: this.fileName = (string)value; break;
				// Two tokens both set advanced.
				case 0x06000007: case 0x0600001A: this.advanced = (bool)value; break;
				case 0x06000005: this.PropertyProviderChangedManaged = (System.EventHandler)value; break;
				// A technique is applied to an already loaded material at once; a fileName is only
				// stored.
				case 0x06000037: this.technique = (string)value; ApplyTechnique(); break;
				// These go through the render-state setters, which first load the material through
				// Create and do nothing if it fails to load.
				case 0x06000038: this.CullMode = (CullMode)value; break;
				case 0x06000039: this.DepthTestEnabled = (bool)value; break;
				case 0x0600003A: this.DepthWriteEnabled = (bool)value; break;
				case 0x0600003B: this.Stencil = (StencilMode)value; break;
				case 0x0600003C: this.SortByMaterial = (bool)value; break;
			}
		}
	}
	#pragma warning restore 108
}
