using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Follows the technique map components of its world through a group of them: their modules
    /// merge into Module, in the group's order, and their files are loaded into the native
    /// manager, where Current picks one map by name.
    /// </summary>
    public partial class TechniqueMapManagerComponent
    {
        private ComponentGroup techniqueMaps;

        /// <summary>
        /// Raised for each technique map component that joins or leaves the world.
        /// </summary>
        private event Action<Component, ComponentGroup> ComponentAdded
        {
            add { this.techniqueMaps.ComponentAdded += value; }
            remove { this.techniqueMaps?.ComponentAdded -= value; }
        }

        private event Action<Component, ComponentGroup> ComponentRemoved
        {
            add { this.techniqueMaps.ComponentRemoved += value; }
            remove { this.techniqueMaps?.ComponentRemoved -= value; }
        }

        public int State { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            this.ConstructNative();
            this.techniqueMaps = this.World.GetGroup(type => typeof(TechniqueMapComponent).IsAssignableFrom(type),
                new object[] { typeof(TechniqueMapComponent) }, ComponentGroupOptions.Permanent);
            this.ComponentAdded += this.MaterialManagerComponent_ComponentAdded;
            this.ComponentRemoved += this.MaterialManagerComponent_ComponentRemoved;
            this.UpdateModule();
        }

        /// <summary>
        /// Merges the modules of the technique map components and loads their files into the native
        /// manager again; a map that reads another file makes the module again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateModule()
        {
            TechniqueMapModule module = new TechniqueMapModule();
            this.Unload_private();
            foreach (TechniqueMapComponent map in this.techniqueMaps.Components.OfType<TechniqueMapComponent>())
            {
                map.ModuleChanged -= this.MaterialManagerComponent_ModuleChanged;
                map.ModuleChanged += this.MaterialManagerComponent_ModuleChanged;
                if (map.Module == null)
                    continue;

                module.MergeWith(map.Module);
                if (!string.IsNullOrEmpty(map.FileName))
                    this.LoadFromFile_private(map.FileName);
            }
            this.Module = module;
        }

        /// <summary>
        /// Unloads the maps before the native manager goes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBeforeDestroy()
        {
            if (this.self != IntPtr.Zero)
                this.Unload_private();
        }
    }
}
