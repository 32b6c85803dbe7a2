using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Helpers the views share.
	/// </summary>
	public static class UITools
	{
		/// <summary>
		/// Takes every effect of the list off the display and destroys it, then empties the list
		/// and the holder the effects showed in (when there is one).
		/// </summary>
		public static void SafeRemoveAllVFX(List<VFX> vfxInstances, ref WorldDisplay holder)
		{
			foreach (VFX vfx in vfxInstances)
			{
				vfx.Remove();
				vfx.SafeDispose();
			}
			vfxInstances.Clear();
			if (holder != null)
			{
				holder.RemoveAllChildren();
			}
		}
	}
}
