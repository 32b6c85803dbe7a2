using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Follows the technique map components of its world: their modules merge into Module, in the
    /// order they came, and their files are loaded into the native manager, where Current picks one
    /// map by name.
    /// </summary>
    public partial class TechniqueMapManagerComponent
    {
        private readonly List<TechniqueMapComponent> techniqueMaps = new List<TechniqueMapComponent>();

        /// <summary>
        /// Raised for each technique map component that joins or leaves the world.
        /// </summary>
        private event Action<Component, ComponentGroup> ComponentAdded;
        private event Action<Component, ComponentGroup> ComponentRemoved;

        public int State { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            this.ConstructNative();
            this.ComponentAdded += this.MaterialManagerComponent_ComponentAdded;
            this.ComponentRemoved += this.MaterialManagerComponent_ComponentRemoved;
            this.World.AnyComponentAdded += this.World_AnyComponentAdded;
            this.World.AnyComponentRemoved += this.World_AnyComponentRemoved;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void World_AnyComponentAdded(ComponentListItemArgs e)
        {
            TechniqueMapComponent map = e.Component as TechniqueMapComponent;
            if (map != null)
            {
                this.techniqueMaps.Add(map);
                map.ModuleChanged += this.MaterialManagerComponent_ModuleChanged;
                this.ComponentAdded?.Invoke(map, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void World_AnyComponentRemoved(ComponentListItemArgs e)
        {
            TechniqueMapComponent map = e.Component as TechniqueMapComponent;
            if (map != null && this.techniqueMaps.Remove(map))
            {
                map.ModuleChanged -= this.MaterialManagerComponent_ModuleChanged;
                this.ComponentRemoved?.Invoke(map, null);
            }
        }

        /// <summary>
        /// Merges the modules of the technique map components and loads their files into the native
        /// manager again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateModule()
        {
            TechniqueMapModule module = new TechniqueMapModule();
            this.Unload_private();
            foreach (TechniqueMapComponent map in this.techniqueMaps)
            {
                if (map.Module == null)
                    continue;

                module.MergeWith(map.Module);
                if (!string.IsNullOrEmpty(map.FileName))
                    this.LoadFromFile_private(map.FileName);
            }
            this.Module = module;
        }

        /// <summary>
        /// Stops following the world and unloads the maps before the native manager goes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBeforeDestroy()
        {
            if (this.World != null)
            {
                this.World.AnyComponentAdded -= this.World_AnyComponentAdded;
                this.World.AnyComponentRemoved -= this.World_AnyComponentRemoved;
            }
            if (this.self != IntPtr.Zero)
                this.Unload_private();
        }
    }
}
