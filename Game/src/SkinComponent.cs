/*
 * Presents the materials found under the skin's object as properties named "objectName.property"
 * through IPropertyProvider, and Apply copies their values onto the skin manager's materials of
 * the same object name. Incoming names are split into material and property names through a static
 * cache that all skins share. Subclasses supply Criteria, which OnCreate records and SetAsCurrent
 * passes to the manager to select this skin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

using Ixtarex.Aspects;
using Ixtarex.Engine.Content;

namespace Game
{
    public abstract partial class SkinComponent : Ixtarex.Engine.Component, Ixtarex.Util.IPropertyProvider, Ixtarex.Aspects.IFastAccess
    {
        Dictionary<string, string> updateDictionary = new Dictionary<string, string>();
        Dictionary<string, string> materialFilenames = new Dictionary<string, string>();
        List<MaterialPreset> materialPresets = new List<MaterialPreset>();
        List<MaterialComponent> managedMaterials;

        public event EventHandler PropertyProviderChanged;

        protected override void OnCreate()
        {
            // Dictionary.Add throws if Criteria lists the same criterion twice.
            foreach (string crit in Criteria)
                updateDictionary.Add(crit, GameObject.Name);
            // Materials are gathered once at creation, so materials added to the hierarchy later
            // are not managed.
            managedMaterials = GameObject.GetComponentsInChildren<MaterialComponent>().ToList();
        }

        private class MaterialPreset
        {
            string materialName;
            string _techniqueName;
            public string MaterialName { get { return materialName; } private set { materialName = value; } }
            public string TechniqueName { set { _techniqueName = value; } }
            Dictionary<string, object> propertyValues;

            public MaterialPreset(string materialName)
            {
                MaterialName = materialName;
            }

            public void SetPropertyValue(string name, object value)
            {
            }
        }

        readonly Dictionary<string, Type> managedTypes = new Dictionary<string, Type>();

        SkinManagerComponent skinManager;

        [VerbAttribute("Set as current")]
        public void SetAsCurrent()
        {
            // Makes this skin its skin manager's current skin, selected by its criteria.
            GameObject.GetNearestComponent<SkinManagerComponent>()?.SelectSkinFromCriteria(Criteria);
        }

        public void Save()
        {
        }

        /// <summary>
        /// Sets the values of the skin's own materials on its skin manager's materials of the same
        /// names.
        /// </summary>
        public void Apply()
        {
            // Without a skin manager in reach, nothing is copied.
            skinManager = GameObject.GetNearestComponent<SkinManagerComponent>();
            if (skinManager == null)
                return;
            // Each material's properties are written onto every manager material whose object has
            // the same name, so one source can update several targets.
            foreach (MaterialComponent material in managedMaterials)
                foreach (MaterialComponent target in skinManager.ManagedMaterials.Where(managed => managed.GameObject.Name == material.GameObject.Name))
                    foreach (string property in material.GetPropertyNames())
                        target.SetPropertyValue(property, material.GetPropertyValue(property));
        }

        /// <summary>
        /// Apply a dictionary of properties to the skin
        /// <para>- used to set properties from the editor Paste command, so user doesn't have to copy/paste 1 by 1)</para>
        /// </summary>
        public void Paste(Dictionary<string, object> copy)
        {
        }

        void IPropertyProvider.SetPropertyValue(string name, object value)
        {
            string materialName, propertyName;
            GetMaterialAndPropertyName(name, out materialName, out propertyName);

            foreach (MaterialComponent materialComp in managedMaterials)
            {
            }
        }

        static void GetMaterialAndPropertyName(string name, out string materialName, out string propertyName)
        {
            // A cached node means the name contains no dot, so the material and the property take
            // the same name.
            PropertyDescriptorTreeNode node = materialPropertyCache.Find(
                delegate(PropertyDescriptorTreeNode pdtn) { return pdtn.Fullname == name; }
            );

            if (node != null)
                propertyName = materialName = node.Name;
            else
                materialPropertyCache.GetAndSetMaterialPropertyCache(name, out materialName, out propertyName);
        }

        [System.ComponentModel.Browsable(false)]
        public Dictionary<string, string> Types { set { managedTypes.Clear(); foreach (var pair in value)managedTypes.Add(pair.Key, Type.GetType(pair.Value)); } }
        public Dictionary<string, string> MaterialFilenames { set { materialFilenames = value; } }

        [System.Diagnostics.Conditional("PC_DEV")]
        void UpdateMaterialPropertyTypes()
        {
        }

        void MaterialChanged(object sender, EventArgs e)
        {
            MaterialComponent materialComp = (MaterialComponent)sender;
        }

        /// <summary>
        /// The base returns a new empty list on each call.
        /// </summary>
        public virtual List<string> Criteria { get { return new List<string>(); } }

        /// <summary>
        /// Full names that are at once a material's and a property's name (no dot).
        /// </summary>
        static readonly MaterialPropertyCache materialPropertyCache = new MaterialPropertyCache();

        class PropertyDescriptorTreeNode
        {
            public string Name;
            public string Fullname;
        }

        class MaterialPropertyCache : List<PropertyDescriptorTreeNode>
        {
            /// <summary>
            /// Splits a full name at its first dot; a name without one is both names, and is kept.
            /// </summary>
            public void GetAndSetMaterialPropertyCache(string name, out string materialName, out string propertyName)
            {
                // The name is split at its first dot only, so "Body.Tint.R" gives the material
                // "Body" and the property "Tint.R".
                int dot = name.IndexOf('.');
                if (dot < 0)
                {
                    // A dotless name such as "Gloss" serves as both names and is added to the
                    // cache under a lock on the cache.
                    materialName = propertyName = name;
                    lock (this)
                        Add(new PropertyDescriptorTreeNode { Name = name, Fullname = name });
                    return;
                }
                materialName = name.Substring(0, dot);
                propertyName = name.Substring(dot + 1);
            }
        }

        MaterialComponent FindMaterial(string name, out string propertyName)
        {
            string materialName;
            GetMaterialAndPropertyName(name, out materialName, out propertyName);
            return managedMaterials.Find(material => material.GameObject.Name == materialName);
        }

        IEnumerable<string> IPropertyProvider.GetPropertyNames()
        {
            // The names combine each material's object name and property, for example
            // "Body.Color".
            return managedMaterials.SelectMany(material => material.GetPropertyNames().Select(property => material.GameObject.Name + "." + property));
        }

        bool IPropertyProvider.ProvidesAllUnknownProperties()
        {
            return false;
        }

        bool IPropertyProvider.HasProperty(string name)
        {
            string propertyName;
            MaterialComponent material = FindMaterial(name, out propertyName);
            // False when no material matches the name, as well as when the material lacks the
            // property.
            return material != null && material.HasProperty(propertyName);
        }

        Type IPropertyProvider.GetPropertyType(string name)
        {
            string propertyName;
            return FindMaterial(name, out propertyName)?.GetPropertyType(propertyName);
        }

        object IPropertyProvider.GetPropertyValue(string name)
        {
            string propertyName;
            return FindMaterial(name, out propertyName)?.GetPropertyValue(propertyName);
        }

        IEnumerable<Attribute> IPropertyProvider.GetPropertyAttributes(string name)
        {
            string propertyName;
            // An unknown material yields an empty sequence rather than null.
            return FindMaterial(name, out propertyName)?.GetPropertyAttributes(propertyName) ?? Enumerable.Empty<Attribute>();
        }

        #region Fast Access System
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// No token is mapped, so every fast-access write throws FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    throw new FastAccessException(token);
            }
        }
        #endregion
    }
}
