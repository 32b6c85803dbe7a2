/*
 * Exposes a scene component as a sequence value. Setting Path or ComponentType re-runs a lookup
 * that resolves the type name against the loaded assemblies, finds the object under the worlds'
 * roots, and writes the matching component to the output port created in Init. Init wires the
 * PathChanged handler and the port, then runs the lookup once, so values set before Init are only
 * stored until then. ComponentTypes_Values lists the component types offered as choices.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [SequenceBlock("Component", "Value")]
    public class ComponentBlock : ValueBlock
    {
        private string path;
        private string componentTypeName;
        /// <summary>
        /// Resolved only by Assembly.GetType, which needs the namespace-qualified name; with a
        /// short name it stays null even when a matching component is found, so DataType is null
        /// too.
        /// </summary>
        private Type componentType;

        private Ixtarex.Sequences.Connection getConnection;

        private Component obj;

        private event EventHandler PathChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ComponentBlock()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init()
        {
            // Plain assignment, not +=, so this handler is the only subscriber; before this line
            // PathChanged is null and the setters' lookups do nothing.
            PathChanged = ComponentBlock_PathChanged;
            base.Init();
            getConnection = AddDataPort(SequencePropertyType.Output, new Ixtarex.Sequences.Connection("Component"));
            // Path and type set before Init are looked up now.
            OnPathChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            base.Init(context);
        }

        /// <summary>
        /// Finds the object by its path from the roots of the application's worlds, then its
        /// component of the type named (short or full name), and puts it on the block's port.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ComponentBlock_PathChanged(object sender, EventArgs e)
        {
            componentType = componentTypeName == null ? null : AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(componentTypeName)).FirstOrDefault(type => type != null);
            // Worlds are searched in order and the first root whose Find returns an object wins; a
            // null path skips the search.
            GameObject gameObject = path == null ? null : GameApplication.Instance.Worlds
                .Select(world => world.Root.Find(path)).FirstOrDefault(found => found != null);
            // Needs both an object and a type name; otherwise null is written and the port is
            // cleared.
            obj = gameObject == null || componentTypeName == null ? null : gameObject.Components
                .FirstOrDefault(c => c.GetType().FullName == componentTypeName || c.GetType().Name == componentTypeName);
            getConnection.Value = obj;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnPathChanged()
        {
            PathChanged?.Invoke(this, EventArgs.Empty);
        }

        public override bool CanWrite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {


                return false;
            }
        }

        public override Type DataType { [MethodImpl(MethodImplOptions.NoInlining)] get { return componentType; } }

        [BlockProperty]
        public String Path
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { path = value; OnPathChanged(); }
        }

        [BlockProperty]
        [Choice("ComponentTypes_Values")]
        public String ComponentType
        {
            // Setting Path and then ComponentType runs the lookup twice; the first run, with no
            // type name yet, puts null on the port.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { componentTypeName = value; OnPathChanged(); }
        }

        private Dictionary<string, object> ComponentTypes_Values
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                var scriptableAttribute = typeof(ScriptableAttribute);
                // Scans only the assembly holding this code, reading attribute data without
                // constructing attributes, so subclasses of ScriptableAttribute count too. Keys
                // are full names, which the lookup's GetType can resolve; the values are all null.
                return Assembly.GetExecutingAssembly().GetTypes()
                    .Where(e => e.GetCustomAttributesData().Any(a1 => scriptableAttribute.IsAssignableFrom(a1.AttributeType)))
                    .Where(e => typeof(Component).IsAssignableFrom(e) && e.IsClass && !e.IsAbstract && e.Namespace != null)
                    .ToDictionary(k => k.FullName, v => (object)null);
            }
        }
    }
}
