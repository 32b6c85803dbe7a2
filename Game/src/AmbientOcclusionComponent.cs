/*
 * Holds ambient-occlusion bake settings (radius, normal epsilon and ray count) and a nested record
 * that pairs a cinematic component with a clip name, all set through write-only properties. The
 * same properties can also be set by integer token. __FastAccessMap gives each property name a
 * token, and SetFastValue switches on that token to call the matching setter, handing any other
 * token to the base class.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;using System.Runtime.CompilerServices;
using Ixtarex.Aspects;namespace Game
{
	public class AmbientOcclusionComponent : Component, IBakeable, IFastAccess
	{
		/// <summary>
		/// Pairs a cinematic component with the name of one of its clips; the parameterless
		/// constructor leaves both fields null.
		/// </summary>
		public class CinClip
		{
			public CinematicComponent Cin;

			public string Clip;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public CinClip()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public CinClip(CinematicComponent cin, string clip)
			{
				this.Cin = cin;
				this.Clip = clip;
			}
		}

		private float pRadius;

		private float pNormalEpsilon;

		private int pRayCount;

		public bool UpdateGeo;

		[VerbAttribute("Update Geometry")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateGeometry()
		{
		}

		[ChoiceAttribute("CinematicClips")]
		[System.ComponentModel.Category("003.Baking Cinematic")]
		public CinClip CurrentBakingClip
		{
			set
			{
			}
		}

		public Dictionary<string, CinClip> CinematicClips
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return null; }
		}
		public float Radius
		{
			set
			{
				this.pRadius = value;
			}
		}

		public float NormalEpsilon
		{
			set
			{
				this.pNormalEpsilon = value;
			}
		}

		public int RayCount
		{
			set
			{
				this.pRayCount = value;
			}
		}

		private CinClip currentBakingClip;
		
		/// <summary>
		/// These token numbers must match the case labels in SetFastValue, so adding a property
		/// means adding an entry here and a case there with the same number.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{ new FastTokenKey("Radius"), 0 },
			{ new FastTokenKey("NormalEpsilon"), 1 },
			{ new FastTokenKey("RayCount"), 2 },
			{ new FastTokenKey("CurrentBakingClip"), 3 },
		};
[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Bake()
		{
		}

		public bool UseBaseFileName
		{
			private get
			{
				return this.useBaseFileName;
			}
			set
			{
				this.useBaseFileName = value;
			}
		}
		private bool useBaseFileName;

		public virtual bool IsDirty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			// Unboxing needs the exact boxed type: a boxed double or int passed for Radius throws
			// InvalidCastException rather than converting.
			case 0:
				this.Radius = (float)value;
				break;
			case 1:
				this.NormalEpsilon = (float)value;
				break;
			case 2:
				this.RayCount = (int)value;
				break;
			case 3:
				this.CurrentBakingClip = (global::Game.AmbientOcclusionComponent.CinClip)value;
				break;
			default:
				base.SetFastValue(token, level, value);
				break;
			}
		}
	}
}
