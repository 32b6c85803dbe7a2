using System;

namespace Ixtarex.Sequences
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
    public class ScriptableAttribute : Attribute
    {
        /// <summary>
        /// Null when the parameterless constructor is used.
        /// </summary>
        public string Name { get; private set; }

        public ScriptableAttribute() { }
        public ScriptableAttribute(string name) { Name = name; }
    }

    /// <summary>
    /// Attribute used to indicate that a class is a <see cref="Block"/>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SequenceBlockAttribute : Attribute
    {
        /// <summary>
        /// The block name used when saving to XML
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Where should this block appear in the script editor
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Leaves Name and Category null; BlockFactory then uses the type name as the block name.
        /// </summary>
        public SequenceBlockAttribute() { }

        /// <summary>
        /// With only a name, Category stays null. BlockFactory passes that null on, unlike the
        /// empty string it uses when the attribute is absent.
        /// </summary>
        public SequenceBlockAttribute(string name, string category = null)
        {
            Name = name;
            Category = category;
        }
    }

    /// <summary>
    /// Attribute used to indicated that a property in a <see cref="Block"/> is a <see cref="SequenceProperty"/>
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BlockPropertyAttribute : Attribute
    {
        /// <summary>
        /// The name used for serialization
        /// </summary>
        string name;
        /// <summary>
        /// Write-only: the serialization name is kept in a private field and cannot be read back
        /// through this attribute.
        /// </summary>
        public string Name { set { name = value; } }

        /// <summary>
        /// Can the property get a connection.
        /// </summary>
        public bool AllowConnection { get; private set; }

        /// <summary>
        /// Should the property connection be visible or not by default.
        /// </summary>
        public bool DefaultConnectionVisibility { get; private set; }

        /// <summary>
        /// Defaults: no name, no connection allowed, connection visible.
        /// </summary>
        public BlockPropertyAttribute() : this(null) { }

        public BlockPropertyAttribute(string name, bool allowConnection = false, bool defaultConnectionVisibility = true)
        {
            Name = name;
            AllowConnection = allowConnection;
            DefaultConnectionVisibility = defaultConnectionVisibility;
        }
    }

    /// <summary>
    /// Attribute that set information about a <see cref="SequenceProperty"/>
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BlockParameterAttribute : Attribute
    {
        string name;
        public string Name { set { name = value; } }

        /// <summary>
        /// These defaults allow connection and immediate values and hide the connection. This is
        /// the reverse of BlockPropertyAttribute, which defaults to no connection and a visible
        /// one.
        /// </summary>
        bool allowConnection = true;
        public bool AllowConnection { set { allowConnection = value; } }

        bool allowImmediate = true;
        public bool AllowImmediate { set { allowImmediate = value; } }

        bool defaultConnectionVisibility = false;
        public bool DefaultConnectionVisibility { set { defaultConnectionVisibility = value; } }

        public BlockParameterAttribute() { }
        public BlockParameterAttribute(string name) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BlockResultAttribute : Attribute
    {
        public string Name { get; private set; }
        public BlockResultAttribute() { }
        public BlockResultAttribute(string name) { Name = name; }
    }

    /// <summary>
    /// Several entries per method are allowed, each with its own name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple=true)]
    public class BlockEntryAttribute : Attribute
    {
        public string Name { get; private set; }
        public BlockEntryAttribute() { }
        public BlockEntryAttribute(string name) { Name = name; }
    }

    /// <summary>
    /// May be applied more than once; each use carries its own array, which is empty when no names
    /// are given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BlockOutputsAttribute : Attribute
    {
        public string[] OutputNames { get; private set; }
        public BlockOutputsAttribute(params string[] outputNames) { OutputNames = outputNames; }
    }

    /// <summary>
    /// Without AttributeUsage this attribute gets the defaults: any target, one use per member,
    /// inherited.
    /// </summary>
    public class EditableAttribute : Attribute
    {
        public bool ReadOnly { get; private set; }
        public EditableAttribute(bool readOnly = false) { ReadOnly = readOnly; }
    }

    /// <summary>
    /// At most one per assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class DefaultSequenceDomainAttribute : Attribute
    {
        public string Name { get; private set; }
        public DefaultSequenceDomainAttribute(string name) { Name = name; }
    }
}
