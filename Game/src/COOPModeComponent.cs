using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
	public class COOPModeComponent : TableComponent
	{
		private string _presetID;
		[SyncReliable(mode: SyncAttribute.DirtyAttributeMode.NotifySet)]
		public string PresetID
		{
			// The field is set before LoadPreset because LoadPreset reads it. Each synced write
			// reloads the preset at once.
			set
			{ 
				_presetID = value;
				LoadPreset();
			}
		}

		[TemplateIgnore]
		[Browsable(false)]	
		public DragonCoopPreset Preset
		{
			get;
			private set;
		}

		private COOPModeComponent.DragonCoopPreset _preset;

		public class DragonCoopPreset
		{
			Dictionary<string, string> skillList;
			public Dictionary<string, string> SkillList
			{
				get
				{
					return skillList;
				}
				set
				{
					skillList = value;
				}
			}

			private string overrideList;
			public string OverrideList
			{
				set
				{
					overrideList = value;
				}
			}

			private string encounterSuffix;
			public string EncounterSuffix
			{
				set
				{
					encounterSuffix = value;
				}
			}

			public DragonCoopPreset()
			{
			}
		}

		FightManagerComponent fightManager;

		/// <summary>
		/// Set by the template of a level played between two co-op levels: a fight over there
		/// enables the clients' ready button instead of restarting the fight.
		/// </summary>
		public bool InBetweenLevels { get; set; }

		public COOPModeComponent()
		{
		}

		protected override void OnCreate()
		{
		}

        public override void OnStart()
        {
			// Loads again at start so an ID written before start still gets a preset. A null or
			// empty ID leaves Preset as it was.
			LoadPreset();

            // Only the server listens to fights and messages the clients, so fightManager stays
            // null on clients.
            if(new Game.Util.ApplicationRole(World).IsMultiplayerServer)
            {
				fightManager = World.Root.GetComponent<FightManagerComponent>(true);
				if(fightManager != null)
				{
					fightManager.FightOverEvent += FightManager_FightOverEvent;
					fightManager.FightStartEvent += FightManager_FightStartEvent;
				}

				MultiplayerComponent.Get().OnStartMultiplayerGame += (s, e) =>
				{
					MultiplayerComponent.Get().BroadcastGenericMultiplayerEvent("coop_enterGameReceivedOnServer");
				};
			}
        }
		/// <summary>
		/// A fight that ends inside a level starts the restart timer on clients. Between levels it
		/// enables their ready button instead.
		/// </summary>
		private void FightManager_FightOverEvent(object sender, FightOverEventArgs e)
		{
			if(!InBetweenLevels)
			{
				MultiplayerComponent.Get().BroadcastGenericMultiplayerEvent("Coop_fightRestart");
			}
			else
			{
				MultiplayerComponent.Get().BroadcastGenericMultiplayerEvent("Coop_setReadyButtonActive");
			}
		}

		private void FightManager_FightStartEvent(object sender, FightStartEventArgs e)
		{
			MultiplayerComponent.Get().BroadcastGenericMultiplayerEvent("Coop_fightStart");
		}

        public override void OnStop()
        {
			// The same handler methods must be removed here that were added in OnStart, or they
			// keep firing after stop.
			if (fightManager != null)
			{
				fightManager.FightOverEvent -= FightManager_FightOverEvent;
				fightManager.FightStartEvent -= FightManager_FightStartEvent;
			}
        }

        void LoadPreset()
        {

			if(!string.IsNullOrEmpty(_presetID))
			{
				// The data file is named by the prefix plus the ID, so the ID "BOSS" loads
				// "CoopConfig/COOP_Preset_BOSS.json".
				string file = GameApplication.FindDataFile("CoopConfig/COOP_Preset_" + _presetID + ".json");
				string json = System.IO.File.ReadAllText(file);
				_preset = Newtonsoft.Json.JsonConvert.DeserializeObject<DragonCoopPreset>(json);
				Preset = _preset;
			}
        }

		static Dictionary<string, object> coop_boss_preset_id;
		public static Dictionary<string, object> COOP_Boss_Preset_ID
		{
			get
			{
				return coop_boss_preset_id;
			}
		}

		/// <summary>
		/// This only stores the value in DebugCOOPPresetID and does not change PresetID.
		/// </summary>
		[Debug("Multiplayer")]
		public static void DebugSetCoopPreset(
			[DebugMethodParam("COOP_Boss_Preset_ID")]
			string value)
		{
			DebugCOOPPresetID = value;
		}

		/// <summary>
		/// Debug Coop Preset ID needed when you start the game from devscene. 
		/// The online machanics would not loop up the coop preset id of the horde present for the current encounter
		/// </summary>
		public static string DebugCOOPPresetID;
		
		/// <summary>
		/// All three boss config names become "BOSS", so they share one preset file. For example,
		/// "CoopPresetConfig_GK4_BOSS" becomes "BOSS". Any other ID is left unchanged.
		/// </summary>
		void ResolveBossPresetID(WaveSpawnDescriptor x)
		{
			x.COOPPresetID = x.COOPPresetID == "CoopPresetConfig_BOSS" ? "BOSS" : x.COOPPresetID;
			x.COOPPresetID = x.COOPPresetID == "CoopPresetConfig_GK4_BOSS" ? "BOSS" : x.COOPPresetID; // If it's GK
			x.COOPPresetID = x.COOPPresetID == "CoopPresetConfig_OVER_HP_GK4_BOSS" ? "BOSS" : x.COOPPresetID; // If it's GK
		}

		static COOPModeComponent()
		{
			coop_boss_preset_id = new Dictionary<string, object>
			{
				{ " ", ""},
				{ "BOSS", "CoopPresetConfig_BOSS"},
				{ "GOLD_KEYS_4_EPIC_BOSS", "CoopPresetConfig_GK4_BOSS"},
				{ "OVER_HP_GOLD_KEYS_4_EPIC_BOSS", "CoopPresetConfig_OVER_HP_GK4_BOSS"}
			};
		}
	}
}
