using System.Collections.Generic;
using Ixtarex.Sequences;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	internal class FactionChangedEventArgs : RoutedEventArgs
	{
		public readonly CharacterComponent Character;

		public FactionChangedEventArgs(CharacterComponent character)
		{
			Character = character;
		}
	}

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
			hud.ReceiveMessage(typeof (HudComponent), HudComponent.RegisterMessageID, this);

			AddEventListeners(MainCharacterManagerComponent.Instance.CharacterFollowed);
		}

		public override void OnStop()
		{
			RemoveEventListeners(MainCharacterManagerComponent.Instance.CharacterFollowed);
		}

		private void SetFaction(FactionComponent factionToUse)
		{
			if (factionToUse == null) return;

			faction = factionToUse;

			//Check to see if it is a valid configuration or not:
			CharacterComponent characterInList = System.Linq.Enumerable.FirstOrDefault(faction.CharactersInTheFaction, (characterCmp) => { return characterCmp.Enabled; });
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
			hud.ReceiveMessage(typeof (HudComponent), HudComponent.AddHudCharacter, e.CharacterFollowed, MainCharacterManagerComponent.Instance.HighlightedTarget);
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
				buffComponent.OnBuffAdded += OnBuffChanged;
				buffComponent.OnBuffRemoved += OnBuffChanged;
			}

			var ShieldComponents = System.Linq.Enumerable.ToList(character.GameObject.GetComponentsInChildren<ShieldComponent>(true));
			if (ShieldComponents != null)
			{
				foreach (ShieldComponent shieldComponent in ShieldComponents)
				{
					shieldComponent.ShieldsHealthChanged += OnShieldChanged;
				}
			}

			var damageEndureMaintainerComponent = character.GameObject.GetComponentInChildren<DamageEndureComponent>();
			if (damageEndureMaintainerComponent != null)
			{
				damageEndureMaintainerComponent.DamageEndureChangedEvent += OnDamageEndureChanged;
			}

			var hudFactionInterface = character.GameObject.GetComponentInChildren<HudFactionInterfaceComponent>();
			if (hudFactionInterface != null)
			{
				hudFactionInterface.colourToUse = hud.GetCharacterHudColor(character);
				hudFactionInterface.ReadyToReciveCharacterDataEvent += OnHUDReadyToReceivePlayerCharacterInfo;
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
				buffEventHandler.OnBuffAdded -= OnBuffChanged;
				buffEventHandler.OnBuffRemoved -= OnBuffChanged;
			}

			var ShieldComponents = System.Linq.Enumerable.ToList(character.GameObject.GetComponentsInChildren<ShieldComponent>(true));
			if (ShieldComponents != null)
			{
				foreach (ShieldComponent shieldComponent in ShieldComponents)
				{
					shieldComponent.ShieldsHealthChanged -= OnShieldChanged;
				}
			}

			var damageEndureMaintainerComponent = character.GameObject.GetComponentInChildren<DamageEndureComponent>();
			if (damageEndureMaintainerComponent != null)
			{
				damageEndureMaintainerComponent.DamageEndureChangedEvent -= OnDamageEndureChanged;
			}

			HudFactionInterfaceComponent hudFactionInterfaceComponent =
			character.GameObject.GetComponentInChildren<HudFactionInterfaceComponent>();
			if (hudFactionInterfaceComponent != null)
			{
				hudFactionInterfaceComponent.RemoveCharacterHudInfo(character);
				hudFactionInterfaceComponent.ReadyToReciveCharacterDataEvent -= OnHUDReadyToReceivePlayerCharacterInfo;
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
				var guildWarSpawner = e.GameObject.GetNearestComponent<GuildWarSpawnerComponent>();
				if(guildWarSpawner == null || guildWarSpawner.SoldierNb == 1)
					hud.ReceiveMessage(typeof (HudComponent), HudComponent.AddHudCharacter, e, MainCharacterManagerComponent.Instance.HighlightedTarget);

				AddEventListeners(e);
			}
		}

		private void OnCharacterRemovedFromTheFaction(object sender, CharacterComponent e)
		{
			if (e != null)
			{
				// If a guild war character ignore it until the spawn event
				var guildWarSpawner = e.GameObject.GetNearestComponent<GuildWarSpawnerComponent>();
				if (guildWarSpawner == null || guildWarSpawner.SoldierNb == 1)
					hud.ReceiveMessage(typeof (HudComponent), HudComponent.RemoveHudCharacter, e, MainCharacterManagerComponent.Instance.HighlightedTarget);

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
				var marker = hp.GameObject.GetComponent<OffScreenMarkersComponent>();
				if (marker != null)
					offScreenMarkers.RemoveOffScreenMarker?.Invoke(hp.GameObject);
			}

			if (gameplay != null)
				gameplay.ReceiveMessage(typeof(GameplayComponent), GameplayComponent.RemoveCharacterMessageID, hp.GameObject);

			if (hp.Amount == 0)
			{
				CharacterComponent character = hp.GameObject.GetNearestComponent<CharacterComponent>();
				hud.ReceiveMessage(typeof (HudComponent), HudComponent.ReceiverDeathMessageID, character, MainCharacterManagerComponent.Instance.HighlightedTarget);
			}
		}

		private void OnHealthChanged(object sender, HealthChangedEventArgs e)
		{
			var hp = sender as HealthComponent;
			if (hp == null)
				return;

			CharacterComponent character = hp.GameObject.GetNearestComponent<CharacterComponent>();

			hud.ReceiveMessage(typeof (HudComponent), HudComponent.UpdateCharacterHealthMessageID, character, MainCharacterManagerComponent.Instance.HighlightedTarget);

			var hudFactionInterface = character.GameObject.GetComponentInChildren<HudFactionInterfaceComponent>();
			if (hudFactionInterface != null)
			{
				hudFactionInterface.UpdateEndureBar(character, HudFactionInterfaceComponent.EndureBarMessages.UpdateBossHealth, e.NewHealth / hp.Max);
			}
		}

		private void OnBuffChanged(object sender, BuffComponent.BuffEventArgs e)
		{
			UpdateInfo(((BuffComponent) sender).GameObject.GetNearestComponent<CharacterComponent>());
		}

		private void OnShieldChanged(object sender, System.EventArgs e)
		{
			UpdateInfo(((ShieldComponent) sender).GameObject.GetNearestComponent<CharacterComponent>());
		}

		private void OnDamageEndureChanged(object sender, System.EventArgs e)
		{
			UpdateInfo(((DamageEndureComponent) sender).GameObject.GetNearestComponent<CharacterComponent>());
		}

		private void OnHUDReadyToReceivePlayerCharacterInfo(object sender, System.EventArgs e)
		{
			HudFactionInterfaceComponent hudFactionInterface = sender as HudFactionInterfaceComponent;
			if (hudFactionInterface != null)
			{
				var character = hudFactionInterface.GameObject.GetNearestComponent<CharacterComponent>();
				if (character != null)
				{
					UpdateInfo(character);
				}
			}
		}

		private void GuildWarCharacterDeath(object sender, GuildWarSpawnerComponent.CharacterDeathEventArgs e)
		{
			hud.ReceiveMessage(typeof (HudComponent), HudComponent.RemoveHudCharacter, e.Character, MainCharacterManagerComponent.Instance.HighlightedTarget);
		}

		private void UpdateInfo(CharacterComponent character)
		{
			hud.ReceiveMessage(typeof (HudComponent), HudComponent.UpdateCharacterHealthMessageID, character, MainCharacterManagerComponent.Instance.HighlightedTarget);
		}
	}
}
