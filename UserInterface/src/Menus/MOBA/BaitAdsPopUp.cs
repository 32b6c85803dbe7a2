/*
 * Shows a popup offering an ad-based unlock and sends the player on from it. Init caches the
 * mcBaitAds panel and its two text fields. OnPush fills the title and description and asks the
 * live-ops bridge for the ad state. The focus listeners wire the panel's redirection and close
 * buttons. The redirection button requests the ad, pops this popup and routes to GreenBadges. Init
 * must run before OnPush and the listener methods, since they all go through mc_baitAds without a
 * null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;
using Game;
using UserInterface.Bridges.LiveOps;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.MOBA.Controls;

/// <summary>
/// Bait ads popup in MOBA arena.
/// </summary>
namespace UserInterface.Menus.MOBA
{
	public class BaitAdsPopUp : PopUpMenu, IFastAccess
	{
		public BaitAdsPopUp()
		{
		}

		private BaitAds mc_baitAds;

		private TextBase tf_title;

		private TextBase tf_desc;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		protected override void Init()
		{
// Every later method dereferences mc_baitAds, so a "mcBaitAds" child of type BaitAds must exist
// when Init runs.
mc_baitAds = GetChildByName<BaitAds>("mcBaitAds");

tf_title = mc_baitAds.GetElement<TextBase>("mc_default.mcHeader.tfTitle");

tf_desc = mc_baitAds.GetElement<TextBase>("mc_default.tfDesc");
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
var reusableString = new StringBuilder();
reusableString.Append("TXT_PAYVIEW_MOBA_7DAY");
// Assigning StringID rather than Text lets the text control look up the localized title for that
// key.
tf_title.StringID = reusableString.ToString();
// Every '0' character in the current description is replaced with the "MobaLockChampion" config
// value, falling back to "2", and null text counts as empty. With the default, "Unlock 0 heroes"
// becomes "Unlock 2 heroes", and a "10" inside the text would become "12".
tf_desc.Text = (tf_desc.Text ?? string.Empty).Replace("0", Root.Config.GetString("MobaLockChampion", "2"));
var cmp_baitAdsBridge = AttachBridge<LiveOpsBridge>();
if(cmp_baitAdsBridge != null)
{
// The ad state is queried only when both the bridge and the "cmp_descriptionBaitAdsPopup2" child
// are present.
var flashElement = mc_baitAds.GetChildByName<TextBase>("cmp_descriptionBaitAdsPopup2");
if(flashElement != null)
{
cmp_baitAdsBridge.GetAdState(BaitAdsLocations.StoreChampionsInfoPopup_7Days1Min, false, CancellationToken.None);
}
}
}

		protected override void OnPop(object sender, EventArgs e)
		{
}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
}

		protected override void RegisterFocusedListeners()
		{
// The same lookup is repeated in UnregisterFocusedListeners, so the handler is added and removed
// under the same condition.
var flashElement = mc_baitAds.GetChildByName<RedirectionButtons>("cmp_baitAdsRedirectionButton");
if(flashElement != null)
{
flashElement.Button.TouchEnd += RedirectionBtnTouchEndHandler;
}
mc_baitAds.GetElement<ButtonBase>("mc_default.mcHeader.mcTopMenu.btnClose").TouchEnd += CloseBtnTouchEndHandler;
}

		protected override void UnregisterFocusedListeners()
		{
var flashElement = mc_baitAds.GetChildByName<RedirectionButtons>("cmp_baitAdsRedirectionButton");
if(flashElement != null)
{
flashElement.Button.TouchEnd -= RedirectionBtnTouchEndHandler;
}
mc_baitAds.GetElement<ButtonBase>("mc_default.mcHeader.mcTopMenu.btnClose").TouchEnd -= CloseBtnTouchEndHandler;
}

		private void RedirectionBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
var cmp_baitAdsBridge = AttachBridge<LiveOpsBridge>();
if(cmp_baitAdsBridge != null)
{
var flashElement = mc_baitAds.GetChildByName<RedirectionButtons>("cmp_baitAdsRedirectionButton");
if(flashElement != null)
{
// The ad request gets the pressed button and its buttonIndex. It is made only when both the bridge
// and the button wrapper exist, but the pop and route below run regardless.
cmp_baitAdsBridge.RequestAd(BaitAdsLocations.StoreChampionsInfoPopup_7Days1Min, null, flashElement.Button, flashElement.buttonIndex);
}
}
// Popping first means GreenBadges is routed from the menu that was under this popup, not on top of
// it.
RootManager.Instance.routerManager.Pop(this);
RootManager.Instance.routerManager.Route("GreenBadges", null, true);
}

		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
RootManager.Instance.routerManager.Pop(this);
}
		/// <summary>
		/// Forwards fast-access writes to the shared FastAccess helper, keyed by this class's
		/// static token map.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value) {
			FastAccess.SetValue(this, token, level, value, __FastAccessMap);
		}
	}
}
