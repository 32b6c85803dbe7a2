using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;
using Game;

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
mc_baitAds = GetFlashElement<BaitAds>("mcBaitAds");

tf_title = mc_baitAds.GetNestedTextBase("mc_default.mcHeader.tfTitle");

tf_desc = mc_baitAds.GetNestedTextBase("mc_default.tfDesc");
		}

		/// <summary>
		/// The "0" placeholder in the description is replaced with MobaLockChampion, falling back
		/// to "2". The bait text is updated only when both the bridge and the description element
		/// exist.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
var reusableString = GameObjectProxy.GetReusableString(GameObjectProxy.GetReusableStringBuilder());
reusableString.Append("TXT_PAYVIEW_MOBA_7DAY");
GameObjectProxy.ReplaceString(tf_title.Text, null, reusableString.ToString());
GameObjectProxy.ReplaceString(tf_desc.Text, "0", GameObjectProxy.ApplicationConfiguration.Get("MobaLockChampion", "2"));
var cmp_baitAdsBridge = RegisterBridgeForListener<UserInterface.Bridges.AdsRemoteConfigurable.AdsRemoteConfigurableBridge>("cmp_baitAdsBridge");
if(cmp_baitAdsBridge != null)
{
var flashElement = mc_baitAds.GetFlashElement<DescriptionText>("cmp_descriptionBaitAdsPopup2");
if(flashElement != null)
{
cmp_baitAdsBridge.UpdateBaitAds(BaitAdsLocations.StoreChampionsInfoPopup_7Days1Min, flashElement, null);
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
var flashElement = mc_baitAds.GetFlashElement<RedirectionButtons>("cmp_baitAdsRedirectionButton");
if(flashElement != null)
{
RegisterHandler(flashElement.Button.TouchEndEvent, RedirectionBtnTouchEndHandler);
}
RegisterButtonPressHandler(mc_baitAds.mc_default.mcHeader.mcTopMenu.btnClose, CloseBtnTouchEndHandler, ApplicationConfiguration.GetValue("POPUP_BACK_TIMER", 0.3f));
}

		protected override void UnregisterFocusedListeners()
		{
}

		/// <summary>
		/// Runs the ad tied to the pressed button index, then closes the popup. The green badges
		/// screen opens even when no bridge or button was found.
		/// </summary>
		private void RedirectionBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
var cmp_baitAdsBridge = RegisterBridgeForListener<UserInterface.Bridges.AdsRemoteConfigurable.AdsRemoteConfigurableBridge>("cmp_baitAdsBridge");
if(cmp_baitAdsBridge != null)
{
var flashElement = mc_baitAds.GetFlashElement<RedirectionButtons>("cmp_baitAdsRedirectionButton");
if(flashElement != null)
{
cmp_baitAdsBridge.TryExecBaitAdsByButtonIndex(flashElement.buttonIndex);
}
}
Navigator_Back();
NavigateTo("UI_GreenBadges");
}

		/// <summary>
		/// Closing only goes back, with no ad action.
		/// </summary>
		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
Navigator_Back();
}
		void IFastAccess.SetFastValue(int token, int level, object value) {
			IFastAccess base_value;
			GotApi<SetFastValueDelegate>(1, token * _FastTokenKey_Count + level, out base_value)(token, level, value);
		}
	}
}
