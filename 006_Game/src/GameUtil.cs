using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;

namespace Game
{
	public static partial class GameUtil
	{
		public enum CastMode
		{
			Normal,
			Quick,
			Instant,
		}

		public static bool IsSkillTargeting;
		public static bool CanSkillMoveTargetSelection;

		private static float distanceWheelCamera;
		/// <summary>
		/// Write-only; every assignment reapplies the wheel camera settings.
		/// </summary>
		public static float DistanceWheelCamera
		{
			set
			{
				distanceWheelCamera = value;
				GameUtil.SetWheelCameraValues();
			}
		}

		private static bool hasInteractiveObjRClick;
		/// <summary>
		/// Like DistanceWheelCamera, setting this reapplies the wheel camera values.
		/// </summary>
		public static bool HasInteractiveObjRClick
		{
			set
			{
				hasInteractiveObjRClick = value;
				GameUtil.SetWheelCameraValues();
			}
		}

		private static int s_UserInteractionMode = 0;
		private static string TouchModeByUser;

		static readonly int FastCharacterComponentIndex;
		static readonly int FastStaticCharacterComponentIndex;

		/// <summary>
		/// Stores the chosen touch mode, then calls EnableAll so it takes effect.
		/// </summary>
		public static void SetTouchModeByUser(string touchMode)
		{
			TouchModeByUser = touchMode;
			EnableAll();
		}

        /// <summary>
        /// Fast-access indices are resolved once, when the class is first used.
        /// </summary>
        static GameUtil()
		{
			FastCharacterComponentIndex = new ComponentBinding(typeof(CharacterComponent)).fastGetCachedIndex;
			FastStaticCharacterComponentIndex = new ComponentBinding(typeof(StaticCharacterComponent)).fastGetCachedIndex;
		}

		/// <summary>
		/// Reading Visual is the whole check; the value read is discarded.
		/// </summary>
		public static void CheckFastGetCharacterValidity(CharacterComponent characterComponent)
		{
			var testCC = characterComponent.Visual;
		}
	}
}
