using System;
using System.Collections.Generic;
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
            // Each criterion maps to this object's name. Dictionary.Add throws on a repeated
            // criterion, so Criteria must return unique names.
            foreach (string crit in Criteria)
                updateDictionary.Add(crit, GameObject.Name);
        }

        private class MaterialPreset
        {
            string materialName;
            string _techniqueName;
            /// <summary>
            /// Only the preset itself can change the material name after construction.
            /// </summary>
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
            // Makes this skin the hero manager's current skin.
            HeroManager.instance.CurrentSkin = this;
        }

        public void Save()
        {
        }

        public void Apply()
        {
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
            // A cached full name gives the node's Name as both material and property name.
            // Otherwise the cache resolves and stores the pair.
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
        /// <summary>
        /// Stores the caller's dictionary itself, replacing the one created at construction.
        /// </summary>
        public Dictionary<string, string> MaterialFilenames { set { materialFilenames = value; } }

        /// <summary>
        /// Calls to this method are compiled out unless PC_DEV is defined.
        /// </summary>
        [System.Diagnostics.Conditional("PC_DEV")]
        void UpdateMaterialPropertyTypes()
        {
        }

        void MaterialChanged(object sender, EventArgs e)
        {
            MaterialComponent materialComp = (MaterialComponent)sender;
        }

        /// <summary>
        /// Supplied by each concrete skin and read once, in OnCreate.
        /// </summary>
        public virtual List<string> Criteria { get { return new List<string>(); } }
        #region Fast Access System
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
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
