using System.Collections.Generic;
using Ixtarex.Sequences;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	[KeepInHeadlessMode(false)]
	[Component("Gameplay/Faction Hud Interface")]
	public class FactionHudInterfaceComponent : Component,IFastAccess
	{
		private float lowHealthAllyThreshold;
		private FactionComponent faction;
		private HudComponent hud;
		private GameplayComponent gameplay;
		private OffScreenMarkersComponent offScreenMarkers;
		private MainCharacterManagerComponent mainCharacterManager;

		public float LowHealthAllyThreshold { set { lowHealthAllyThreshold = value; } }

		public FactionComponent Faction { set { SetFaction(value); } }

		public override void OnStart()
		{
			hud.ReceiveMessage(typeof (HudInterfaceComponent), HudInterfaceComponent.RegisterMessageID, this);

			AddEventListeners(MainCharacterManagerComponent.Instance.PlayerCharacter);
		}

		public override void OnStop()
		{
			RemoveEventListeners(MainCharacterManagerComponent.Instance.PlayerCharacter);
		}

		private void SetFaction(FactionComponent factionToUse)
		{
			if (factionToUse == null) return;

			faction = factionToUse;

			//Check to see if it is a valid configuration or not:
			CharacterComponent characterInList = faction.Component.FindInComponentList(typeof (CharacterComponent), (characterCmp) => { return characterCmp.Enabled; }) as CharacterComponent;
			if (characterInList != null && characterInList.Faction != faction)
			{
#if LOGS_ENABLED
				Logs.Error(Logs.Channel.Console, "", this, "Error, using this faction breaks the rule that the faction must be the same as the character faction that is being added to it. Using a faction that is not necessary for this component for its configuration.");
#endif
			}
		}

		private void OnMainCharacterChanged(object sender, MainCharacterChangedEventArgs e)
		{
			if (e.CharacterFollowed == null) return;
			hud.ReceiveMessage(typeof (HudComponent), HudComponent.AddHudCharacter, e.CharacterFollowed, MainCharacterManagerComponent.GetTarget());
		}

		private void AddEventListeners(CharacterComponent character)
		{
			var healthComponent = character.GameObject.GetComponentInChildren<HealthComponent>();
			if (healthComponent != null)
			{
				healthComponent.DeathEvent += OnDeath;
				healthComponent.HealthChangedEvent += OnHealthChanged;
			}

			var buffComponent = character.GameObject.GetComponentInChildren<BuffComponent>();
			if (buffComponent != null)
			{
				buffComponent.OnOffEvent += OnBuffChanged;
			}

			var ShieldComponents = character.GameObject.FindAllInChildren(typeof (ShieldComponent), true) as List<Component>;
			if (ShieldComponents != null)
			{
				foreach (ShieldComponent shieldComponent in ShieldComponents)
				{
					shieldComponent.OnOffEvent += OnShieldChanged;
				}
			}

			var damageEndureMaintainerComponent = character.GameObject.GetComponentInChildren<DamageEndureMaintainerComponent>();
			if (damageEndureMaintainerComponent != null)
			{
				damageEndureMaintainerComponent.OnOffEvent += OnDamageEndureChanged;
			}

			var hudFactionInterface = character.GameObject.GetComponentInChildren<HudFactionInterfaceComponent>();
			if (hudFactionInterface != null)
			{
				hudFactionInterface.colourToUse = hud.GetCharacterHudColor(character);
				hudFactionInterface.AddRoutedEventHandler(HudFactionInterfaceComponent.ReadyToReciveCharacterDataEvent, OnHUDReadyToReceivePlayerCharacterInfo);
			}

			var offScreenMarker = character.GameObject.GetComponentInChildren<OffScreenMarkersComponent>();
			if (offScreenMarker != null)
			{
				offScreenMarker.Faction = faction;
			}
		}

		private void RemoveEventListeners(CharacterComponent character)
		{
			var healthComponent = character.GameObject.GetComponentInChildren<HealthComponent>();
			if (healthComponent != null)
			{
				healthComponent.DeathEvent -= OnDeath;
				healthComponent.HealthChangedEvent -= OnHealthChanged;
			}

			var buffEventHandler = character.GameObject.GetComponentInChildren<BuffComponent>();
			if (buffEventHandler != null)
			{
				buffEventHandler.OnOffEvent -= OnBuffChanged;
			}

			var ShieldComponents = character.GameObject.FindAllInChildren(typeof (ShieldComponent), true) as List<Component>;
			if (ShieldComponents != null)
			{
				foreach (ShieldComponent shieldComponent in ShieldComponents)
				{
					shieldComponent.OnOffEvent -= OnShieldChanged;
				}
			}

			var damageEndureMaintainerComponent = character.GameObject.GetComponentInChildren<DamageEndureMaintainerComponent>();
			if (damageEndureMaintainerComponent != null)
			{
				damageEndureMaintainerComponent.OnOffEvent -= OnDamageEndureChanged;
			}

			HudFactionInterfaceComponent hudFactionInterfaceComponent =
			character.GameObject.GetComponentInChildren<HudFactionInterfaceComponent>();
			if (hudFactionInterfaceComponent != null)
			{
				hudFactionInterfaceComponent.RemoveCharacterHudInfo(character);
				hudFactionInterfaceComponent.RemoveRoutedEventHandler(HudFactionInterfaceComponent.ReadyToReciveCharacterDataEvent, OnHUDReadyToReceivePlayerCharacterInfo);
			}

			var offScreenMarker = character.GameObject.GetComponentInChildren<OffScreenMarkersComponent>();
			if (offScreenMarker != null)
			{
				offScreenMarker.Faction = null;
			}
		}

		private void OnCharacterAddedToTheFaction(object sender, CharacterComponent e)
		{
			if (e != null)
			{
				// If a guild war character ignore it until the spawn event
				var guildWarSpawner = e.GetFirstComponentInGroup<GuildWarSpawnerComponent>();
				if(guildWarSpawner == null || guildWarSpawner.SoldierNb == 1)
					hud.ReceiveMessage(typeof (HudComponent), HudComponent.AddHudCharacter, e, MainCharacterManagerComponent.GetTarget());

				AddEventListeners(e);
			}
		}

		private void OnCharacterRemovedFromTheFaction(object sender, CharacterComponent e)
		{
			if (e != null)
			{
				// If a guild war character ignore it until the spawn event
				var guildWarSpawner = e.GetFirstComponentInGroup<GuildWarSpawnerComponent>();
				if (guildWarSpawner == null || guildWarSpawner.SoldierNb == 1)
					hud.ReceiveMessage(typeof (HudComponent), HudComponent.RemoveHudCharacter, e, MainCharacterManagerComponent.GetTarget());

				RemoveEventListeners(e);
			}
		}

		private void OnDeath(object sender, DamageReceivedEventArgs e)
		{
			var hp = sender as HealthComponent;
			if (hp == null)
				return;

			if (offScreenMarkers != null)
			{
				var marker = hp.Component.FindInActiveComponentList(typeof (OffScreenMarkersComponent)) as OffScreenMarkersComponent;
				if (marker != null)
					offScreenMarkers.ReceiveMessage(typeof (OffScreenMarkersComponent), OffScreenMarkersComponent.RemoveMarkerMessageID, e.DamageReceiver.Component, marker.Component, marker.UsedMarkerCategory);
			}

			if (gameplay != null)
				gameplay.ReceiveMessage(typeof(AimComponent), AimComponent.RemoveCharacterMessageID, e.DamageReceiver.Component);

			if (e.DamageReceiver.HealthComponent.HealthValue == 0)
			{
				CharacterComponent character = e.DamageReceiver.Component.FindFirstInAscendants(typeof (CharacterComponent)) as CharacterComponent;
				hud.ReceiveMessage(typeof (HudComponent), HudComponent.ReceiverDeathMessageID, character, MainCharacterManagerComponent.GetTarget());
			}
		}

		private void OnHealthChanged(object sender, HealthChangedEventArgs e)
		{
			var hp = sender as HealthComponent;
			if (hp == null)
				return;

			CharacterComponent character = hp.Component.FindFirstInAscendants(typeof (CharacterComponent)) as CharacterComponent;

			hud.ReceiveMessage(typeof (HudComponent), HudComponent.UpdateCharacterHealthMessageID, character, MainCharacterManagerComponent.GetTarget());

			var hudFactionInterface = character.GameObject.GetComponentInChildren<HudFactionInterfaceComponent>();
			if (hudFactionInterface != null)
			{
				hudFactionInterface.UpdateEndureBar(character, HudEndureBarsComponent.EndureBarMessages.UpdateBossHealth, e.NewHealth / hp.Max);
			}
		}

		private void OnBuffChanged(object sender, BuffComponent.BuffEventArgs e)
		{
			UpdateInfo(e.Character);
		}

		private void OnShieldChanged(object sender, System.EventArgs e)
		{
			UpdateInfo(((ShieldComponent) sender).Character);
		}

		private void OnDamageEndureChanged(object sender, System.EventArgs e)
		{
			UpdateInfo(((DamageEndureMaintainerComponent) sender).Component.FindFirstInAscendants(typeof (CharacterComponent)) as CharacterComponent);
		}

		private void OnHUDReadyToReceivePlayerCharacterInfo(object sender, System.EventArgs e)
		{
			HudFactionInterfaceComponent hudFactionInterface = sender as HudFactionInterfaceComponent;
			if (hudFactionInterface != null)
			{
				var character = hudFactionInterface.Component.FindFirstInAscendants(typeof (CharacterComponent)) as CharacterComponent;
				if (character != null)
				{
					UpdateInfo(character);
				}
			}
		}

		private void GuildWarCharacterDeath(object sender, GuildWarSpawnerComponent.CharacterDeathEventArgs e)
		{
			hud.ReceiveMessage(typeof (HudComponent), HudComponent.RemoveHudCharacter, e.Character, MainCharacterManagerComponent.GetTarget());
		}

		private void UpdateInfo(CharacterComponent character)
		{
			hud.ReceiveMessage(typeof (HudComponent), HudComponent.UpdateCharacterHealthMessageID, character, MainCharacterManagerComponent.GetTarget());
		}
	}
}
