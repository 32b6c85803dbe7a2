using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// Talent picker panel. IFastAccess is implemented explicitly, so SetFastValue is reachable
	/// only through an IFastAccess reference.
	/// </summary>
	public class MobaHUDTalentSelection : ContainerBase, IFastAccess
	{
		protected MOBATalent[] _talents;

		private Action<MOBATalent> _callback;
		private MOBATalent _selectedTalent;
		private TooltipComponent _tooltipView;

		/// <summary>
		/// A public delegate field: assigning with = replaces every handler already attached, so
		/// add handlers with +=.
		/// </summary>
		public Action OnClosed;

		protected TextBase tf_message;

		protected Sprite mc_background;

		/// <summary>
		/// Private static, so there is one map for all instances of this class. MobaHUDTalentsTree
		/// cannot see it and declares its own.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Takes its background's size; the HUD's timeline, whose blank member it is made as, gives
		/// none (0 by 0).
		/// </summary>
		public MobaHUDTalentSelection(float bgWidth = 0f, float bgHeight = 0f)
		{
		}

		protected override void RegisterEventListeners()
		{
		}

		protected override void UnregisterEventListeners()
		{
		}

		private void TalentsIteSelectHandler(object sender, ListViewItemEventArgs e)
		{
			_selectedTalent = _talents[e.ItemIndex];
			_callback?.Invoke(_selectedTalent);
		}

		/// <summary>
		/// Virtual so that MobaHUDTalentsTree can fill list items its own way.
		/// </summary>
		protected virtual void TalentsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		public void RefreshData(MOBATalent[] talents, Action<MOBATalent> callback)
		{
			_talents = talents;
			_callback = callback;
		}
		/// <summary>
		/// Sets the picker up with the view its talents' tooltips show in.
		/// </summary>
		public void Init(TooltipComponent tooltipView)
		{
			_tooltipView = tooltipView;
			Init();
		}
		/// <summary>
		/// The talent picked last is picked again (the choice is sent once more).
		/// </summary>
		public void ReselectSelectedTalent()
		{
			if (_selectedTalent != null)
			{
				_callback?.Invoke(_selectedTalent);
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// Only a getter is declared, so callers cannot replace the background through this
		/// property.
		/// </summary>
		public Sprite AssetBackground
		{
			get
			{
				return null;
			}
		}
	}
}
