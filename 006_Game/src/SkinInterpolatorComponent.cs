using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace Game
{
	/// <summary>
	/// Blends material parameters between skins over a set duration, using the skin manager's
	/// materials.
	/// </summary>
	internal class SkinInterpolatorComponent : Component
	{
		/// <summary>
		/// One record per material parameter. Old and new values are typed as object, so one record
		/// shape serves parameters of any value type.
		/// </summary>
		class InterpolationData
		{
			public MaterialComponent Material;

			public string ParameterName;

			public object OldValue;

			public object NewValue;

			public void Interpolate(float value)
			{
			}
		}

		public List<string> MaterialParametersToInterpolate
		{
			set
			{
			}
		}

		public float InterpolationDurationInSeconds
		{
			set
			{
			}
		}

		List<InterpolationData> interpolationData;

		List<string> materialParametersToInterpolate;

		float interpolationDurationInSeconds;

		SkinManagerComponent skinManager;

		float timer;

		protected override void OnCreate()
		{
		}

		public override void OnUpdate()
		{
		}

		public void PrepareInterpolation()
		{
		}

		public void StartInterpolation()
		{
		}
	}
}
