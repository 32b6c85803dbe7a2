/*
 * Reports its object's vision circle to the fog of war. Every post-update it adds a circle one
 * unit above its object, with VisionRadius, to FogOfWarSystem's current fog as a non-player item;
 * the fog empties its items each update, so this is repeated every frame. When the followed main
 * character changes, a player circle at that character goes to the fog of each faction type in the
 * character's faction's Allies. EnableByFaction shows the object's IFactionVisible only when one
 * of a faction's allies has a fog. OnCreate subscribes to the main character manager and OnStop
 * unsubscribes.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.IO;
using Ixtarex.Engine.Physics;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	[Component("Graphics/FogOfWarItem", false)]
	[KeepInHeadlessMode(false)]
	internal class FogOfWarItemComponent : Component, IFastAccess
	{
		private float visionRadius;
		private FogOfWarComponent manager;
		private MainCharacterManagerComponent mainCharCmp;
		private IFactionVisible factionVisible;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public float VisionRadius
		{
			set
			{
				this.visionRadius = value;
			}
		}
		protected override void OnCreate()
		{
			// Searched for from the root; if none is found an error is logged and no subscription
			// is made, and OnStop checks for null.
			this.mainCharCmp = World.Root.GetComponent<MainCharacterManagerComponent>(true);
			// The first IFactionVisible on the object, or null, in which case EnableByFaction does
			// nothing.
			this.factionVisible = GameObject.Components.OfType<IFactionVisible>().FirstOrDefault();
			if (null != this.mainCharCmp)
			{
				this.mainCharCmp.CharacterChangedEvent += this.MainCharCmp_CharacterChangedEvent;
				return;
			}
			Log.Error("FogOfWarItemComponent Can't find the MainCharacterManagerComponent on Scene Root...");
		}
		public override void OnPostStart()
		{
		}
		private void MainCharCmp_CharacterChangedEvent(object sender, MainCharacterChangedEventArgs e)
		{
			if (null != e.CharacterFollowed)
			{
				// The faction comes from the manager's followed character, while the circle's
				// position comes from the event's character.
				FactionComponent component = this.mainCharCmp.CharacterFollowed.Faction;
				if (null != component)
				{
					FactionType[] allies = component.Allies;
					int i = 0;
					while (i < allies.Length)
					{
						FactionType faction = allies[i];
						FogOfWarComponent fogOfWar = FogOfWarSystem.GetFogOfWarComponentByFaction(faction);
						if (null != fogOfWar)
						{
							fogOfWar.AddItem(e.CharacterFollowed.Position + Vector3.Up, this.visionRadius, true);
						}
						i++;
					}
				}
				else
				{
					Log.Error("FogOfWarItemComponent Can't find the FactionComponent on MainCharacter...");
				}
			}
		}
		public void EnableByFaction(FactionComponent faction)
		{
			if (null != this.factionVisible)
			{
				// Hidden first, so a faction whose allies have no fog ends hidden; the loop stops
				// at the first fog it finds, e.g. for allies [Ally, Enemy] where only Enemy has
				// one, it turns visible on the second pass.
				this.factionVisible.IsVisible = false;
				FactionType[] allies = faction.Allies;
				int i = 0;
				while (i < allies.Length)
				{
					FactionType allyFaction = allies[i];
					FogOfWarComponent fogOfWar = FogOfWarSystem.GetFogOfWarComponentByFaction(allyFaction);
					if (null != fogOfWar)
					{
						this.factionVisible.IsVisible = true;
						break;
					}
					i++;
				}
			}
		}
		public override void OnPostUpdate()
		{
			if (null != FogOfWarSystem.CurrentFogOfWarComponent)
			{
				FogOfWarSystem.CurrentFogOfWarComponent.AddItem(GameObject.WorldPosition + Vector3.Up, this.visionRadius, false);
			}
		}

		/// <summary>
		/// Set while the item's character moves along a scripted lane path.
		/// </summary>
		[TemplateIgnore(true)]
		public bool IsScripted { get; set; }

		/// <summary>
		/// The item's vision circle drawn at once where its character now stands (its character was
		/// put back on its lane path).
		/// </summary>
		public void RecomputeMotionCascading()
		{
			if (null != FogOfWarSystem.CurrentFogOfWarComponent)
			{
				FogOfWarSystem.CurrentFogOfWarComponent.AddItem(GameObject.WorldPosition + Vector3.Up, this.visionRadius, false);
			}
		}
		public override void OnStop()
		{
			if (null != this.mainCharCmp)
			{
				// Subscribed in OnCreate, so a component that stops and is created again is not
				// subscribed twice.
				this.mainCharCmp.CharacterChangedEvent -= this.MainCharCmp_CharacterChangedEvent;
			}
			this.factionVisible = null;
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Level 0, token 1 sets VisionRadius; the value must be a boxed float.
			switch (level)
			{
				case 0:
					switch (token)
					{
						case 1:
							this.VisionRadius = (float)value;
							break;
					}
					break;
			}
		}
	}
}
