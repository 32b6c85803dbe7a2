/*
 * Defines a lighting probe whose influence region is an axis-aligned box, configured through
 * write-only properties grouped under Influence. The outer box supplies the bounds reported by Min
 * and Max. Together with the inner box ratio and the object's world position, it also determines
 * the influence factor.
 */
using System;
using System.Security;
using System.Runtime;
using System.Runtime.CompilerServices;
using system     = System;
using enum_      = System.Enum;
using System.Collections.Generic;

using System.ComponentModel;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    [Component("Graphics/Lighting/IBL Probe (Box)", true)]
    public class IBLBoxProbeComponent : IBLProbeComponent, Aspects.IFastAccess
    {
		float eoz;
		float innerBoxRatio;
		AxisBox3 epa;
		static Dictionary<Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// These properties have setters only; the stored values are read back only inside the
		/// class.
		/// </summary>
		[Category("Influence")]
        public float IntersticeLength { [MethodImpl(MethodImplOptions.NoInlining)] set { eoz = value; } }

		[Category("Influence")]
		public float InnerBoxRatio { [MethodImpl(MethodImplOptions.NoInlining)] set { innerBoxRatio = value; } }

		[Category("Influence")]
		public AxisBox3 OuterBox { [MethodImpl(MethodImplOptions.NoInlining)] set { epa = value; } }

		/// <summary>
		/// Full influence inside the outer box scaled by InnerBoxRatio about its centre, none
		/// outside the outer box (around the object's position).
		/// </summary>
		public override float GetInfluenceFactor(Vector3 position)
		{
			// The world position is read on each call, so the factor uses the object's current
			// placement.
			return BoxFalloff(position, GameObject.WorldPosition, epa, innerBoxRatio);
		}

		public override Vector3 Max
		{
			// Min and Max return the stored outer box corners unchanged.
			get { return epa.Max; }
		}

		public override Vector3 Min
		{
			get { return epa.Min; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IBLBoxProbeComponent()
        {
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
