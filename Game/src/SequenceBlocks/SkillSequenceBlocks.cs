/*
 * Declares five sequence blocks, each registered by a SequenceBlock attribute with a display name
 * and a category: four under Skills and one under Skills/Waits. Four derive from ActionBlock and
 * override Run, which takes the incoming Connection, the IScriptContext and a RunResult. The
 * custom parameter block derives from ValueBlock and exposes DataType and Text instead. Editable
 * settings are marked BlockProperty, and two of them take their options from a Choice attribute
 * that names a private dictionary property. In the sound block, setting MethodName reads
 * skillSound, so skillSound must hold an instance before that setter runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Game.Util;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    // Switches between custom connections depending on the CharacterType of the associated game object
    [SequenceBlock("CharacterType Switch", "Skills")]
    class SkillCharacterTypeSwitchBlock : ActionBlock
    {
        /// <summary>
        /// Keyed by CharacterType, so each character type can map to at most one outgoing
        /// connection.
        /// </summary>
        private Dictionary<CharacterType, Connection> connectionsByCharacterType;

        /// <summary>
        /// These three connections are created at declaration, so they exist before either Init
        /// overload runs.
        /// </summary>
        private Connection inConnection = new Connection();
        private Connection defaultConnection = new Connection();
        private Connection characterInputConnection = new Connection();

        public event EventTriggeredEventHandler EventTriggered;

        [PlatformAOTOptimization(PreventInlining = true)]
        public SkillCharacterTypeSwitchBlock() { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Init() { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Init(IScriptContext context) { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Run(Connection input, IScriptContext context, RunResult result) { }
    }

    // Wait a certain duration, but abort once the provided validity indicates so.
    [SequenceBlock("Wait and Monitor Validity", "Skills/Waits")]
    class SkillWaitAndMonitorValidityBlock : ActionBlock
    {
        private SkillComponent skill;

        /// <summary>
        /// Each entry ties a game object to a SkillDelayedCall and the IScriptContext it belongs
        /// to. Because this is a list, it can hold several entries at once, including more than one
        /// for the same game object.
        /// </summary>
        private List<Tuple<GameObject, SkillComponent.SkillDelayedCall, IScriptContext>> callsInProgress;

        /// <summary>
        /// Auto-property with a private setter, so only this block can replace the connection and
        /// outside code can only read it. The same holds for the four connection properties that
        /// follow.
        /// </summary>
        [PlatformAOTOptimization(PreventInlining = true)]
        public Connection InConnection { [PlatformAOTOptimization(PreventInlining = true)] private set; [PlatformAOTOptimization(PreventInlining = true)] get; }

        [PlatformAOTOptimization(PreventInlining = true)]
        public Connection DelayOutConnection { [PlatformAOTOptimization(PreventInlining = true)] private set; [PlatformAOTOptimization(PreventInlining = true)] get; }

        [PlatformAOTOptimization(PreventInlining = true)]
        public Connection InvalidOutConnection { [PlatformAOTOptimization(PreventInlining = true)] private set; [PlatformAOTOptimization(PreventInlining = true)] get; }

        [PlatformAOTOptimization(PreventInlining = true)]
        public Connection InMonitorValidityConnection { [PlatformAOTOptimization(PreventInlining = true)] private set; [PlatformAOTOptimization(PreventInlining = true)] get; }

        [PlatformAOTOptimization(PreventInlining = true)]
        public Connection OutMonitorValidityConnection { [PlatformAOTOptimization(PreventInlining = true)] private set; [PlatformAOTOptimization(PreventInlining = true)] get; }

        private SequenceProperty<float> timeProperty;

        public event EventTriggeredEventHandler EventTriggered;

        [PlatformAOTOptimization(PreventInlining = true)]
        public SkillWaitAndMonitorValidityBlock() { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Init(IScriptContext context) { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Run(Connection input, IScriptContext context, RunResult result) { }

        /// <summary>
        /// The signature matches EventHandler, so this method can be subscribed to any event of
        /// that delegate type that carries plain EventArgs.
        /// </summary>
        [PlatformAOTOptimization(PreventInlining = true)]
        private void OnValidityChanged(object sender, EventArgs e) { }

        /// <summary>
        /// Takes the monitored IValidity as its only argument; neither a game object nor a context
        /// is passed in.
        /// </summary>
        [PlatformAOTOptimization(PreventInlining = true)]
        private void OnDelayExpired(IValidity monitoredValidity) { }

        /// <summary>
        /// Takes a game object and its context, the same pair that sits in the first and third
        /// slots of each callsInProgress entry.
        /// </summary>
        [PlatformAOTOptimization(PreventInlining = true)]
        private void TriggerInvalidConnection(GameObject gameObject, IScriptContext context) { }
    }

    // A custom parameter block, reflecting SkillCustomParametersComponent data.
    [SequenceBlock("Custom Parameter", "Skills")]
    class SkillCustomParameterBlock : ValueBlock
    {
        /// <summary>
        /// Declared as System.String, which is the same type as the string keyword used elsewhere
        /// in this file.
        /// </summary>
        private String parameterName;

        /// <summary>
        /// Get-only auto-property with no initializer, so it can be assigned only in a constructor.
        /// The Choice attribute on ParameterType refers to it by this exact name, so a rename must
        /// be made in both places.
        /// </summary>
        private Dictionary<string, object> ParameterType_Values
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            get;
        }

        /// <summary>
        /// There is no getter, so outside code can set this value but cannot read it back through
        /// the property.
        /// </summary>
        [BlockProperty]
        public string ParameterName
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            set { }
        }

        [BlockProperty]
        [Choice("ParameterType_Values")]
        public string ParameterType
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            set
            {
                // Runs on every assignment, including one that repeats the current type. The
                // setter does not store the assigned value itself.
                ConvertParameterValue();

            }
        }

        /// <summary>
        /// Holds a System.Type, kept apart from the ParameterType property, which only takes a
        /// string.
        /// </summary>
        private Type parameterType;

        /// <summary>
        /// Get-only auto-property, so it can be assigned only in a constructor.
        /// </summary>
        public override Type DataType { [PlatformAOTOptimization(PreventInlining = true)] get; }

        private SkillCustomParametersComponent.CustomParameter parameter;

        [PlatformAOTOptimization(PreventInlining = true)]
        public SkillCustomParameterBlock() { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Init(IScriptContext context) { }

        /// <summary>
        /// Typed as object, so any value type stored here is boxed.
        /// </summary>
        private object convertedParameterValue;
        
        /// <summary>
        /// Get-only auto-property, so it can be assigned only in a constructor.
        /// </summary>
        public override string Text { [PlatformAOTOptimization(PreventInlining = true)] get; }

        [PlatformAOTOptimization(PreventInlining = true)]
        private void ConvertParameterValue() { }
    }

    [SequenceBlock("Random switch", "Skills")]
    public class SkillRandomSwitchBlock : ActionBlock
    {
        private SkillComponent skill;
        private int count;
        /// <summary>
        /// Has the same delegate type as the CountChanged event, whose add and remove accessors are
        /// written out explicitly below.
        /// </summary>
        private EventHandler<EventArgs> skillRandomSwitchBlockCountChanged;

        private Connection inConnection = new Connection();
        /// <summary>
        /// Held as an IEnumerable, so it may be a lazy query that is evaluated again each time it
        /// is enumerated.
        /// </summary>
        private IEnumerable<Connection> outConnections;

        [PlatformAOTOptimization(PreventInlining = true)]
        public SkillRandomSwitchBlock() { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Init(IScriptContext context) { }

        [PlatformAOTOptimization(PreventInlining = true)]
        private void RandomSwitchBlock_Changed(object sender, EventArgs e) { }

        [PlatformAOTOptimization(PreventInlining = true)]
        protected virtual void OnCountChanged() { }

        /// <summary>
        /// Set-only from outside; no getter exists to read the count back through this property.
        /// </summary>
        [BlockProperty]
        public int Count
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            set { }
        }

        /// <summary>
        /// Explicit add and remove accessors take the place of the compiler-generated field-like
        /// event storage.
        /// </summary>
        public event EventHandler<EventArgs> CountChanged
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            add { }

            [PlatformAOTOptimization(PreventInlining = true)]
            remove { }
        }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Init() { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Run(Connection input, IScriptContext context, RunResult result) { }
    }

    // This block calls a method on the underlying skill's SkillSoundComponent if present.
    [SequenceBlock("Sound", "Skills")]
    class SkillSoundMethodBlock : ActionBlock
    {
        Dictionary<string, object> methodDefaultValues;
        private Connection inConnection = new Connection();
        private Connection outConnection = new Connection();

        private string methodName;

        /// <summary>
        /// The Choice attribute on MethodName refers to this property by its exact name, so a
        /// rename must be made in both places.
        /// </summary>
        private Dictionary<string, object> MethodName_Values
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            get;
        }

        [BlockProperty]
        [Choice("MethodName_Values")]
        public string MethodName
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            set
            {
                methodName = value;

                // Looks the method up on the runtime type of skillSound rather than on the
                // declared SkillSoundComponent type, so public methods of a derived type are found
                // too. Type.GetMethod(string) searches public members only.
                method = skillSound.GetType().GetMethod(methodName);

                // Where is deferred, so the filter runs again each time parameterConnections is
                // enumerated and picks up later changes to the inputs. Only an input named exactly
                // "Sound Name" is excluded, and the string comparison is case-sensitive.
                parameterConnections = ValueBlockInputs()
                    .Where(value => value.Name != "Sound Name");
                // Counts every declared parameter of the chosen method. For example, a method
                // taking (string, float) gives 2, whatever number of inputs remain after the
                // filter above.
                numParametersMethodCalled = method.GetParameters().Count();
            }
        }

        private string soundName;

        /// <summary>
        /// Set-only from outside; no getter exists to read the sound name back through this
        /// property.
        /// </summary>
        [BlockProperty]
        public string SoundName
        {
            [PlatformAOTOptimization(PreventInlining = true)]
            set { }
        }

        private MethodInfo method;
        private IEnumerable<Connection> parameterConnections;

        private int numParametersMethodCalled;

        /// <summary>
        /// Get-only auto-property, so it can be assigned only in a constructor.
        /// </summary>
        public override string Text { [PlatformAOTOptimization(PreventInlining = true)] get; }

        private SkillSoundComponent skillSound;

        [PlatformAOTOptimization(PreventInlining = true)]
        public SkillSoundMethodBlock() { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Init() { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Init(IScriptContext context) { }

        [PlatformAOTOptimization(PreventInlining = true)]
        public override void Run(Connection input, IScriptContext context, RunResult result) { }

        /// <summary>
        /// The EventHandler signature lets this method subscribe to change events that carry plain
        /// EventArgs.
        /// </summary>
        [PlatformAOTOptimization(PreventInlining = true)]
        private void SkillSoundMethodBlock_Changed(object sender, EventArgs e) { }
    }
}
