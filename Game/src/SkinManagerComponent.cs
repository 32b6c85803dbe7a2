using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	public abstract class SkinManagerComponent : Component
	{
		/// <summary>
		/// Derived classes may supply this. Each inner sequence is one group of criterion strings;
		/// by default one group a skin of the manager's own (the personal skins), none without skins.
		/// </summary>
		public virtual IEnumerable<IEnumerable<string>> Criterias
		{
			get
			{
				return Skins != null ? System.Linq.Enumerable.Select(Skins, skin => (IEnumerable<string>)skin.Criteria) : System.Linq.Enumerable.Empty<IEnumerable<string>>();
			}
		}

		/// <summary>
		/// Browsable(false) keeps this flag out of the property grid. The template path below stays
		/// visible.
		/// </summary>
		[Browsable(false)]
		public bool GlobalArchetypes
		{
			set
			{
			}
		}

		[FileName("*.tx", "*.*")]
		public string GlobalArchetypeTemplatePath
		{
			set
			{
			}
		}

		[Browsable(false)]
		[TemplateIgnore(true)]
		public GameObject GlobalArchetypesGO
		{
			get
			{
				return default(GameObject);
			}
		}

		bool globalArchetypes;

		string globalArchetypeTemplatePath;

		GameObject globalArchetypesGO;

		public IEnumerable<SkinComponent> Skins
		{
			get
			{
				return skins;
			}
		}

		[Browsable(false)]
		[TemplateIgnore(true)]
		public Dictionary<string, Dictionary<string, object>> DefaultValues
		{
			get
			{
				return defaultValues;
			}
			private set
			{
			}
		}

		[Browsable(false)]
		[TemplateIgnore(true)]
		public SkinComponent CurrentlySelectedSkin
		{
			get
			{
				return _currentlySelectedSkin;
			}
			private set
			{
				_currentlySelectedSkin = value;
			}
		}

		public SkinComponent DefaultSkin
		{
			set
			{
				defaultSkin = value;
			}
		}

		public event EventHandler SelectedSkinChanged
		{
			add
			{
				selectedSkinChanged += value;
			}
			remove
			{
				selectedSkinChanged -= value;
			}
		}

		SkinComponent _currentlySelectedSkin;

		List<SkinComponent> skins;

		Dictionary<string, Dictionary<string, object>> defaultValues;

		SkinComponent defaultSkin;

		EventHandler selectedSkinChanged;

		List<MaterialComponent> managedMaterials;

		/// <summary>
		/// Callers get the materials as IEnumerable, not as the List type of the backing field.
		/// </summary>
		public IEnumerable<MaterialComponent> ManagedMaterials
		{
			get
			{
				return managedMaterials;
			}
		}

		/// <summary>
		/// The skins are those under the manager's object; the materials it manages are the
		/// others under it (a skin's own materials hold the values it applies).
		/// </summary>
		protected override void OnCreate()
		{
			skins = GameObject.GetComponentsInChildren<SkinComponent>(true).ToList();
			managedMaterials = GameObject.GetComponentsInChildren<MaterialComponent>(true).Where(material => material.GameObject.GetNearestComponent<SkinComponent>() == null).ToList();
		}

		/// <summary>
		/// The managed materials' values once started are their default values; the default skin,
		/// when one is set, is then applied.
		/// </summary>
		public override void OnPostStart()
		{
			defaultValues = managedMaterials.GroupBy(material => material.GameObject.Name).ToDictionary(group => group.Key, group => group.First().GetPropertyNames().ToDictionary(name => name, name => group.First().GetPropertyValue(name)));
			if (defaultSkin != null)
				SelectSkinFromCriteria(defaultSkin.Criteria);
		}

		/// <summary>
		/// Selects and applies the skin whose criteria are those given (in any order); with none,
		/// the default skin, else the materials' default values. SelectedSkinChanged is raised.
		/// </summary>
		public void SelectSkinFromCriteria(List<string> criteria)
		{
			SkinComponent skin = skins.Find(s => s.Criteria.Count == criteria.Count && !s.Criteria.Except(criteria).Any()) ?? defaultSkin;
			if (skin != null)
				skin.Apply();
			else
				ResetToDefaultValues();
			CurrentlySelectedSkin = skin;
			selectedSkinChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Puts the default values back on the managed materials (none before the start).
		/// </summary>
		public void ResetToDefaultValues()
		{
			if (defaultValues == null)
				return;
			foreach (MaterialComponent material in managedMaterials)
				if (defaultValues.TryGetValue(material.GameObject.Name, out Dictionary<string, object> values))
					foreach (KeyValuePair<string, object> value in values)
						material.SetPropertyValue(value.Key, value.Value);
		}
	}
}
