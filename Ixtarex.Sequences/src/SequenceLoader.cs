/*
 * Turns sequence XML into a Sequence graph, and can also fold a state block's sub-state machine
 * into that block. Load parses the stream, picks the Sequence element, registers block factories,
 * and hands the element to a fresh loader. That loader's Read builds every block first, then every
 * link, then the entry and exit states; links, states and link styles all look blocks up in
 * blockIds, which is filled while blocks are read. ConvertStateToSequence rewrites an existing
 * state in place: it moves the referenced machine's blocks, ports and links into it and routes
 * exits through the block named "$eventbool$".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Each instance serves a single Read: its fields hold that read's sequence and id map.
    /// </summary>
    public class SequenceLoader
    {
        /// <summary>
        /// Static, so every load in the process shares one file manager, created the first time
        /// SequenceFileManager is read.
        /// </summary>
        static ISequenceFileManager sequenceFileManager;

        #region Fields

        /// <summary>
        /// Per-load options; Load sets LoadStyles from its argument, and Read checks it once per
        /// block and once per link.
        /// </summary>
        bool loadStyles, loadBlockSerialHints, loadLinkSerialHints;

        bool convertStateMachineToSequence;

        /// <summary>
        /// The path given to Load; it is passed to the new Sequence and put into every error
        /// message that Read and FindConnection throw.
        /// </summary>
        string filePath;

        /// <summary>
        /// Maps each block's Id attribute to its block, filled by Read in file order. Links,
        /// FindState and CreateDefaultLinkStyle resolve block ids only through this map.
        /// </summary>
        Dictionary<string, Block> blockIds;

        /// <summary>
        /// The sequence Read builds and returns; each Read makes a new one.
        /// </summary>
        Sequence sequence;

        List<ConstantBlock> constantBlocksList;
        List<EventBlock> eventBlocksList;
        List<StateBlock> addedNodesList;

        public static string SEQUENCE_COMPONENT_TXT;
        public static string STATE_MACHINE_LAYER_TXT;
        public static string SUB_STATE_MACHINE_GENERATED_SUFFIX;

        #endregion

        #region Init and dispose

        /// <summary>
        /// Private, so loaders come only from Load, which sets FilePath and LoadStyles through an
        /// object initializer before calling Read.
        /// </summary>
        SequenceLoader()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Opens the files sequences are read from; plain files unless another manager is set.
        /// </summary>
        public static ISequenceFileManager SequenceFileManager
        {
            // Created on first access with the plain file manager and kept in the static field for
            // every later load.
            get { return sequenceFileManager ?? (sequenceFileManager = new SequenceFileManager()); }
        }

        public bool LoadBlockSerialHints
        {
            get { return loadBlockSerialHints; }
            private set { loadBlockSerialHints = value; }
        }

        public bool LoadLinkSerialHints
        {
            get { return loadLinkSerialHints; }
            private set { loadLinkSerialHints = value; }
        }

        /// <summary>
        /// Given by Load's loadStyles argument; it is false unless the caller asks for styles.
        /// </summary>
        public bool LoadStyles
        {
            get { return loadStyles; }
            private set { loadStyles = value; }
        }

        public bool ConvertStateMachineToSequence
        {
            get { return convertStateMachineToSequence; }
            private set { convertStateMachineToSequence = value; }
        }

        /// <summary>
        /// The name used in error messages; through LoadSequence it is the same path the stream was
        /// opened from.
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            private set { filePath = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the sequence of a file.
        /// </summary>
        public static Sequence LoadSequence(string path)
        {
            // A null name takes the root Sequence element itself or, under any other root, its
            // first Sequence child.
            return LoadSequence(path, null);
        }

        /// <summary>
        /// Loads the sequence called <paramref name="name"/> from a file holding several; a null
        /// name takes the file's first sequence.
        /// </summary>
        public static Sequence LoadSequence(string file, string name)
        {
            // The stream is disposed when Load returns or throws; XDocument.Load has read all of
            // it by then.
            using (Stream stream = SequenceFileManager.GetFileStreamRead(file))
            {
                return Load(stream, file, name);
            }
        }

        /// <summary>
        /// Reads a sequence file:
        /// <code>
        /// &lt;Sequence Name="…" EntryState="block id" ExitState="block id"&gt;
        ///   &lt;Block Id="1" Type="Set variable" Name="…"&gt;&lt;Property Name="…" Value="…"/&gt;&lt;/Block&gt;
        ///   &lt;Link Id="…" OriginBlockId="1" OriginConnectionId="Out" DestinationBlockId="2" DestinationConnectionId="In" Priority="0" Text="…"/&gt;
        /// &lt;/Sequence&gt;
        /// </code>
        /// Several sequences may stand under one &lt;Sequences&gt; root. Block types are the names
        /// the <see cref="SequenceBlockAttribute"/>s give ("Category/Name" tells apart blocks
        /// sharing a name); property values are read with the property's type.
        /// </summary>
        public static Sequence Load(Stream stream, string filePath, string name = null, bool loadStyles = false)
        {
            // Parses the whole stream at once; malformed XML throws XmlException before any block
            // is made.
            XElement root = XDocument.Load(stream).Root;
            // Only direct children of the root are searched. Example: under a <Sequences> root
            // with children named "A" and "B", the name "B" picks B and a null name picks A.
            XElement element = root.Name.LocalName == "Sequence" ? root
                : root.Elements("Sequence").FirstOrDefault(e => name == null || (string)e.Attribute("Name") == name);

            // When the root is itself a Sequence and a name was asked for, the load fails only if
            // the root's Name differs; a root with no Name attribute is accepted for any requested
            // name. Example: root Name="Main" with the request "Other" throws.
            if (element == null || (name != null && element == root && (string)root.Attribute("Name") != null && (string)root.Attribute("Name") != name))
                throw new SequenceException(string.Format("No sequence {0} in {1}", name, filePath));

            // Runs on every call and covers every assembly loaded in the app domain, so block
            // types from assemblies loaded since an earlier load can be found by BlockFactory.Find
            // in Read.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                BlockFactory.CreateAssemblyFactories(assembly);
            }

            // A fresh loader per call keeps one load's id map and sequence apart from any other's.
            var loader = new SequenceLoader { FilePath = filePath, LoadStyles = loadStyles };
            return loader.Read(element);
        }

        Sequence Read(XElement element)
        {
            // Both are replaced at the start of each Read, so nothing from an earlier read leaks
            // in.
            sequence = new Sequence(filePath);
            blockIds = new Dictionary<string, Block>();

            // All blocks are read before any link, so a link may name blocks that appear later in
            // the file.
            foreach (XElement blockElement in element.Elements("Block"))
            {
                string type = (string)blockElement.Attribute("Type");
                // A type name with no factory stops the whole load with a SequenceException naming
                // the file and the type.
                BlockFactory factory = BlockFactory.Find(type);

                if (factory == null)
                    throw new SequenceException(string.Format("{0}: unknown block type {1}", filePath, type));

                // The factory makes a fresh block; its Id is null when the Id attribute is
                // missing.
                Block block = factory.Create();
                block.Id = (string)blockElement.Attribute("Id");

                // Without a Name attribute the block keeps whatever name the factory gave it.
                if (blockElement.Attribute("Name") != null)
                    block.Name = (string)blockElement.Attribute("Name");

                // Class properties are set before the block is added (its Init may read them); the
                // sequence properties its Init declares (the ports' values) after.
                var sequenceProperties = new List<XElement>();

                // A Property element gives its value in a Value attribute or, lacking one, as
                // element text. SetBlockProperty takes it when the block has a matching
                // [BlockProperty]; otherwise it is kept until after AddBlock.
                foreach (XElement property in blockElement.Elements("Property"))
                {
                    if (!SetBlockProperty(block, (string)property.Attribute("Name"), (string)property.Attribute("Value") ?? property.Value))
                        sequenceProperties.Add(property);
                }

                sequence.AddBlock(block);
                // A later block with the same Id replaces the earlier one in the map, so links and
                // states then reach the later block. A block with no Id makes this indexer throw
                // ArgumentNullException.
                blockIds[block.Id] = block;

                foreach (XElement property in sequenceProperties)
                {
                    string propertyName = (string)property.Attribute("Name");
                    // Looked up by name among the properties the block has once it has been added.
                    SequenceProperty sequenceProperty = block.GetBlockProperty(propertyName);

                    // A name that matches neither a class property nor a sequence property stops
                    // the load.
                    if (sequenceProperty == null)
                        throw new SequenceException(string.Format("{0}: block {1} has no property {2}", filePath, block.Id, propertyName));

                    // Parsed with the property's own type in the invariant culture, so "1.5" reads
                    // as one and a half for a float property on any machine. Setting Value sets
                    // the immediate value, stops the property reading through its port, and raises
                    // Changed.
                    sequenceProperty.Value = SequenceProperty.ParseValue(sequenceProperty.PropertyType, (string)property.Attribute("Value") ?? property.Value);
                }

                // Each block is styled as soon as it has been added and its properties set.
                if (LoadStyles)
                    CreateDefaultBlockStyle(block);
            }

            // The Id, Priority and Text attributes are optional; the four block and port ids are
            // not.
            foreach (XElement linkElement in element.Elements("Link"))
            {
                // The origin is looked for among the block's outgoing ports and the destination
                // among its incoming ones. An unknown block id throws, while a missing port is
                // created.
                Connection source = FindConnection((string)linkElement.Attribute("OriginBlockId"), (string)linkElement.Attribute("OriginConnectionId"), ConnectionType.FlowOutput);
                Connection target = FindConnection((string)linkElement.Attribute("DestinationBlockId"), (string)linkElement.Attribute("DestinationConnectionId"), ConnectionType.FlowInput);

                var link = new Link(source, target);

                if (linkElement.Attribute("Id") != null)
                    link.Id = (string)linkElement.Attribute("Id");
                // The int conversion throws FormatException when Priority is not an integer, which
                // ends the load.
                if (linkElement.Attribute("Priority") != null)
                    link.Priority = (int)linkElement.Attribute("Priority");
                if (linkElement.Attribute("Text") != null)
                    link.Text = (string)linkElement.Attribute("Text");

                // The link joins the sequence whether or not styles are on; styling only attaches
                // a LinkStyle.
                sequence.AddLink(link);

                if (LoadStyles)
                    CreateDefaultLinkStyle(link);
            }

            // A missing attribute, an unknown id, or a block that is not a StateBlock leaves the
            // entry or exit state null instead of throwing.
            sequence.EntryState = FindState((string)element.Attribute("EntryState"));
            sequence.ExitState = FindState((string)element.Attribute("ExitState"));

            return sequence;
        }

        /// <summary>
        /// A port the block does not have yet (one its Init(context) adds) is added now with the
        /// given type; the block's own port of that name later takes over its links.
        /// </summary>
        Connection FindConnection(string blockId, string connectionId, ConnectionType type)
        {
            Block block;

            // A null id from a missing attribute and an id that no block in the file has both
            // throw, naming the file and the id.
            if (blockId == null || !blockIds.TryGetValue(blockId, out block))
                throw new SequenceException(string.Format("{0}: a link names the unknown block {1}", filePath, blockId));

            // Only FlowInput counts as the incoming side; Read asks with FlowInput for
            // destinations and FlowOutput for origins.
            bool incoming = type == ConnectionType.FlowInput;
            // Example: a link into port "In" of a block that lacks one adds a new Connection named
            // "In" as a FlowInput and returns it.
            return block.FindConnectionByName(connectionId, incoming) ?? block.AddPort(new Connection(connectionId), type);
        }

        StateBlock FindState(string blockId)
        {
            Block block;
            // The as cast yields null for a block of another type, so an id naming a non-state
            // block counts as no state.
            return blockId != null && blockIds.TryGetValue(blockId, out block) ? block as StateBlock : null;
        }

        /// <summary>
        /// Sets a [BlockProperty] of the block from its text; false when the block has none of that name.
        /// </summary>
        bool SetBlockProperty(Block block, string propertyName, string text)
        {
            // Only writable public instance properties carrying BlockPropertyAttribute (inherited
            // included) qualify. The name must match exactly, case included, and the first match
            // wins.
            var property = block.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .FirstOrDefault(p => p.Name == propertyName && p.CanWrite && p.IsDefined(typeof(BlockPropertyAttribute), true));

            // False tells Read to try the block's sequence properties after AddBlock.
            if (property == null)
                return false;

            // Exceptions ParseValue throws for bad text are not caught here, so they end the load.
            property.SetValue(block, SequenceProperty.ParseValue(property.PropertyType, text));
            return true;
        }

        /// <summary>
        /// Picks a fixed background color and layer from the block type: State 1, Event 2, Action
        /// 3, Value 4. A None block gets a BlockStyle with its default values.
        /// </summary>
        void CreateDefaultBlockStyle(Block block, bool setStateMachineLayer = true)
        {
            var style = new BlockStyle();

            switch (block.Type)
            {
                case BlockType.Event:
                    style.BackgroundColor = 0xFF800000;
                    style.Layer = 2;
                    break;
                case BlockType.Action:
                    style.BackgroundColor = 0xFF008000;
                    style.Layer = 3;
                    break;
                case BlockType.Value:
                    style.BackgroundColor = 0xFF808000;
                    style.Layer = 4;
                    break;
                case BlockType.State:
                    style.BackgroundColor = 0xFF000080;
                    style.Layer = 1;
                    break;
            }

            block.Style = style;

            if (setStateMachineLayer)
            {
                block.FindPropertyValueByName(ref style.Layer);
            }
        }

        /// <summary>
        /// A styled block is drawn with as many rows as it has shown ports on its fuller side.
        /// </summary>
        void UpdateBlockSizeData(Block block)
        {
            // Blocks without a style are left untouched.
            if (block.Style != null)
            {
                var shown = block.ConnectionsList.Where(c => !c.Hidden).ToList();
                // Example: three visible incoming ports and one visible outgoing port give Rows =
                // 3.
                block.Style.Rows = System.Math.Max(shown.Count(c => c.IsIncoming), shown.Count(c => !c.IsIncoming));
            }
        }

        void CreateDefaultLinkStyle(Link link)
        {
            // Both blocks are looked up by the link's ids in blockIds; an id not read in this load
            // throws KeyNotFoundException.
            var origin = blockIds[link.OriginBlockId];
            var destination = blockIds[link.DestinationBlockId];

            // An existing style is kept and only its fields are overwritten.
            var style = link.Style ?? (link.Style = new LinkStyle());

            // Ports are matched by Id on each block. The destination port's color decides the text
            // color, and the origin port's color becomes the line color.
            var originConnection = origin.ConnectionsList.FirstOrDefault(e => e.Id == link.OriginConnectionId);
            var destinationConnection = destination.ConnectionsList.FirstOrDefault(e => e.Id == link.DestinationConnectionId);

            var connectionColor = ~(Color)destinationConnection.Color;

            // Text is 0xFFFFFFFF when the R channel of ~ applied to the destination port's color
            // is above 128, otherwise 0xFF000000. Example: an R of 200 gives 0xFFFFFFFF; an R of
            // exactly 128 gives 0xFF000000.
            if (connectionColor.R > 128)
                style.TextColor = 0xFFFFFFFF;
            else
                style.TextColor = 0xFF000000;

            style.Color = originConnection.Color;
            style.DirtyDestinationLabel = true;

            // Layer 1 when the destination port's Info.IsOr is set; otherwise 2 when the
            // destination block's Info.IsLocal is set; otherwise the layer is left as it was.
            if (link.Destination.Info.IsOr)
            {
                link.Style.Layer = 1;
            }
            else if (destination.Info.IsLocal)
            {
                link.Style.Layer = 2;
            }
        }

        /// <summary>
        /// Folds a state block's content into the block itself. A state with a SubSequence is
        /// handed to its own ConvertToSequence under a dotted name. Otherwise the state's
        /// StateMachineReference is expanded, and its value variables are renamed per state. Its
        /// blocks, ports and links then move into the state, exits are routed to the "$eventbool$"
        /// block, any escape border becomes compare logic, and the state drops every reference to
        /// the sub-state machine.
        /// </summary>
        void ConvertStateToSequence(Sequence sequence, StateBlock state, IScriptContext context, string parentState = "")
        {
            if (state.SubSequence != null)
            {
                // Example: parentState "Combat" and SubSequence "Melee" give "Combat.Melee"; with
                // the default empty parentState the name is "Melee" alone.
                var prefix = parentState != "" ? parentState + "." : parentState;
                state.ConvertToSequence(context, prefix + state.SubSequence);
            }
            else
            {
                // Example: instance "Hero", state "Idle" and value "speed" give
                // "_Hero_Idle_speed". Values sharing a name in different states or instances
                // therefore stay apart once they are merged into one state.
                Func<string, string> statePrefix = (valueName) =>
                {
                    return "_" + state.Instance.Value + "_" + state.StateName + "_" + valueName;
                };

                // The as cast gives null for any other kind of machine, and the next call needs a
                // reference.
                StateMachineReference stateMachine = state.StateMachine as StateMachineReference;

                // Expanded under the same parentState before any of its states or blocks are read.
                stateMachine.ExpandStateMachineReference(context, parentState: parentState);

                // Only the first Event variable not yet registered from the context is switched
                // on; any others are left as they are.
                var eventFromContext = state.VariablesList.FirstOrDefault(e => e.Type == BlockType.Event && !e.RegisterFromContext);
                if (eventFromContext != null)
                    eventFromContext.RegisterFromContext = true;

                // Find a default state
                string defaultState = stateMachine.DefaultState.RemoveFromStart("$");

                // The converted state takes the default state's name, since the default state's
                // content is merged into this very block.
                state.convertStateName = defaultState;

                // Remove not usefull link from the state machine
                Predicate<Link> limitDefaultPredicate = (Link link) =>
                {
                    // Returning true means RemoveAll drops the link; each early false keeps it.
                    var originBlock = link.OriginConnection.Owner;
                    var destinationBlock = link.DestinationConnection.Owner;

                    // no exit or entry of the sub-block alone!
                    if (link.OriginConnection.Name.StartsWith("$") && link.DestinationConnection.Name.StartsWith("$")
                    || link.OriginConnection.Type == ConnectionType.FlowInput
                    || link.OriginConnection.Type == ConnectionType.Parameter
                    || link.OriginConnection.Type == ConnectionType.Instance)
                        return false;

                    // search the default state input entry
                    // no incoming or outgoing link can operate on the entry of a default block!
                    if (originBlock.Name.EndsWith("$" + defaultState)
                    || destinationBlock.Name.EndsWith("$" + defaultState))
                        return false;

                    // search all entry that enable a limit to be processed
                    if (link.DestinationConnection.Name == "$limitstate$"
                    || link.DestinationConnection.Name == "$limitentermsgstate$"
                    || link.DestinationConnection.Name == "$limitexitmsgstate$"
                    || link.DestinationConnection.Name == "$limitentersubstatemachinestate$"
                    || link.DestinationConnection.Name == "$limitexitsubstatemachinestate$")
                        return false;

                    return true;
                };

                // Keeps five kinds of link: links between two "$" ports, links leaving a
                // FlowInput, Parameter or Instance port, links touching a block whose name ends in
                // "$" plus the default state, and links into the five limit ports. Every other
                // link of the state is removed before merging.
                state.LinksList.RemoveAll(limitDefaultPredicate);

                // Found lazily as the machine's block named "$eventbool$". Exit links are
                // redirected to it and Node3 and EntityNode blocks are fed from it, so it must be
                // found before those steps run.
                Block eventBool = null;

                // Every state first gets its own name as its converted name; only the default
                // state is then tied to the outer block's id.
                foreach (var stateBlock in stateMachine.StatesList)
                {
                    stateBlock.convertStateName = stateBlock.StateName;
                }

                // OrderBy puts false before true and keeps the original order among equal keys, so
                // the default state and non-state entries are handled before the other states.
                foreach (var stateBlock in stateMachine.StatesList.OrderBy(e => e.IsState && e.StateName != defaultState))
                {
                    // Reuse default state if its a state
                    if (stateBlock.IsState && stateBlock.StateName == defaultState)
                    {
                        // The default state takes the outer state's id, so its merged content
                        // lands on the block being converted.
                        stateBlock.convertBlockId = state.Id;
                    }

                    // flatten nested state machine
                    if (stateBlock.StateMachine != null && stateBlock.StateMachine is StateMachineSequence)
                    {
                        // A nested StateMachineSequence passes this state's converted id to all of
                        // its own blocks and to the non-state blocks of the current machine.
                        foreach (var block in stateBlock.StateMachine.StateMachine.BlocksList)
                        {
                            block.convertBlockId = stateBlock.convertBlockId;
                        }

                        foreach (var block in stateMachine.BlocksList.Where(e=>e.Type != BlockType.State))
                        {
                            block.convertBlockId = stateBlock.convertBlockId;
                        }
                    }

                    // Snapshot of the state's links, taken again after Step 1 changes the machine.
                    var links = stateBlock.LinksList.ToArray();

                    #region Step 1

                    // Create a constant to receive the current stateName, then produce a bool to remain in this state
                    if ((stateBlock.IsState || stateBlock.IsPortal) && stateBlock != stateMachine.EntryBlock && links.FirstOrDefault(e => e.OriginConnection.Name == "$output$" && e.OriginConnection.Owner is FlowOperatorBlock) == null && stateBlock.ConnectionsList.FirstOrDefault(e => e.Name == "$remain$") == null)
                    {
                        // create "is current state" block
                        var constant = new ConstantBlock();

                        // Builds the test for staying in this state. A constant holding the state
                        // name and a block reading the owner machine's "State" feed an EQUAL
                        // operator, and its result drives a new "$remain$" Result port. This runs
                        // only for states and portals other than the entry block that lack that
                        // port and have no link from a FlowOperatorBlock "$output$" port, so a
                        // second pass adds nothing.
                        stateMachine.AddBlock(constant);

                        (constant.Value as StringProperty).Value = stateBlock.StateName;

                        var ScriptCurrentState = new ScriptPropertyBlock();

                        // Reads the string property "State" of the owner's state machine, taken as
                        // a PropertyBlock whose owner becomes this block.
                        ScriptCurrentState.PropertyValue = context.GetScriptOwner().GetStateMachine() as PropertyBlock;
                        ScriptCurrentState.PropertyName = "State";
                        ScriptCurrentState.PropertyType = typeof(string);

                        (ScriptCurrentState.State.GetStateMachine() as PropertyBlock).Owner = ScriptCurrentState;

                        stateMachine.AddBlock(ScriptCurrentState);

                        var OperatorEqual = FlowOperatorBlock.CreateOperatorBlock(FlowOperatorBlock.EQUAL);

                        stateMachine.AddBlock(OperatorEqual);

                        // Each link is added to the machine first and then given its ends by block
                        // id and port id.
                        var link = new Link();

                        stateMachine.AddLink(link);

                        // The constant's first port feeds the operator's first Value sub-block;
                        // the current state feeds its last one.
                        link.OriginBlockId = constant.Id;
                        link.OriginConnectionId = constant.ConnectionsList[0].Id;
                        link.DestinationBlockId = OperatorEqual.BlocksList.First(e => e.Type == BlockType.Value).Id;
                        link.DestinationConnectionId = OperatorEqual.BlocksList.First(e => e.Type == BlockType.Value).ConnectionsList[0].Id;

                        link = new Link();

                        stateMachine.AddLink(link);

                        link.OriginBlockId = ScriptCurrentState.Id;
                        link.OriginConnectionId = ScriptCurrentState.ConnectionsList[0].Id;
                        link.DestinationBlockId = OperatorEqual.BlocksList.LastOrDefault(e => e.Type == BlockType.Value).Id;
                        link.DestinationConnectionId = OperatorEqual.BlocksList.LastOrDefault(e => e.Type == BlockType.Value).ConnectionsList[0].Id;

                        // Appended last, so ConnectionsList.Last() below is this port.
                        stateBlock.ConnectionsList.Add(new Connection { Name = "$remain$", Type = ConnectionType.Result });

                        link = new Link();

                        stateMachine.AddLink(link);

                        // The operator's first Result port drives "$remain$".
                        link.OriginBlockId = OperatorEqual.Id;
                        link.OriginConnectionId = OperatorEqual.ConnectionsList.First(e => e.Type == ConnectionType.Result).Id;
                        link.DestinationBlockId = stateBlock.Id;
                        link.DestinationConnectionId = stateBlock.ConnectionsList.Last().Id;

                        links = stateBlock.LinksList.ToArray();
                    }

                    #endregion

                    // Blocks that are neither states nor portals lose every "$" port together with
                    // the links on it, deleted through the outer state.
                    if (!stateBlock.IsState && !stateBlock.IsPortal)
                    {
                        var connectionToDestroy = stateBlock.ConnectionsList.Where(e => e.Name.StartsWith("$")).ToArray();

                        foreach (var connection in connectionToDestroy)
                        {
                            foreach (var link in stateBlock.LinksList.Where(e => e.OriginConnection == connection || e.DestinationConnection == connection).ToArray())
                            {
                                state.DeleteChildLink(link);
                            }

                            stateBlock.ConnectionsList.Remove(connection);
                        }
                    }

                    // Works through a copy, since matching ports are removed from ConnectionsList
                    // inside the loop.
                    var connectionsList = stateBlock.ConnectionsList.ToList();

                    while (connectionsList.Count > 0)
                    {
                        var connection = connectionsList[0];
                        connectionsList.RemoveAt(0);

                        // A port is removed when its name starts with "$", or, for a state other
                        // than the entry block, when no link in the snapshot touches it. Its links
                        // in the snapshot are deleted first.
                        if (connection.Name.StartsWith("$") || (stateBlock.IsState && stateBlock != stateMachine.EntryBlock
                            && links.FirstOrDefault(e => e.OriginConnection == connection || e.DestinationConnection == connection) == null))
                        {
                            foreach (var link in links.Where(e => e.OriginConnection == connection || e.DestinationConnection == connection).ToArray())
                            {
                                state.DeleteChildLink(link);
                            }

                            stateBlock.ConnectionsList.Remove(connection);
                        }
                    }

                    // Prefix all state's value name
                    foreach (var property in stateBlock.VariablesList.Where(e=>e.Type == BlockType.Value))
                    {
                        // Value variables take the per-state name and lose their instance; the
                        // first one also triggers the lookup of "$eventbool$".
                        property.Name = statePrefix(property.Name);
                        property.Instance = null;

                        if (eventBool == null)
                            eventBool = stateMachine.BlocksList.FirstOrDefault(e => e.Name == "$eventbool$");
                    }

                    // to correctly manage sub sub state machine, this code must be done before moving block to its parent
                    foreach (var stat in stateBlock.StateMachine.StateMachine.StatesList.Where(e=>e.Type != BlockType.State && e.Type != BlockType.None))
                    {
                        // Rename block
                        if (stat.Info != null && stat.Info.IsScreen)
                        {
                            // For screen blocks, each scene id or scene name property bound to a
                            // port gets that port renamed with the state name in front, and the
                            // port is added to the outer state.
                            stat.PropertiesList.Where(e => e.PropertyType == typeof(SceneIdProperty) || e.PropertyType == typeof(SceneNameProperty)).ToList().ForEach(e =>
                            {
                                if (e.Connection != null)
                                {
                                    e.Connection.Name = stateBlock.StateName + "_" + e.Connection.Name;

                                    int first = -1;

                                    do
                                    {
                                        // Any outer port already bearing the new name gets "_x"
                                        // appended, repeated until the name is free. Example: an
                                        // existing "Idle_scene" becomes "Idle_scene_x" and the new
                                        // port is added as "Idle_scene".
                                        first = state.ConnectionsList.FindIndex(e2 => e2.Name == e.Connection.Name);

                                        if (first != -1)
                                        {
                                            state.ConnectionsList[first].Name += "_x";
                                        }
                                    } while (first != -1);

                                    state.ConnectionsList.Add(e.Connection);
                                }
                            });
                        }
                    }

                    // Move block to actual statemachine parent
                    foreach (var block in stateBlock.StateMachine.StateMachine.BlocksList.Where(e=>e.Type != BlockType.State && e.Type != BlockType.None))
                    {
                        // Action blocks other than names ending in "Node", FlowOperatorBlock and
                        // AndBlock are replaced by a new ActionBlock with renamed ports. All other
                        // non-state blocks move into the outer state as they are.
                        if (block.Type == BlockType.Action && !block.Name.EndsWith("Node") && block.Name != "FlowOperatorBlock" && block.Name != "AndBlock")
                        {
                            string instanceName = null;

                            if (block.Instance != null)
                            {
                                instanceName = block.Instance.Value;

                                block.FindPropertyValueByName(ref instanceName);
                            }

                            // Every block here is an Action, so the action name is used. Example:
                            // instance "door" and action "Open" give "door_Open"; with no
                            // instance, just "Open".
                            string name = ((instanceName == null) ? "" : instanceName + "_") + (block.Type == BlockType.Action ? (block as ActionBlock).Action : block.Name);

                            // Counts the sequence parameter's instances already named so; with one
                            // present, the name becomes "door_Open2".
                            Int64 instances = sequence.InstancesList.Where(e => e.Name == name).Count() + 1;

                            if (instances > 1)
                            {
                                name = name + instances.ToString();
                            }

                            var action = new ActionBlock();

                            // Example continued: the action becomes "door.door_Open".
                            action.Action = (instanceName == null ? "" : instanceName + ".") + name;

                            // Without an instance name the new action keeps its own default
                            // Instance; either way RemoveFromStart("$") is applied before it is
                            // stored.
                            var instance = action.Instance = instanceName == null ? action.Instance : instanceName;

                            instance = instance.RemoveFromStart("$");

                            action.Instance = instance;

                            var removeList = new List<Connection>();

                            // Snapshot of the ports, since hidden ones are collected for removal
                            // during the loop.
                            var list = block.ConnectionsList.ToArray();

                            foreach (var connection in list)
                            {
                                // hide state machines instance connection
                                if (connection.Type == ConnectionType.Instance && connection.Owner is Block)
                                {
                                    // Instance ports owned by a Block are hidden, but since they
                                    // are not skipped they are still renamed below.
                                    connection.Hidden = true;
                                }
                                // remove hidden connection
                                else if (connection.Hidden)
                                {
                                    // A hidden port's links are cut loose from both ends and
                                    // deleted. The port is then deleted from the outer state, and
                                    // the block's properties bound to it are dropped.
                                    foreach (var link in block.LinksList.Where(e => e.OriginConnection == connection || e.DestinationConnection == connection).ToArray())
                                    {
                                        link.OriginConnection = null;
                                        link.DestinationConnection = null;
                                        block.DeleteChildLink(link);
                                    }

                                    removeList.Add(connection);

                                    state.DeleteChildConnection(connection);

                                    // remove config properties on hidden connections
                                    block.PropertiesList.RemoveAll(e => e.Connection == connection);

                                    continue;
                                }

                                // Info ports, and every port of an EntityNode, keep their names.
                                if (connection.Type == ConnectionType.Info || block.Name == "EntityNode")
                                    continue;

                                // TrimStart drops all leading underscores: "__target" becomes
                                // "target".
                                if (connection.Name.StartsWith("_"))
                                    connection.Name = connection.Name.TrimStart('_');

                                // Example: "door_Open" and port "target" give "door_Open_target".
                                var connectionName = name + "_" + connection.Name;

                                // Counts equal names among the new action's ports; a count of 2
                                // gives "door_Open_target_2".
                                int sameNameCount = action.ConnectionsList.Where(e => e.Name == connectionName).Count() + 1;

                                if (sameNameCount != 1)
                                {
                                    connectionName = connectionName + "_" + sameNameCount.ToString();
                                }

                                connection.Name = connectionName;
                            }

                            // remove hidden connections
                            var connectionsList2 = block.ConnectionsList;
                            // Hidden ports leave the block's list after the loop rather than
                            // during it.
                            removeList.ForEach(e => connectionsList2.Remove(e));

                            // The action gets a deep clone of the block's cloner; the original
                            // block is not added to the state.
                            action.Cloner = block.Cloner.DeepClone() as CloneableHandler;

                            state.AddBlock(action);
                        }
                        else
                        {
                            state.AddBlock(block);
                        }
                    }

                    // A second pass over the same nested non-state entries, made after blocks have
                    // moved: Node2 nodes are rewired, and the others lose their operator
                    // properties.
                    foreach (var stat in stateBlock.StateMachine.StateMachine.StatesList.Where(e => e.Type != BlockType.State && e.Type != BlockType.None))
                    {
                        // Manage node do not needing eventbool
                        if (stat.Info != null && stat.Info.IsNode && stat.Name.EndsWith("Node2"))
                        {
                            // change result from instance to connection
                            stat.ConnectionsList.ToArray().ToList().ForEach(e =>
                            {
                                // Only Instance ports are rewired. Each link from a Result port of
                                // the port's owner into it becomes a new EventOutput port of the
                                // same name on the link's destination block. The link is
                                // re-pointed there by id, taken off the old port and added to the
                                // outer state.
                                if (e.Type != ConnectionType.Instance) return;

                                foreach (var link in e.Owner.ConnectionsList.Where(e2 => e2.Type == ConnectionType.Result).SelectMany(e3 => e3.LinksList.Where(e4 => e4.Destination == e)).ToArray())
                                {
                                    var connection = link.Origin;

                                    var connection2 = new Connection
                                    {
                                        Name = connection.Name,
                                        Type = ConnectionType.EventOutput,
                                        Owner = connection.Owner
                                    };

                                    state.AddBlockConnection(link.Destination.Owner, connection2);

                                    link.OriginBlockId = connection2.Owner.Id;
                                    link.OriginConnectionId = connection2.Id;
                                    link.OriginBlock = null;
                                    link.OriginConnection = null;

                                    connection.LinksList.Remove(link);
                                    state.AddLink(link);
                                }
                            });

                            if (stat.Name != "NodeEntityComponent2") // not for attach entity
                            {
                                // change result from instance to connection
                                stat.PropertiesList.ToArray().ToList().ForEach(e =>
                                {
                                    // Only properties typed CachedScriptEventSignatureProperty are
                                    // redirected; for NodeEntityComponent, only the one whose
                                    // event is SendScriptEvent.
                                    if (e.PropertyType != typeof(CachedScriptEventSignatureProperty)) return;

                                    // for NodeEntityComponent only redirect SendScriptEvent
                                    if (stat.Name == "NodeEntityComponent" && (e.PropertyValue as CachedScriptEventSignatureProperty).EventName != "SendScriptEvent") return;

                                    if (e.PropertyInfo == null)
                                    {
                                        // The member is looked up once, by name, on the property's
                                        // item type and kept in PropertyInfo.
                                        e.PropertyInfo = e.PropertyItemType.GetAllFieldsOrProperties().FirstOrDefault(m => m.Name == e.PropertyName);
                                    }

                                    e.PropertyInfo.SetValue(e.PropertyValue, e.instance);

                                    // Each link from a Result port of the instance's owner gets a
                                    // new EventOutput port, named after the link's destination, on
                                    // the owner of EventMethod1. The link is re-pointed there by
                                    // id, and the instance's links to that destination go to the
                                    // outer state.
                                    foreach (var outConnection in (e.instance.Owner).ConnectionsList.Where(e2 => e2.Type == ConnectionType.Result))
                                    {
                                        foreach (var link in outConnection.LinksList)
                                        {
                                            var connection = link.Destination;

                                            var connection2 = new Connection
                                            {
                                                Name = connection.Name,
                                                Type = ConnectionType.EventOutput,
                                                Owner = connection.Owner
                                            };

                                            (e.PropertyValue as SignaturePropertyStub).EventMethod1.Owner.AddConnection(connection2);

                                            link.OriginBlockId = connection2.Owner.Id;
                                            link.OriginConnectionId = connection2.Id;
                                            link.OriginBlock = null;
                                            link.OriginConnection = null;

                                            e.instance.LinksList.Where(e2 => e2.Destination == connection).ForEach(e2 => state.AddLink(e2));
                                        }
                                    }

                                    var eventConnection = (e.PropertyValue as CachedScriptEventSignatureProperty).EventMethod;

                                    // Links leaving the event port toward a Block are taken off
                                    // that port, bound to the destination block's property for
                                    // that port, and added to the outer state.
                                    e.instance.LinksList.Where(e2 => e2.Origin == eventConnection).ToArray().ForEach(e2 =>
                                    {
                                        if (e2.Destination.Owner is Block)
                                        {
                                            eventConnection.LinksList.Remove(e2);
                                            e2.DestinationConnection = (e2.Destination.Owner.PropertiesList.Find(e3 => e3.Connection == e2.Destination));
                                            state.AddLink(e2);
                                        }
                                    });

                                    // Detaches the property: setting PropertyValue to null also
                                    // clears the immediate value, stops reading through a port,
                                    // and raises Changed.
                                    e.instance.Owner = null;
                                    e.PropertyValue = null;
                                    e.Connection = null;
                                });
                            }

                            // add missing eventbool output
                            if ((stat.Info != null && stat.Info.IsNode && stat.Name.EndsWith("Node3")) || stat.Name == "EntityNode")
                            {
                                // Links the first EventOutput of "$eventbool$" to the first
                                // FlowInput of Node3 nodes and EntityNode; eventBool must have
                                // been found by an earlier step.
                                var link = new Link();

                                state.AddLink(link);

                                link.OriginBlockId = eventBool.Id;
                                link.OriginConnectionId = eventBool.ConnectionsList.First(e => e.Type == ConnectionType.EventOutput).Id;
                                link.DestinationBlockId = stat.ConnectionsList.First(e => e.Type == ConnectionType.FlowInput).Owner.Id;
                                link.DestinationConnectionId = stat.ConnectionsList.First(e => e.Type == ConnectionType.FlowInput).Id;
                            }
                        }
                        else
                        {
                            // Not for logic action and operator block
                            if (stat.Name == "FlowOperatorBlock" || stat.Name == "AndBlock")
                            {
                                // FlowOperatorBlock and AndBlock lose all of their properties.
                                stat.PropertiesList.Clear();
                            }

                            // Remove and/or operators propertyblocks
                            foreach (var property in stat.PropertiesList.ToArray())
                            {
                                // Any remaining property whose default value is a
                                // FlowOperatorBlock or AndBlock operator is removed; a property
                                // without a default has a null DefaultValueType and stays.
                                if (property.DefaultValueType == typeof(FlowOperatorBlock.Operator) || property.DefaultValueType == typeof(AndBlock.Operator))
                                {
                                    stat.PropertiesList.Remove(property);
                                }
                            }
                        }
                    }

                    // move entry link to eventbool
                    foreach (var link in stateBlock.EntryBlock.LinksList.Where(e=>e.Type != BlockType.State).ToArray())
                    {
                        // Entry links of the sub-state are handed to the outer state's
                        // PassLinkToParent.
                        state.PassLinkToParent(link);
                    }

                    if (eventBool == null)
                        eventBool = stateMachine.BlocksList.FirstOrDefault(e => e.Name == "$eventbool$");

                    // move exit link to eventbool
                    foreach (var link in stateBlock.ExitBlock.LinksList.Where(e=>e.Type != BlockType.State).ToArray())
                    {
                        // Exit links are re-pointed by id at the "$eventbool$" port of the
                        // "$eventbool$" block; the resolved ends are cleared so the ids name the
                        // new destination.
                        link.DestinationBlockId = eventBool.Id;
                        link.DestinationConnectionId = eventBool.FindConnectionByName("$eventbool$").Id;

                        link.DestinationBlock = null;
                        link.DestinationConnection = null;
                    }

                    // set states connection visible for the state
                    stateBlock.ConnectionsList.Where(e => e.Name == "$toCurrentState$" || e.Name == "$fromCurrentState$" || e.Name == "$remain$").ToList().ForEach(e => e.Hidden = false);

                    // passes block link to the main sequence
                    foreach (var link in stateBlock.LinksList.Where(e=>e.Type != BlockType.State).ToArray())
                    {
                        // A state deletes the link from its own list, while other blocks delete it
                        // through the outer state; in both cases the outer state then takes the
                        // link.
                        if (stateBlock.IsState)
                            stateBlock.DeleteChildLink(link);
                        else
                            state.DeleteChildLink(link);

                        state.AddLink(link);
                    }

                    // passes substate machine variable to its parent
                    stateBlock.VariablesList.Where(e => e.Type == BlockType.Value).ToList().ForEach(e =>
                    {
                        // Value variables move to the outer state, keeping the state they were
                        // loaded in.
                        e.LoadedIn = stateBlock.LoadedIn;
                        state.AddVariable(e);
                    });

                    // The outer state's row count is recomputed after each state, since ports were
                    // added and removed.
                    UpdateBlockSizeData(state);
                }

                // Destroy the sub-sequence
                state.SequenceBlock = null;
                // Once its content is merged, the sub-state machine is no longer referenced; the
                // StateMachines list is emptied as well.
                state.SubSequence = null;
                state.StateMachine = null;
                state.StateMachines.Clear();

                // manage statemachine escaping
                var escape = state.BordersList.FirstOrDefault(e => e.Name.Contains("Escape"));

                // Turns an escape border into logic. "$escapemethod$" and a constant holding the
                // border name's last word feed a case-insensitive string compare, whose match
                // joins the escape's first port in an AND block. The AND's "and" output takes over
                // the escape's first-port links and its "pass" output the second-port ones.
                // Example: border "Escape Jump" compares against "Jump".
                if (escape != null)
                {
                    var escapeMethod = state.ConnectionsList.FirstOrDefault(e => e.Name == "$escapemethod$");

                    // The state's existing compare block is reused when there is one; otherwise a
                    // new one is added.
                    var compareBlock = state.BlocksList.FirstOrDefault(e => e.Type == BlockType.Action && e.Name == "StringCompareCaseInsensitiveNode");

                    if (compareBlock == null)
                    {
                        compareBlock = new ActionBlock();

                        (compareBlock as ActionBlock).Action = "StringCompareCaseInsensitiveNode";

                        state.AddBlock(compareBlock);
                    }

                    var link = new Link();

                    state.AddLink(link);

                    // "$escapemethod$" feeds the compare's "a" input, and the constant feeds "b".
                    link.OriginBlockId = escapeMethod.Owner.Id;
                    link.OriginConnectionId = escapeMethod.Id;
                    link.DestinationBlockId = compareBlock.Id;
                    link.DestinationConnectionId = compareBlock.FindConnectionByName("a").Id;

                    var constant = new ConstantBlock { Value = new StringProperty() };

                    (constant.Value as StringProperty).Value = escape.Name.Split(' ').Last().Trim();

                    state.AddBlock(constant);

                    link = new Link();

                    state.AddLink(link);

                    link.OriginBlockId = constant.Id;
                    link.OriginConnectionId = constant.ConnectionsList[0].Id;
                    link.DestinationBlockId = compareBlock.Id;
                    link.DestinationConnectionId = compareBlock.FindConnectionByName("b").Id;

                    // The state's existing AndBlock is reused when there is one; otherwise a new
                    // one is added.
                    var andBlock = state.BlocksList.FirstOrDefault(e => e.Type == BlockType.Action && e.Name == "AndBlock");

                    if (andBlock == null)
                    {
                        andBlock = AndBlock.CreateAndBlock();

                        state.AddBlock(andBlock);
                    }

                    link = new Link();

                    state.AddLink(link);

                    // The compare's "match" feeds the AND's last sub-block, and the escape's first
                    // port feeds its first sub-block.
                    link.OriginBlockId = compareBlock.Id;
                    link.OriginConnectionId = compareBlock.FindConnectionByName("match").Id;
                    link.DestinationBlockId = andBlock.BlocksList.Last().Id;
                    link.DestinationConnectionId = andBlock.BlocksList.Last().ConnectionsList[0].Id;

                    link = new Link();

                    state.AddLink(link);

                    link.OriginBlockId = escape.Id;
                    link.OriginConnectionId = escape.ConnectionsList[0].Id;
                    link.DestinationBlockId = andBlock.BlocksList.First().Id;
                    link.DestinationConnectionId = andBlock.BlocksList.First().ConnectionsList[0].Id;

                    // Each link leaving the escape's first port is copied as a link from the AND's
                    // "and" port to the same destination.
                    escape.ConnectionsList[0].LinksList.ForEach(e =>
                    {
                        link = new Link();

                        state.AddLink(link);

                        link.OriginBlockId = andBlock.Id;
                        link.OriginConnectionId = andBlock.FindConnectionByName("and").Id;
                        link.DestinationBlockId = e.DestinationConnection.Owner.Id;
                        link.DestinationConnectionId = e.DestinationConnection.Id;
                    });

                    // For the escape's second port, the AND's "pass" links are cleared before each
                    // copy is added.
                    escape.ConnectionsList[1].LinksList.ForEach(e =>
                    {
                        andBlock.FindConnectionByName("pass").LinksList.Clear();

                        link = new Link();

                        state.AddLink(link);

                        link.OriginBlockId = andBlock.Id;
                        link.OriginConnectionId = andBlock.FindConnectionByName("pass").Id;
                        link.DestinationBlockId = e.DestinationConnection.Owner.Id;
                        link.DestinationConnectionId = e.DestinationConnection.Id;
                    });

                    // delete escape input/output
                    foreach (var borderLink in escape.ConnectionsList[0].LinksList.ToList().Concat(escape.ConnectionsList[1].LinksList.ToList()))
                    {
                        state.LinksList.Remove(borderLink);
                        borderLink.Origin.LinksList.Remove(borderLink);
                        borderLink.Destination.LinksList.Remove(borderLink);

                        borderLink.OriginConnection = null;
                        borderLink.OriginBlockId = null;
                        borderLink.DestinationBlockId = null;
                        borderLink.DestinationConnection = null;
                    }

                    state.RemoveBlock(escape);
                }

                // Remove the hint/border of the states
                state.BordersList.Where(e => e.Name != "eventbool" && e.Name != "sequence" && e.Name != "UtilSeq" && (e.Name.Contains("State") || e.Name == "Sequence" || e.Name.Contains("Escape"))).ToList().ForEach(e => state.RemoveBorder(e));

                // Moves eventBool and the three blocks before it, in order, to the end of the
                // state's block list. The loop runs four times, each time taking the block at
                // index - 3. Example: [P, Q, R, E, X] with eventBool E at 3 becomes [X, P, Q, R,
                // E]. It needs eventBool at position 3 or later.
                if (eventBool != null)
                {
                    int index = state.BlocksList.LastIndexOf(eventBool);

                    // move eventbool and associated nodes to the end
                    for (int i = index - 3; i <= index; i++)
                    {
                        var block = state.BlocksList[index - 3];

                        state.BlocksList.RemoveAt(index - 3);
                        state.BlocksList.Add(block);
                    }
                }
            }
        }
        #endregion
    }
}
