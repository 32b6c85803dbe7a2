/*
 * Editor-only component that stores a snap point type and a radius through write-only properties.
 * Values written by token through IFastAccess reach the same members.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[Component("Editor/Snap", false), EditorOnly]
	public class SnapComponent : Component, IFastAccess
	{
		public SnapComponent()
		{
		}

		/// <summary>
		/// The pointer argument is ignored, so this builds the same empty component as the
		/// parameterless constructor.
		/// </summary>
		public SnapComponent(IntPtr unused)
		{
		}

		public SnapPointType PointType
		{
			set
			{
				pointType = value;
			}
		}

		[Radius]
		public float Radius
		{
			set
			{
				radius = value;
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			this.GetType().GetFastMember(token).Write(this, value);
		}

		static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>
		{
		};

		private SnapPointType pointType;
		private float radius;
	}
}
