using System;
using System.Collections.Generic;
using System.ComponentModel;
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
				return default(IEnumerable<SkinComponent>);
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
			}
		}

		public SkinComponent DefaultSkin
		{
			set
			{
			}
		}

		public event EventHandler SelectedSkinChanged
		{
			add
			{
			}
			remove
			{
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
				return default(IEnumerable<MaterialComponent>);
			}
		}

		protected override void OnCreate()
		{
		}

		public override void OnPostStart()
		{
		}

		public void SelectSkinFromCriteria(List<string> criteria)
		{
		}

		public void ResetToDefaultValues()
		{
		}
	}
}
