/*
 * Stores a tag string on its game object, written through the write-only Tag property.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
	internal class StretchableObjectTargetTag : Component, IFastAccess
	{
		private string tag;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		public string Tag
		{
			set { this.tag = value; }
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
