/*
 * The settings menu. Init creates a SettingBridge and looks up the general and language tab
 * sprites by name. It then initialises them, passing the menu root and the bridge to the general
 * tab only. Focus listener registration and unregistration are forwarded to both tabs in the same
 * order. The menu also holds background bitmaps, more tab fields, a list of tab sprites, the
 * current tab index and a public issue list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Game;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Components;
using UserInterface.Menus.Setting.Controls;

namespace UserInterface.Menus.Setting
{
	public class Setting : MenuBase, IFastAccess
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Setting()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
		{
			base.Init();
			// The bridge must exist before settingTabGeneral.Init below, which receives it.
			// Running Init again creates a new bridge and overwrites this field.
			_settingBridge = new SettingBridge();

			// The tabs the menu holds, each named as its field.
			settingTabGeneral = GetAS3Member<SettingTabGeneral>("settingTabGeneral");
			settingTabLanguage = GetAS3Member<SettingTabLanguage>("settingTabLanguage");
			// The lookups must come first: calling Init on a tab field that is still null throws a
			// NullReferenceException.
			settingTabGeneral.Init(Root, _settingBridge);
			settingTabLanguage.Init();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Destroy()
		{
			base.Destroy();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterFocusedListeners()
		{
			// These calls rely on Init having assigned both tabs; before that, the first call
			// throws a NullReferenceException.
			settingTabGeneral.RegisterFocusedListeners();
			settingTabLanguage.RegisterFocusedListeners();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterFocusedListeners()
		{
			// Mirrors RegisterFocusedListeners, tab for tab, so every listener added there is
			// removed here.
			settingTabGeneral.UnregisterFocusedListeners();
			settingTabLanguage.UnregisterFocusedListeners();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPush(object sender, MenuEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnFocusIn(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void StageResizedHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The from argument is declared nullable, unlike to, so handlers should expect it to carry
		/// no value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LanguageChangedHandler(Culture? from, Culture to)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshData()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetProfileIssueList()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// Created in Init and passed to settingTabGeneral.Init.
		/// </summary>
		private SettingBridge _settingBridge;

		private SettingVO _settingVo;

		/// <summary>
		/// An int field, 0 until assigned.
		/// </summary>
		private int _reservedTabIndex;

		private BitmapBase mc_gameBg;

		private BitmapBase mc_languageBg;

		private BitmapBase mc_legalBg;

		/// <summary>
		/// Assigned in Init from the member named "settingTabGeneral"; the language tab below is
		/// looked up the same way.
		/// </summary>
		private SettingTabGeneral settingTabGeneral;

		private SettingTabLanguage settingTabLanguage;

		private SettingTabAbout settingTabAbout;

		private SettingTabGraphicsAndroid settingTabGraphicAndroid;

		/// <summary>
		/// Null until assigned, which is different from an empty list.
		/// </summary>
		private List<Ixtarex.Engine.UI.Flash.Display.Sprite> tabList;

		/// <summary>
		/// A tab index of its own, separate from the CustomerCareTab type; 0 until assigned.
		/// </summary>
		private int currentTab;

		/// <summary>
		/// A public field, so any caller can replace or clear the list; null until assigned.
		/// </summary>
		public List<CustomerCareIssueVO> ListIssue;

		/// <summary>
		/// Static, one map shared by every Setting instance; null until assigned.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
