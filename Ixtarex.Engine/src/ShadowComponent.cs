/*
 * Feeds per-object shadow data to the Toon Light material. Each instance claims a slot in arrays
 * sized by shadowersMax, using a count shared by all instances. It fills its slot with position,
 * inverse radius and softness, then binds the four material parameters by name. Only the instance
 * that the scene reports as its ShadowComponent attribute does this work during rendering.
 */
using Ixtarex.Aspects;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	[Component("Graphics/Lighting/ShadowComponent", false)]
	public partial class ShadowComponent : Component, IFastAccess
	{
		public Vector3 ShadowOffset
		{
			set
			{
				shadowOffset = value;
			}
		}

		public float ShadowRadius
		{
			set
			{
				shadowRadius = value;
			}
		}

		public float ShadowSoftness
		{
			set
			{
				shadowSoftness = value;
			}
		}

		public float AmbientShadowRadius
		{
			set
			{
				ambientShadowRadius = value;
			}
		}

		/// <summary>
		/// One slot a shadower, shadowersMax of them.
		/// </summary>
		public ShadowComponent()
		{
			shadowPositionParam = MaterialParameterFactory.CreateParameter("_LightShadowPosition");
			shadowRadiusParam = MaterialParameterFactory.CreateParameter("_LightShadowRadius");
			shadowSoftnessParam = MaterialParameterFactory.CreateParameter("_LightShadowDownAndRim");
			ambientRadiusParam = MaterialParameterFactory.CreateParameter("_OutputConvert0");
			shadowPositionArray = new Vector4[shadowersMax];
			shadowRadiusArray = new float[shadowersMax];
			shadowSoftnessArray = new float[shadowersMax];
			ambientRadiusArray = new float[shadowersMax];
		}

		private void AssignIndex()
		{
			// The count is static, so every instance draws slots from one pool. An instance that
			// already holds an index returns its slot first, then takes the slot at the current
			// count, or -1 once all shadowersMax slots are used.
			if (-1 != shadowerIndex)
			{
				shadowersCount--;
			}
			if (shadowersCount < shadowersMax)
			{
				shadowerIndex = shadowersCount;
				shadowersCount++;
			}
			else
			{
				shadowerIndex = -1;
			}
		}

		private void SetShadowParameters()
		{
			if (0 <= shadowerIndex)
			{
				// The position is shifted by shadowOffset and padded with 0 as the fourth
				// component.
				shadowPositionArray[shadowerIndex] = new Vector4(Parent.Position + shadowOffset, 0.0f);
				// The radius is stored as a reciprocal: a radius of 4 gives 0.25, and a radius of
				// 0 gives infinity under float division.
				shadowRadiusArray[shadowerIndex] = 1.0f / shadowRadius;
				shadowSoftnessArray[shadowerIndex] = shadowSoftness;
				// The ambient radius always goes to slot 0, whatever slot this instance holds.
				ambientRadiusArray[0] = ambientShadowRadius;
			}
		}

		public override void OnRender(RenderInfo renderInfo)
		{
			if (null != Parent.Parent)
			{
				Ixtarex.Engine.Scene scene = Parent.Parent.Scene;
				if (null != scene)
				{
					ShadowComponent component;
					scene.GetAttribute<ShadowComponent>(out component);
					// Only the instance registered as the scene's ShadowComponent sets up the
					// material, and all other instances do nothing here.
					if (this == component)
					{
						AssignIndex();
						SetShadowParameters();

						renderInfo.Toolset.SetMaterial("Toon Light");

						renderInfo.Toolset.SetParameter("_OutputConvert0", ambientRadiusParam);
						renderInfo.Toolset.SetParameter("_LightShadowPosition", shadowPositionParam);
						renderInfo.Toolset.SetParameter("_LightShadowRadius", shadowRadiusParam);
						renderInfo.Toolset.SetParameter("_LightShadowDownAndRim", shadowSoftnessParam);
					}
				}
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			this.GetType().GetFastMember(token).Write(this, value);
		}

		static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>
		{
		};


		/// <summary>
		/// The object the shadower is on.
		/// </summary>
		private GameObject Parent { get { return GameObject; } }

		private Vector3 shadowOffset;
		private Vector4[] shadowPositionArray;
		private float[] shadowRadiusArray;
		private float[] shadowSoftnessArray;
		private float[] ambientRadiusArray;

		private float shadowRadius;
		private float shadowSoftness;
		private float ambientShadowRadius;

		private IMaterialParameter shadowPositionParam;
		private IMaterialParameter shadowRadiusParam;
		private IMaterialParameter shadowSoftnessParam;
		private IMaterialParameter ambientRadiusParam;

		private int shadowersMax;

		/// <summary>
		/// Shared by all instances, and only AssignIndex changes it.
		/// </summary>
		private static int shadowersCount;
		private int shadowerIndex;
	}
}
