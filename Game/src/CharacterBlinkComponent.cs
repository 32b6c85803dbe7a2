using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	[KeepInHeadlessMode(false), Component("Character/Character Blink")]
	class CharacterBlinkComponent : Component
	{
		/// <summary>
		/// Fresnel parameters for one blink entry. The default constructor leaves them at default
		/// values.
		/// </summary>
		public class BlinkData
		{
			public BlinkData()
			{
			}
			
			public BlinkData(float intensity, float sharpness, Color color)
			{
				FresnelIntensity = intensity;
				FresnelSharpness = sharpness;
				FresnelColor = color;
			}

			public float FresnelIntensity
			{
				get { return fresnelIntensity; }
				set
				{
					fresnelIntensity = value;
				}
			}

			public float FresnelSharpness
			{
				get { return fresnelSharpness; }
				set
				{
					fresnelSharpness = value;
				}
			}
			
			public Color FresnelColor
			{
				get { return fresnelColor; }
				set
				{
					fresnelColor = value;
				}
			}

			/// <summary>
			/// The wait before the glow starts.
			/// </summary>
			public Time InitialDelay
			{
				get { return initialDelay; }
				set
				{
					initialDelay = value;
				}
			}

			public Time FadeInDuration
			{
				get { return fadeInDuration; }
				set
				{
					fadeInDuration = value;
				}
			}

			/// <summary>
			/// How long the glow lasts; infinite keeps it on.
			/// </summary>
			public Time Duration
			{
				get { return duration; }
				set
				{
					duration = value;
				}
			}

			public Time FadeOutDuration
			{
				get { return fadeOutDuration; }
				set
				{
					fadeOutDuration = value;
				}
			}

			float fresnelIntensity;
			float fresnelSharpness;
			Color fresnelColor;
			Time initialDelay;
			Time fadeInDuration;
			Time duration;
			Time fadeOutDuration;
		}

		/// <summary>
		/// Where the blink stands: not started, waiting its initial delay, or fading out.
		/// </summary>
		public enum BlinkState
		{
			NotStarted,
			InitialDelay,
			FadeOut
		}

		/// <summary>
		/// The blink's current state: NotStarted until a blink starts.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public BlinkState State { get; private set; }

		/// <summary>
		/// The world time, in seconds, at which the blink entered its current state.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public float StateStarted { get; private set; }
		
		public List<BlinkData> Blinks
		{
			set
			{
				// An empty list fails the assertion. A new list restarts at the first entry.
				Log.Assert(value.Count > 0, "Blink List cannot be zero");

				blinks = value;
		
				CurrentBlink = 0;
			}
		}

		List<BlinkData> blinks;

		int _currentBlink;
		MaterialComponent[] materials;
		CharacterComponent character;
		bool init;
		List<CharacterBlinkOverrideComponent> overrides = new List<CharacterBlinkOverrideComponent>();

		int CurrentBlink
		{
			set
			{
				_currentBlink = value;
			}
		}
  
		public override void OnStart()
		{
			base.OnStart();

			// Be sure to receive on character property changed event, to unblink when the character current variation changes.
			// This is important because the blink feature applies only on one of the character variations.
			character = GameObject.GetComponent<CharacterComponent>();
            if (character != null)
            {
                character.PropertyChanged += OnCharacterPropertyChanged;

                // Called once right away with null event args, so an enabled component blinks on
                // start.
                OnDamageReceived(GameObject, null);
                character.Health.DamageReceivedEvent += OnDamageReceived;
            }

            // Get all the material used by the renderer of the gameobject.
            // This should behave by the same way as LOD.
            // When the LOD renderer is changed, this component should be noticed, and materials list should be updated.
            MeshComponent[] renderers = GameObject.GetComponentsInChildren<MeshComponent>().ToArray();
			List<MaterialComponent> matList = new List<MaterialComponent>();
			foreach (MeshComponent renderer in renderers)
			{
				foreach (var material in renderer.GameObject.GetComponents<MaterialComponent>())
				{
					//ignore materials that do not support blinking
					if (material.HasProperty("Fresnel_Intensity"))
					{
						matList.Add(material);
					}
				}
			}
			materials = matList.ToArray();
			// Asserts that both the blink list and the blink-capable materials are non-empty. A
			// character with no such material fails here.
			InitBlink();

			foreach (MeshComponent renderer in renderers)
			{
				foreach (var material in renderer.GameObject.GetComponents<MaterialComponent>())
				{
					//ignore materials that do not support blinking
					if (material.HasProperty("Fresnel_Intensity"))
					{
						var mc = material.GetPropertyValue("Fresnel_Intensity");
						if (mc != null)
						{
							// getting the shader for the first time to make sure that the unique instance is there,
							// then setting the unique initial value to the new unique instance
							material.SetPropertyValue("Fresnel_Intensity", 0f);
						}
					}
				}
			}
			
			OnUpdate();
		}

		void InitBlink()
		{
			Log.Assert(!(blinks == null || blinks.Count == 0 || materials == null || materials.Length == 0));
			foreach (var material in materials)
			{
				var shd = material.Material;
				Log.Assert(!(ReferenceEquals(shd, null)), GameObject.Name + " has a null shader");
			}
		}

		public override void OnUpdate()
		{
			// The assertions are repeated on every update.
			InitBlink();

			if (blinks == null || blinks.Count <= 0)
				return;
			
			UpdateBlink();
		}

		void UpdateBlink()
		{
			foreach (var material in materials)
			{
				// An out-of-range index falls back to the first entry.
				int index = (_currentBlink < blinks.Count) ? _currentBlink : 0;
				// Materials without a shader name are left untouched.
				if (material.FileName != null)
				{
					material.SetPropertyValue("Fresnel_Intensity", blinks[index].FresnelIntensity);
					material.SetPropertyValue("Fresnel_Sharpness", blinks[index].FresnelSharpness);
					material.SetPropertyValue("Fresnel_Color", blinks[index].FresnelColor);
				}
			}
		}
		
		public override void OnStop()
		{
			if (character != null)
			{
				character.PropertyChanged -= OnCharacterPropertyChanged;
				character.Health.DamageReceivedEvent -= OnDamageReceived;
			}

			base.OnStop();
		}

		void OnCharacterPropertyChanged(Component sender, string propertyName)
		{
			if (propertyName == "CurrentVariation")
			{
				UpdateEnabled();
			}
		}

		void OnDamageReceived(object sender, DamageReceivedEventArgs e)
		{
			if (Enabled)
			{
				Blink();
			}
		}

		[Verb("Trigger")]
		public void Blink()
		{
		}

		void UpdateEnabled()
		{
			var character = GameObject.GetComponent<CharacterComponent>();
			if (character != null)
			{
				// Only the Default variation blinks. Any other variation disables the component.
				Enabled = !character.IsVariant;
				if (Enabled)
				{
					UpdateBlink();
				}
			}
		}

		public void AddOverride(CharacterBlinkOverrideComponent blinkOverride)
		{
			overrides.Add(blinkOverride);
			// Any override disables blinking, whatever the variation.
			Enabled = false;
		}

		public void RemoveOverride(CharacterBlinkOverrideComponent blinkOverride)
		{
			overrides.Remove(blinkOverride);
			// Blinking comes back only after the last override is removed, and then only if the
			// variation allows it. Removing an absent override still re-checks when the list is
			// empty.
			if (overrides.Count == 0)
			{
				UpdateEnabled();
			}
		}
	}
}
