using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Collections;

namespace Game
{
	/// <summary>
	/// Class implementing special sounds for skills
	/// </summary>
	[Scriptable]
	[Component("Skills/Sound")]
	class SkillSoundComponent : SkillEffectComponent, IPropertyProvider, IFastAccess
	{
		public event EventHandler PropertyProviderChanged;
		
		/// <summary>
		/// Only the "sounds" property is handled and other names are ignored. The value must be a
		/// List&lt;NameAndLabel&gt;, or the cast throws.
		/// </summary>
		void IPropertyProvider.SetPropertyValue(string name, object value)
		{
			if (name == "sounds")
				Sounds = (List<NameAndLabel>)value;
		}

		/// <summary>
		/// The one property provided is "sounds", the list of named sound labels.
		/// </summary>
		IEnumerable<string> IPropertyProvider.GetPropertyNames()
		{
			return new List<string> { "sounds" };
		}

		bool IPropertyProvider.ProvidesAllUnknownProperties()
		{
			return false;
		}

		bool IPropertyProvider.HasProperty(string name)
		{
			return name == "sounds";
		}

		Type IPropertyProvider.GetPropertyType(string name)
		{
			return name == "sounds" ? typeof(List<NameAndLabel>) : null;
		}

		object IPropertyProvider.GetPropertyValue(string name)
		{
			return name == "sounds" ? sounds : null;
		}

		IEnumerable<Attribute> IPropertyProvider.GetPropertyAttributes(string name)
		{
			return new List<Attribute>();
		}
		
		/// <summary>
		/// The setters only fill internal fields, which the Sounds setter reads.
		/// </summary>
		public class NameAndLabel
		{
			internal string mName;
			
			public string Name { set { mName = value; } }
			
			internal string mSoundLabel;
			[Sound]
			public string SoundLabel { set { mSoundLabel = value; } }
		}

		const string EndStateName = "end";

		List<NameAndLabel> sounds;
		string skillVOLabel;
		bool useBossSounds;
		string skillVOOverride;
		Dictionary<Element, string> elementalImpactSounds;
		Dictionary<string, string> allSounds;
		/// <summary>
		/// Keyed by sound name and the owner of the skill's PlayerComponent. Starting a loop with
		/// the same name again for that owner replaces the stored emitter.
		/// </summary>
		Dictionary<Tuple<string, GameObject>, SoundEmitter> loopingSoundEmitters = new Dictionary<Tuple<string, GameObject>, SoundEmitter>();
		/// <summary>
		/// Filled on the first culled play after sounds are assigned and keyed by the labels in allSounds.
		/// </summary>
		Dictionary<string, DistanceAnd3D> distancesAnd3D = new Dictionary<string, DistanceAnd3D>();

		bool soundsEnabled = true;

		struct DistanceAnd3D
		{
			public bool Is3D;
			/// <summary>
			/// Squared so that culling can compare against LengthSq with no square root. A distance
			/// of 20 is stored as 400.
			/// </summary>
			public float DistanceSq;
		}

		public List<NameAndLabel> Sounds
		{
			set
			{
				// Replaces the whole name-to-label map. A name that appears twice in the list
				// makes Dictionary.Add throw.
				if (allSounds == null)
					allSounds = new Dictionary<string, string>();
				allSounds.Clear();
				distancesAnd3D.Clear();

				foreach (var nameAndLabel in value)
					allSounds.Add(nameAndLabel.mName, nameAndLabel.mSoundLabel);
			}
		}

		/// <summary>
		/// In each elemental setter, null removes the entry, so that element then plays no impact
		/// sound.
		/// </summary>
		[Sound]
		public string FireImpactSound
		{
			set
			{
				if (elementalImpactSounds == null)
					elementalImpactSounds = new Dictionary<Element, string>();

				if (value != null)
					elementalImpactSounds[Element.Fire] = value;
				else
					elementalImpactSounds.Remove(Element.Fire);
			}
		}

		[Sound]
		public string WaterImpactSound
		{
			set
			{
				if (elementalImpactSounds == null)
					elementalImpactSounds = new Dictionary<Element, string>();

				if (value != null)
					elementalImpactSounds[Element.Water] = value;
				else
					elementalImpactSounds.Remove(Element.Water);
			}
		}

		[Sound]
		public string NatureImpactSound
		{
			set
			{
				if (elementalImpactSounds == null)
					elementalImpactSounds = new Dictionary<Element, string>();

				if (value != null)
					elementalImpactSounds[Element.Nature] = value;
				else
					elementalImpactSounds.Remove(Element.Nature);
			}
		}

		[Sound]
		public string DarkImpactSound
		{
			set
			{
				if (elementalImpactSounds == null)
					elementalImpactSounds = new Dictionary<Element, string>();

				if (value != null)
					elementalImpactSounds[Element.Dark] = value;
				else
					elementalImpactSounds.Remove(Element.Dark);
			}
		}

		[Sound]
		public string LightImpactSound
		{
			set
			{
				if (elementalImpactSounds == null)
					elementalImpactSounds = new Dictionary<Element, string>();

				if (value != null)
					elementalImpactSounds[Element.Light] = value;
				else
					elementalImpactSounds.Remove(Element.Light);
			}
		}

		[Sound]
		public string NeutralImpactSound
		{
			set
			{
				if (elementalImpactSounds == null)
					elementalImpactSounds = new Dictionary<Element, string>();

				if (value != null)
					elementalImpactSounds[Element.Neutral] = value;
				else
					elementalImpactSounds.Remove(Element.Neutral);
			}
		}

		/// <summary>
		/// Stored in the same map as the elements but played through the separate critical-hit
		/// check, and only when the label is non-empty.
		/// </summary>
		[Sound]
		public string PlayerCriticalHitImpactSound
		{
			set
			{
				if (elementalImpactSounds == null)
					elementalImpactSounds = new Dictionary<Element, string>();

				if (value != null)
					elementalImpactSounds[Element.CriticalHit] = value;
				else
					elementalImpactSounds.Remove(Element.CriticalHit);
			}
		}

		/// <summary>
		/// Use NPC sounds in attack sounds
		/// </summary>
		public bool UseNPCSounds
		{
			set
			{
				// Deprecated.
			}
		}

		/// <summary>
		/// Use boss sounds in attack sounds
		/// </summary>
		public bool UseBossSounds
		{
			get { return useBossSounds; }
		}

		/// <summary>
		/// Overriden Skill VO label
		/// </summary>
		[Sound]
		public string SkillVOOverride
		{
			set
			{
				// Deprecated.
			}
		}

		/// <summary>
		/// Always returns false and logs a warning on every read.
		/// </summary>
		public override bool EffectInProgress
		{
			get
			{
				LogWarning("VFX LifeTimeComponent not Implemented");
				return false;
			}
		}
		
		#region Component implementation

		/// <summary>
		/// The skill owner's character, whose outgoing damage this component hears.
		/// </summary>
		CharacterComponent SkillOwnerCharacter
		{
			get { return SkillOwner?.GetComponent<CharacterComponent>(); }
		}

		/// <summary>
		/// Called when [start].
		/// </summary>
		public override void OnStart()
		{
			// The owner's outgoing damage drives the elemental impact sounds. Without an owner,
			// nothing is subscribed.
			if(null != SkillOwnerCharacter)
			{
				SkillOwnerCharacter.DamageDealtEvent += OnDamageDealtBySkillOwner;
			}
		}

		/// <summary>
		/// Called when [stop].
		/// </summary>
		public override void OnStop()
		{
			if(null != SkillOwnerCharacter)
			{
				SkillOwnerCharacter.DamageDealtEvent -= OnDamageDealtBySkillOwner;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Plays the sound at position.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="position">Position.</param>
		[SkillSoundMethod]
		public void PlaySoundAtPosition(string name, Vector3 position)
		{
			PlaySoundAtPosition(name, position, false);
		}

		/// <summary>
		/// Impact sounds skip distance culling and always play positionally. The public overloads
		/// pass false, so they are culled.
		/// </summary>
		void PlaySoundAtPosition(string name, Vector3 position, bool impact)
		{
			if(null == allSounds)
			{
				LogWarning("SkillSoundComponent.PlaySoundAtPosition: No sounds assigned");
			}
			else
			{
				string soundLabel;
				if(allSounds.TryGetValue(name, out soundLabel))
				{
					if (impact)
						GameManager.Instance.SoundManager.Play(soundLabel, position);
					else
						PlaySoundWithCulling(soundLabel, position);
				}
				else
				{
					LogWarning("SkillSoundComponent.PlaySoundAtPosition: No sound matching name -> "+name);
				}
			}
		}

		/// <summary>
		/// Plays the sound at object position.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="affectedObject">Affected object.</param>
		[SkillSoundMethod]
		public void PlaySoundAtObjectPosition(string name, GameObject affectedObject)
		{
			PlaySoundAtObjectPosition(name, affectedObject, false);
		}

		void PlaySoundAtObjectPosition(string name, GameObject affectedObject, bool impact)
		{
			if(null == allSounds)
			{
				LogWarning("SkillSoundComponent.PlaySoundAtObjectPosition: No sounds assigned");
			}
			else
			{
				string soundLabel;
				if(allSounds.TryGetValue(name, out soundLabel))
				{
					if (impact)
						GameManager.Instance.SoundManager.Play(soundLabel, affectedObject.WorldPosition);
					else
						PlaySoundWithCulling(soundLabel, affectedObject.WorldPosition);
				}
				else
				{
					LogWarning("SkillSoundComponent.PlaySoundAtObjectPosition: No sound matching name -> "+name);
				}
			}
		}

		/// <summary>
		/// Plays the sound on object.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="affectedObject">Affected object.</param>
		[SkillSoundMethod]
		public void PlaySoundOnObject(string name, GameObject affectedObject)
		{
			PlaySoundOnObject(name, affectedObject, false);
		}

		void PlaySoundOnObject(string name, GameObject affectedObject, bool impact)
		{
			if(null == allSounds)
			{
				LogWarning("SkillSoundComponent.PlaySoundOnObject: No sounds assigned");
			}
			else
			{
				string soundLabel;
				if(allSounds.TryGetValue(name, out soundLabel))
				{
					// Adds a SoundComponent if the object has none. The non-impact branch uses
					// only the object's position.
					var soundComponent = affectedObject.GetComponent<SoundComponent>();
					if (soundComponent == null)
					{
						soundComponent = affectedObject.AddComponent<SoundComponent>();
					}

					if (impact)
					{
						soundComponent.Sound = soundLabel;
						soundComponent.SoundEmitter.Play();
					}
					else
						PlaySoundWithCulling(soundLabel, affectedObject.WorldPosition);
				}
				else
				{
					LogWarning("SkillSoundComponent.PlaySoundOnObject: No sound matching name -> "+name);
				}
			}
		}

		/// <summary>
		/// Plays the sound on affected objects.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="affectedObjects">Affected objects.</param>
		[SkillSoundMethod]
		public void PlaySoundOnAffectedObjects(string name, List<GameObject> affectedObjects)
		{
			affectedObjects.ForEach(x => PlaySoundOnObject(name, x));
		}

		/// <summary>
		/// Plays the impact sound on affected object.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="affectedObject">Affected object.</param>
		[SkillSoundMethod]
		public void PlayImpactSoundOnObject(string name, GameObject affectedObject)
		{
			PlaySoundOnObject(name, affectedObject, true);
		}

		/// <summary>
		/// Plays the impact sound on affected objects.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="affectedObjects">Affected objects.</param>
		[SkillSoundMethod]
		public void PlayImpactSoundOnAffectedObjects(string name, List<GameObject> affectedObjects)
		{
			affectedObjects.ForEach(x => PlaySoundOnObject(name, x, true));
		}

		/// <summary>
		/// Plays the looping sound at position.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="position">Position.</param>
		[SkillSoundMethod]
		public void PlayLoopingSoundAtPosition(string name, Vector3 position)
		{
			if(null == allSounds)
			{
				LogWarning("SkillSoundComponent.PlayLoopingSoundAtPosition: No sounds assigned");
			}
			else
			{
				string soundLabel;
				if(allSounds.TryGetValue(name, out soundLabel))
				{
					// Each call spawns its own object 0.1 above the target, which a timer callback
					// destroys. The emitter is registered so name-only state changes and stops can
					// reach it.
					var newGameObject = GameManager.SpawnEmptyGameObject("SkillSound_"+name);
					newGameObject.WorldPosition = position + new Vector3(0, 0.1f, 0);
					newGameObject.AddComponent<TimerComponent>().Set(true, 5.0f, delegate(TimerComponent t)
					{
						newGameObject.Destroy();
					});
	                
					var soundEmitter = new SoundEmitter(World, new SoundEmitter.EmitterCreationToken(), soundLabel, newGameObject.WorldPosition);
					var key = new Tuple<string, GameObject>(name, SkillOwner);
					loopingSoundEmitters[key] = soundEmitter;
					soundEmitter.Play();
				}
				else
				{
					LogWarning("SkillSoundComponent.PlayLoopingSoundAtPosition: No sound matching name -> "+name);
				}
			}
		}

		/// <summary>
		/// Plays the looping sound at object position.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="affectedObject">Affected object.</param>
		[SkillSoundMethod]
		public void PlayLoopingSoundAtObjectPosition(string name, GameObject affectedObject)
		{
			if(null == allSounds)
			{
				LogWarning("SkillSoundComponent.PlayLoopingSoundAtObjectPosition: No sounds assigned");
			}
			else
			{
				string soundLabel;
				if(allSounds.TryGetValue(name, out soundLabel))
				{
					var newGameObject = GameManager.SpawnEmptyGameObject("SkillSound_"+name);
					newGameObject.WorldPosition = affectedObject.WorldPosition + new Vector3(0, 0.1f, 0);
					newGameObject.AddComponent<TimerComponent>().Set(true, 5.0f, t => newGameObject.Destroy());

					var soundEmitter = new SoundEmitter(World, new SoundEmitter.EmitterCreationToken(), soundLabel, newGameObject.WorldPosition);
					var key = new Tuple<string, GameObject>(name, SkillOwner);
					loopingSoundEmitters[key] = soundEmitter;
					soundEmitter.Play();
				}
				else
				{
					LogWarning("SkillSoundComponent.PlayLoopingSoundAtObjectPosition: No sound matching name -> "+name);
				}
			}
		}

		/// <summary>
		/// Plays the looping sound on object.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="affectedObject">Affected object.</param>
		[SkillSoundMethod]
		public void PlayLoopingSoundOnObject(string name, GameObject affectedObject)
		{
			if(null == allSounds)
			{
				LogWarning("SkillSoundComponent.PlayLoopingSoundAtObjectPosition: No sounds assigned");
			}
			else
			{
				string soundLabel;
				if(allSounds.TryGetValue(name, out soundLabel))
				{
					var soundComponent = affectedObject.GetComponent<SoundComponent>();
					if(soundComponent == null)
					{
						soundComponent = affectedObject.AddComponent<SoundComponent>();
					}
					// Uses the object's own emitter instead of spawning one, so a later sound
					// played on that emitter affects this loop.
					soundComponent.Sound = soundLabel;
					var soundEmitter = soundComponent.SoundEmitter;

					var key = new Tuple<string, GameObject>(name, SkillOwner);
					loopingSoundEmitters[key] = soundEmitter;
					soundEmitter.Play();
				}
				else
				{
					LogWarning("SkillSoundComponent.PlayLoopingSoundOnObject: No sound matching name -> "+name);
				}
			}
		}

		/// <summary>
		/// Changes the state of the looping sound.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="state">State.</param>
		[SkillSoundMethod]
		public void ChangeLoopingSoundState(string name, string state)
		{
			// Uses the same name-and-owner key that the looping play methods use. A name that was
			// never started only logs a warning.
			var key = new Tuple<string, GameObject>(name, SkillOwner);
			SoundEmitter soundEmitter;
			if (loopingSoundEmitters.TryGetValue(key, out soundEmitter))
			{
				soundEmitter.SetVXNState(state);
			}
			else
			{
				LogWarning("SkillSoundComponent.ChangeLoopingSoundState: No sound matching name -> "+name);
			}
		}

		/// <summary>
		/// Changes the state of the looping sound on object.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="state">State.</param>
		/// <param name="affectedObject">Affected object.</param>
		[SkillSoundMethod]
		public void ChangeLoopingSoundStateOnObject(string name, string state, GameObject affectedObject)
		{
			var soundComponent = affectedObject.GetComponent<SoundComponent>();
			if(soundComponent == null)
			{
				soundComponent = affectedObject.AddComponent<SoundComponent>();
			}
			var soundEmitter = soundComponent.SoundEmitter;
			var key = new Tuple<string, GameObject>(name, SkillOwner);
			// Registers the object's emitter under the key so that later calls by name alone reach
			// it.
			loopingSoundEmitters[key] = soundEmitter;
			soundEmitter.SetVXNState(state);
		}

		/// <summary>
		/// Stops the looping sound.
		/// </summary>
		/// <param name="name">Name.</param>
		[SkillSoundMethod]
		public void StopLoopingSound(string name)
		{
			var key = new Tuple<string, GameObject>(name, SkillOwner);
			SoundEmitter soundEmitter;
			if (loopingSoundEmitters.TryGetValue(key, out soundEmitter))
			{
				// The emitter is set to the end state before it is powered off. The map entry is
				// kept.
				soundEmitter.SetVXNState(EndStateName);
				soundEmitter.Stop();
			}
			else
			{
				LogWarning("SkillSoundComponent.ChangeLoopingSoundState: No sound matching name -> "+name);
			}
		}

		/// <summary>
		/// Stops the looping sound on object.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="affectedObject">Affected object.</param>
		[SkillSoundMethod]
		public void StopLoopingSoundOnObject(string name, GameObject affectedObject)
		{
			// If the object has no SoundComponent, one is added, so stopping on an object that
			// never played still creates one.
			var soundComponent = affectedObject.GetComponent<SoundComponent>();
			if(soundComponent == null)
			{
				soundComponent = affectedObject.AddComponent<SoundComponent>();
			}
			var soundEmitter = soundComponent.SoundEmitter;

			soundEmitter.SetVXNState(EndStateName);
			soundEmitter.Stop();
		}

		/// <summary>
		/// The skill's looping sounds run only while its sounds are enabled
		/// (SkillComponent.UpdateEnabled): disabling pauses them, enabling resumes them.
		/// </summary>
		public void SetSoundsEnabled(bool enabled)
		{
			if (soundsEnabled == enabled)
				return;
			soundsEnabled = enabled;
			foreach (SoundEmitter soundEmitter in loopingSoundEmitters.Values)
			{
				if (enabled)
					soundEmitter.Resume();
				else
					soundEmitter.Pause();
			}
		}

		/// <summary>
		/// A new cast of the skill (SkillComponent, as it starts) plays its sounds again after an
		/// earlier cast left them disabled.
		/// </summary>
		public void OnSkillStart()
		{
			SetSoundsEnabled(true);
		}

		/// <summary>
		/// The skill is finishing (SkillComponent passes its closing range): its looping sounds
		/// end with their end state, as StopLoopingSound does for each; the range is not needed
		/// by the sounds.
		/// </summary>
		public void OnSkillFinishing(float closingRange)
		{
			foreach (SoundEmitter soundEmitter in loopingSoundEmitters.Values)
			{
				soundEmitter.SetVXNState(EndStateName);
				soundEmitter.Stop();
			}
		}

		/// <summary>
		/// An interrupted skill ends its looping sounds, as StopLoopingSound does for each, then
		/// takes the given enabled state.
		/// </summary>
		public void OnSkillInterrupted(bool enabled)
		{
			foreach (SoundEmitter soundEmitter in loopingSoundEmitters.Values)
			{
				soundEmitter.SetVXNState(EndStateName);
				soundEmitter.Stop();
			}
			SetSoundsEnabled(enabled);
		}

		/// <summary>
		/// Plays the sound with culling.
		/// </summary>
		/// <param name="soundLabel">Sound label.</param>
		/// <param name="position">Position.</param>
		void PlaySoundWithCulling(string soundLabel, Vector3 position)
		{
			// Different sound distances depending on SKill and target dimensionality
			if(distancesAnd3D.Count == 0)
			{
				// The cache is built when it is empty; assigning sounds empties it so it is rebuilt.
				foreach(var sound in allSounds)
				{
					var name = sound.Key;

					// list attributes of type SkillSoundMethodAttribute implementing the name
					var foundAttributes = (from t in GetType().GetCustomAttributes(true)
											let att = t as SkillSoundMethodAttribute
											where att != null && att.Name == name
											select att).ToList();

					if(foundAttributes.Count == 0)
					{
						// list attributes of type SkillSoundMethodAttribute defining the current method
						foundAttributes = (from t in GetType().GetMethod("PlaySoundAtPosition").GetCustomAttributes(true)
											let att = t as SkillSoundMethodAttribute
											where att != null && att.Name == name
											select att).ToList();
					}

					// With no matching attribute, the default distance and dimensionality apply.
					if(foundAttributes.Count == 0)
					{
						// nothing was added/used default SkillSoundMethodAttribute
						distancesAnd3D[sound.Value] = new DistanceAnd3D()
						{
							Is3D = SkillSoundMethodAttribute.Default.Is3D,
							DistanceSq = SkillSoundMethodAttribute.Default.Distance * SkillSoundMethodAttribute.Default.Distance
						};
					}
					else
					{
						var attribute = foundAttributes.First();

						distancesAnd3D[sound.Value] = new DistanceAnd3D()
						{
							Is3D = attribute.Is3D,
							DistanceSq = attribute.Distance * attribute.Distance
						};
					}
				}
			}

			DistanceAnd3D distance;
			// The lookup uses the label, which is how the cache is keyed. A label not in allSounds
			// logs a warning and plays nothing.
			if(distancesAnd3D.TryGetValue(soundLabel, out distance))
			{
				// Distance is measured from the character named by PlayerComponent.NickName. If
				// that character is not found, nothing plays.
				var character = GameManager.Instance.GetCharacterWithName(PlayerComponent.NickName);

				if(null != character)
				{
					var maxDistanceSq = distance.DistanceSq;
					var sphVector = character.GameObject.WorldPosition - position;
					// The comparison is strict, so a sound exactly at the limit is culled. With a
					// distance of 10 (squared 100), a sound 10 units away does not play.
					if(sphVector.LengthSq < maxDistanceSq)
					{
						// When the vector is not 3D and is at or beyond the default distance,
						// playback moves to the character's position plus its forward vector.
						if(!sphVector.Is3D() && sphVector.LengthSq >= SkillSoundMethodAttribute.Default.Distance * SkillSoundMethodAttribute.Default.Distance)
						{
							// if sound is in Z range but in 3D dimension then put it "far away" to make mono sound (as not played if > DD and will be reduced if < DD)
							var asCharFront = character.GameObject.WorldRotation * Vector3.Front;
							sphVector.Normalize();
							position = character.GameObject.WorldPosition + asCharFront;

						}

						// A 2D sound ignores the position and is only subject to the distance
						// check above.
						if(distance.Is3D)
							GameManager.Instance.SoundManager.Play(soundLabel, position);
						else
							VoxManager.PlaySound(soundLabel);
					}
				}
			}
			else
			{
				LogWarning("SkillSoundComponent.PlaySoundWithCulling: No sound matching name -> " + soundLabel);
			}

		}

		#endregion

		#region events
		/// <summary>
		/// Only attacks listed in the owner's AttackNames produce impact sounds. A critical hit can
		/// play both its elemental sound and the critical sound.
		/// </summary>
		void OnDamageDealtBySkillOwner(object sender, DamageDealtEventArgs e)
		{
			// Sanity check: make sure this is an attack we handle
			if(e.Skill == Skill)
			{
				if(null != elementalImpactSounds)
				{
					// Damage with Element.None plays no elemental sound.
					if(Element.NotSet != e.InflictorCharacter.Element)
					{
						string soundLabel;
						if(elementalImpactSounds.TryGetValue(e.InflictorCharacter.Element, out soundLabel))
						{
							GameManager.Instance.SoundManager.Play(soundLabel, e.Receiver.WorldPosition);
						}
					}
				}
				string criticalSoundLabel;
				if (e.IsCriticalHit && null != elementalImpactSounds
					&& elementalImpactSounds.TryGetValue(Element.CriticalHit, out criticalSoundLabel)
					&& !string.IsNullOrEmpty(criticalSoundLabel))
				{
					GameManager.Instance.SoundManager.Play(criticalSoundLabel, e.Receiver.WorldPosition);
				}
			}
		}
		#endregion
	}
}
