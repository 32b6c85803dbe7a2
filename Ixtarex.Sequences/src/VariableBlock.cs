/*
 * Declares a variable in the local, global or script scope and exposes it through Get and Set
 * ports. Init(context) creates the variable if the scope lacks it. The variable's type is the type
 * of a public static member named by valueType, or else the named type, and its value is parsed
 * from the initial value string. The port types are then taken from the stored property. Set
 * writes into the same scope the block was declared in.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Variable", "Value")]
    public class VariableBlock : ValueBlock
    {
        Connection setConnection;
        
        string variableName;
        ClassField valueType;
        string initialValueStr;
        object initialValue = null;
        /// <summary>
        /// Scope selector. In Init(context) the parameter of the same name is the script context,
        /// so the scope is read as this.context.
        /// </summary>
        VariableContext context;

        public VariableBlock()
        {
            Changed += VariableBlock_Changed;
        }

        /// <summary>
        /// Every change re-adds the Get and Set ports.
        /// </summary>
        void VariableBlock_Changed(object sender, EventArgs e)
        {
            Init();
        }

        public override void Init()
        {
            AddDataPort(SequencePropertyType.Output, ConnectionGet = new Connection("Get"));
            AddDataPort(SequencePropertyType.Input, setConnection = new Connection("Set"));
        }

        public override void Init(IScriptContext context)
        {
            // Looked up in the script's local variables; it is used for both the Local and the
            // Script cases.
            AbstractSequenceProperty<object> property = FindScript(context).LocalVariables.GetProperty(variableName);

            // When valueType names a public static field or property, that member's type is used
            // and the member is passed to ParseValue.
            FieldOrPropertyInfo systemInfo = Utility.FindMember(valueType.Value, MemberTypes.Field | MemberTypes.Property).FirstOrDefault(
                    vp => vp.IsPublic && vp.IsStatic);
            Type systemType = systemInfo != null ? systemInfo.FieldOrPropertyType : Utility.FindType(valueType.Value);
                
            AbstractSequenceProperty<object> p;
            switch (this.context)
            {
                case VariableContext.Local:
                    // An existing variable is kept unchanged, so a second block with the same name
                    // reuses the first one's value.
                    if (property == null)
                    {
                        ConnectionGet.DataType =
                            Utility.FindType(valueType);
                        FindScript(context).LocalVariables.Add(variableName, Sequences.SequenceProperty.CreateProperty(variableName,
                            systemType,
                            Sequences.SequenceProperty.ParseValue(systemInfo, initialValueStr)));
                    }
                    break;
                case VariableContext.Global:
                    if (context.GlobalVariables.GetProperty(variableName) == null)
                    {
                        ConnectionGet.DataType =
                            Utility.FindType(valueType);
                        context.GlobalVariables.Add(variableName, Sequences.SequenceProperty.CreateProperty(variableName,
                            systemType,
                            Sequences.SequenceProperty.ParseValue(systemInfo, initialValueStr)));
                        // Global and script variables are parsed after creation; local ones are
                        // not.
                        context.GlobalVariables.GetProperty(variableName).Parse();
                    }
                    break;
                case VariableContext.Script:
                    if (property == null)
                    {
                        if (initialValue != null) Log("Adding script variable {0} with value {1}",
                            variableName, initialValue);
                        else Log("Initial value is null");
                        // The name is taken from the block's Text before '=': "speed = 5" gives
                        // "speed". The setter runs before the later arguments are evaluated, so
                        // the property is created under that name.
                        FindScript(context).LocalVariables.Add(VariableName = Text.Split('=')[0].Trim(),
                            Sequences.SequenceProperty.CreateProperty(variableName,
                            systemType,
                            Sequences.SequenceProperty.ParseValue(systemInfo, initialValueStr)));
                        FindScript(context).LocalVariables.GetProperty(variableName).Parse();
                    }
                    break;
            }

            // The property is read back from the scope, whether it was just created or already
            // existed.
            p = (this.context == VariableContext.Local ? FindScript(context).LocalVariables :
                this.context == VariableContext.Global ? context.GlobalVariables :
                this.context == VariableContext.Script ?
                FindScript(context).LocalVariables : null).GetProperty(variableName);
            // Both ports take the stored property's type, overriding the type set from valueType
            // above.
            ConnectionGet.DataType = setConnection.DataType = p.Type;

            // Parsed with the type named by valueType alone, ignoring any static member.
            initialValue = Sequences.SequenceProperty.ParseValue(Utility.FindType(valueType), initialValueStr);

            Log("SCRIPT BLOCK '" + Text + "' of DType: " + DataType + ", initialValue: " + initialValueStr);
        }

        /// <summary>
        /// Local writes use the script's variables. When those are null, they fall back to
        /// scriptContext.Local(), and if that is null too, to ReadVarsOnly().
        /// </summary>
        public override void Set(IScriptContext scriptContext, object value)
        {
            switch (context)
            {
                case VariableContext.Local:
                    (scriptContext.GetScript().LocalVariables == null ?
                        scriptContext.Local == null ? scriptContext.GetScript().ReadVarsOnly() : scriptContext.Local() : scriptContext.GetScript().LocalVariables)
                        [variableName].SetValue(scriptContext, value);
                    break;
                case VariableContext.Global:
                    scriptContext.GlobalVariables[variableName].SetValue(scriptContext, value);
                    break;
                case VariableContext.Script:
                    (scriptContext.GetScript().LocalVariables == null ?
                        scriptContext.GetScript().ReadVarsOnly() : scriptContext.GetScript().LocalVariables)[variableName].SetValue(scriptContext, value);
                    break;
            }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public Connection ConnectionGet { get; private set; }

        /// <summary>
        /// These setters only store the value. Init(context) has to run again for the changes to
        /// take effect.
        /// </summary>
        [BlockProperty]
        public string VariableName
        { set { if (value != variableName) { variableName = value; } } }
        [BlockProperty]
        public string InitialValue
        { set { if (value != initialValueStr) { initialValueStr = value; } } }
        [BlockProperty]
        public ClassField ValueType
        { set { if (value != valueType) { valueType = value; } } }
        [BlockProperty]
        public VariableContext Context
        { set { if (value != context) { context = value; } } }
    }
}
