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

			/// <summary>
			/// Sets the parameter at that fraction (0 to 1) of the way from the old value to the new:
			/// floats and vectors blend, a value of another type takes the new value at the end.
			/// </summary>
			public void Interpolate(float value)
			{
				object blended = value >= 1 ? NewValue : OldValue;
				if (OldValue is float from && NewValue is float to)
					blended = from + (to - from) * value;
				else if (OldValue is Vector4 a && NewValue is Vector4 b)
					blended = new Vector4(a.X + (b.X - a.X) * value, a.Y + (b.Y - a.Y) * value, a.Z + (b.Z - a.Z) * value, a.W + (b.W - a.W) * value);
				Material.SetPropertyValue(ParameterName, blended);
			}
		}

		public List<string> MaterialParametersToInterpolate
		{
			set
			{
				materialParametersToInterpolate = value;
			}
		}

		public float InterpolationDurationInSeconds
		{
			set
			{
				interpolationDurationInSeconds = value;
			}
		}

		List<InterpolationData> interpolationData;

		List<string> materialParametersToInterpolate;

		float interpolationDurationInSeconds;

		SkinManagerComponent skinManager;

		float timer;

		/// <summary>
		/// The skin manager is the one on this object or under it; each skin it selects is
		/// blended in from the values before.
		/// </summary>
		protected override void OnCreate()
		{
			skinManager = GameObject.GetComponentInChildren<SkinManagerComponent>(true);
			if (skinManager != null)
				skinManager.SelectedSkinChanged += (sender, e) => StartInterpolation();
		}

		/// <summary>
		/// The values of the parameters now are those the next skin is blended from.
		/// </summary>
		public override void OnStart()
		{
			PrepareInterpolation();
		}

		public override void OnUpdate()
		{
			if (interpolationData == null || timer >= interpolationDurationInSeconds)
				return;
			timer += World.DeltaTime;
			float value = interpolationDurationInSeconds > 0 ? System.Math.Min(timer / interpolationDurationInSeconds, 1) : 1;
			foreach (InterpolationData data in interpolationData)
				data.Interpolate(value);
			if (value >= 1)
				PrepareInterpolation();
		}

		/// <summary>
		/// Records the current value of each parameter to interpolate on the skin manager's
		/// materials that have it.
		/// </summary>
		public void PrepareInterpolation()
		{
			if (skinManager?.ManagedMaterials == null || materialParametersToInterpolate == null)
				return;
			interpolationData = new List<InterpolationData>();
			foreach (MaterialComponent material in skinManager.ManagedMaterials)
				foreach (string name in materialParametersToInterpolate)
					if (material.HasProperty(name))
						interpolationData.Add(new InterpolationData { Material = material, ParameterName = name, OldValue = material.GetPropertyValue(name) });
			timer = interpolationDurationInSeconds;
		}

		/// <summary>
		/// The values now set are the new ones: the parameters go back to the old values and
		/// reach the new ones over the duration.
		/// </summary>
		public void StartInterpolation()
		{
			if (interpolationData == null)
				return;
			foreach (InterpolationData data in interpolationData)
			{
				data.NewValue = data.Material.GetPropertyValue(data.ParameterName);
				data.Interpolate(0);
			}
			timer = 0;
		}
	}
}
