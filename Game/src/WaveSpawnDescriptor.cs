using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Game
{
    /// <summary>
    /// WaveSpawnDescriptor stores the information about the enemy to spawn. Attach wave component in the gameobject of the enemy to spawn.
    /// </summary>
    [Scriptable]
    [Component("Gameplay/Encounter/Wave Spawn Descriptor")]
    internal class WaveSpawnDescriptor : PropertyTableComponent, IFastAccess
    {
        public LaneComponent Lane
        {
            get { return lane; }
            set 
            {
                lane = value;
            }
        }
        LaneComponent lane;

        FactionComponent faction;
        public FactionComponent Faction
        {
            get { return faction; }
            set
            {
                faction = value;
            }
        }

        public string SpawnTeam
        {
            set
            {
  
            }
        }
        public int SpawnAnimation
        {
            set
            {
       
            }
        }

        public float SpawnDelay
        {
            set
            {
          
            }
        }

        public float WakeUpRange
        {
            set
            {
       
            }
        }

        public bool WakeUpOnAnyPlayerAction
        {
            set
            {
         
            }
        }

        public bool SlowPreSpawnMoveSpeed
        {
            set
            {
               
            }
        }

        public List<NeutralPathNodeComponent>  NodeList
        {
            set
            {
  
            }
        }

        [FileName("All", "*.tx")]
        public string BasicAIPath
        {
            set
            {

            }
        }

        [FileName("All", "*.tx")]
        public string PreSpawnAIPath
        {
            set
            {

            }
        }

        public FactionComponent WakeUpFaction
        {
            set
            {

            }
        }

        [Scriptable]
        public WaveComponent.SpawnModeType SpawnMode
        {
            set
            {

            }
        }

        public WaveComponent.SpawnProximityType SpawnProximity
        {
            set
            {
       
            }
        }

        public bool ShouldBeTargetable
        {
            set
            {
         
            }
        }

        public bool IsTagged
        {
            get { return isTagged; }
            set
            {
                isTagged = value;
            }
        }
        bool isTagged;

        public string SpawnName
        {
            set
            {
     
            }
        }

        [Choice("SpawnOverrideID_Values")]
        public string StatOverrideID
        {
            set
            {

            }
        }

        /// <summary>
        /// The co-op preset the descriptor's enemy belongs to.
        /// </summary>
        public string COOPPresetID { get; set; }

        /// <summary>
        /// The entry animation the descriptor's boss plays (BossIntroAnimationComponent): its
        /// morpheme network file and the animation's name.
        /// </summary>
        public EntryAnimationData EntryAnimation { get; set; } = new EntryAnimationData();

        public class EntryAnimationData
        {
            public string File { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// The encounter package the descriptor's pawns come from; the spawn points write it.
        /// </summary>
        internal string encounterPackName;

        /// <summary>
        /// Template of the formation zone a wave makes for the descriptor (WaveComponent), placed
        /// at the descriptor.
        /// </summary>
        [FileName("*.tx", "*.*")]
        public string SpawnFormationZone { set { spawnFormationZone = value; } }
        internal string spawnFormationZone;

        /// <summary>
        /// How the descriptor is enabled at each wave: always, only by hand, or dropped on a roll
        /// below EnablingProcentage (LoopingSpawnerComponent).
        /// </summary>
        public enum WaveSpawnEnablingMethod
        {
            Always,
            Manual,
            RandomWithCap
        }

        /// <summary>
        /// Where the descriptor's pawns appear in the encounter: at a linked spawn point, spread
        /// over the spawn points, or in a formation zone.
        /// </summary>
        public enum WaveSpawnEncounterRelation
        {
            LinkedEncounter,
            MultipleStartPoints,
            MultipleInFormation
        }

        /// <summary>
        /// Descriptors of the same character share it; the looping spawner sizes each group.
        /// </summary>
        public string CharacterIdentifier { get; set; }

        /// <summary>
        /// Descriptors of the same wave share it; the looping spawner spawns one wave group at a time.
        /// </summary>
        public string WaveIdentifier { get; set; }

        public WaveSpawnEnablingMethod EnablingMethod { get; set; }

        /// <summary>
        /// Percentage (0-100) of the rolls that drop a RandomWithCap descriptor.
        /// </summary>
        public int EnablingProcentage { get; set; }

        public WaveSpawnEncounterRelation EncounterRelation { get; set; }

        /// <summary>
        /// The descriptor's share of a wave capped by a maximum number of pawns.
        /// </summary>
        public float CharacterWeight { get; set; } = 1f;

        /// <summary>
        /// How many pawns the descriptor spawns in its wave.
        /// </summary>
        public int SpawnCount { get; set; } = 1;

        /// <summary>
        /// How many instances of the descriptor's character are pooled before the waves start
        /// (the looping spawner gives the first descriptor of a character the group's size).
        /// </summary>
        public int NumberOfEachInstanceToPrePool { get; set; } = 1;

        /// <summary>
        /// Set when the formation of the spawned pawns has to be rebuilt before the next spawn.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public bool SpawnedFormationNeedsRebuild { get; set; }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public SpawnedHeroData SpawnData
        {
            set
            {

            }
        }

        /// <summary>
        /// Browsable(false) keeps these runtime flags out of the property grid.
        /// </summary>
        [Browsable(false)]
        [TemplateIgnore(true)]
        public bool SpawnAnimationCancelled
        {
            set
            {
   
            }
        }

        [Browsable(false)]
        [TemplateIgnore(true)]
        public bool SpawnDelayCancelled
        {
            set
            {
     
            }
        }

        /// <summary>
        /// The setter is private, so only this class assigns the ID.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public int SpawnDescriptorID { get; private set; }

        protected override void OnCreate()
        {
        }

        public override void OnStart()
        {

        }

        public override void OnStop()
        {
  
        }

        private void OnDifficultyChanged(object sender, DifficultyComponent.DifficultyChangedEventArgs e)
        {
  
        }

        protected override void OnTableRefreshed()
        {
      
        }
        private void CreateSpawnData()
        {
  
        }

        /// <summary>
        /// Each WaveSpawnDescriptorFields token is converted and passed to its setter. Unknown
        /// tokens go to SetPropertyTableValue, the only place that uses level.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch ((PropertyTokens.WaveSpawnDescriptorFields)token)
            {
                case PropertyTokens.WaveSpawnDescriptorFields.Lane:
                    this.Lane = ((LaneComponent)(value));
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.Faction:
                    this.Faction = ((FactionComponent)(value));
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.SpawnTeam:
                    this.SpawnTeam = ((string)(value));
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.SpawnAnimation:
                    // Convert.ToInt32 rounds a fractional value to the nearest even integer (2.5
                    // gives 2). Null gives 0.
                    this.SpawnAnimation = Convert.ToInt32(value);
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.SpawnDelay:
                    // Convert.ToSingle narrows a double to float and parses a string with the
                    // current culture. Null gives 0.
                    this.SpawnDelay = Convert.ToSingle(value);
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.WakeUpRange:
                    this.WakeUpRange = Convert.ToSingle(value);
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.WakeUpOnAnyPlayerAction:
                    // Null gives false, and non-zero numbers give true.
                    this.WakeUpOnAnyPlayerAction = Convert.ToBoolean(value);
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.SlowPreSpawnMoveSpeed:
                    this.SlowPreSpawnMoveSpeed = Convert.ToBoolean(value);
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.NodeList:
                    // Casting a reference does not copy it, so the setter receives the caller's
                    // own list instance. Null passes through.
                    this.NodeList = ((List<NeutralPathNodeComponent>)(value));
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.BasicAIPath:
                    this.BasicAIPath = ((string)(value));
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.PreSpawnAIPath:
                    this.PreSpawnAIPath = ((string)(value));
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.WakeUpFaction:
                    this.WakeUpFaction = ((FactionComponent)(value));
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.SpawnMode:
                    // Unboxing to an enum works only for a boxed value of that enum or its
                    // underlying integer type. A boxed value of any other type throws
                    // InvalidCastException, and null throws NullReferenceException.
                    this.SpawnMode = ((WaveComponent.SpawnModeType)(value));
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.SpawnProximity:
                    // The unboxing rules given for SpawnMode apply here too.
                    this.SpawnProximity = ((WaveComponent.SpawnProximityType)(value));
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.ShouldBeTargetable:
                    this.ShouldBeTargetable = Convert.ToBoolean(value);
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.IsTagged:
                    this.IsTagged = Convert.ToBoolean(value);
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.SpawnName:
                    this.SpawnName = ((string)(value));
                    return;
                case PropertyTokens.WaveSpawnDescriptorFields.StatOverrideID:
                    // A plain cast: null stays null, and a non-string value throws
                    // InvalidCastException.
                    this.StatOverrideID = ((string)(value));
                    return;
                default:
                    base.SetFastValue(token, level, value);
                    return;
            }
        }
    }

    /// <summary>
    /// Links a looping spawner's descriptor to another one: each wave, NumberOfPawnLinkedFrom
    /// summons of NumberOfPawnLinkedTo pawns of the linked descriptor's character (Entity), on a
    /// roll below LinkRandomProcentage when UseLinkRandom, and for NumberOfPawnLinkedFromMax
    /// waves when UseLinkMax.
    /// </summary>
    [Component("Gameplay/Encounter/Wave Spawn Descriptor Link", false)]
    internal class WaveSpawnDescriptorLink : Ixtarex.Engine.Component
    {
        public WaveSpawnDescriptor Entity { get; set; }
        public bool UseLinkRandom { get; set; }
        public int LinkRandomProcentage { get; set; }
        public bool UseLinkMax { get; set; }
        public int NumberOfPawnLinkedFromMax { get; set; }
        public int NumberOfPawnLinkedFrom { get; set; }
        public int NumberOfPawnLinkedTo { get; set; } = 1;
    }
}
