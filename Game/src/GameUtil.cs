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
			FastStaticCharacterComponentIndex = new ComponentBinding(typeof(StaticCharacterSynchronizationComponent)).fastGetCachedIndex;
		}

		/// <summary>
		/// Reading Visual is the whole check; the value read is discarded.
		/// </summary>
		public static void CheckFastGetCharacterValidity(CharacterComponent characterComponent)
		{
			var testCC = characterComponent.VisualCharacter;
		}

		/// <summary>
		/// Raised with the wheel camera's distance and whether interactive objects take the right
		/// click, each time they are set (the camera controls listen).
		/// </summary>
		public static event System.Action<float, bool> WheelCameraValuesChanged;

		/// <summary>
		/// Raised with the user's touch mode and interaction mode when all the controls are enabled
		/// again under them (the input controls listen).
		/// </summary>
		public static event System.Action<string, int> AllEnabled;

		/// <summary>
		/// Applies the wheel camera settings: tells the camera controls.
		/// </summary>
		public static void SetWheelCameraValues()
		{
			WheelCameraValuesChanged?.Invoke(distanceWheelCamera, hasInteractiveObjRClick);
		}

		/// <summary>
		/// Enables all the controls under the user's touch mode: tells the input controls.
		/// </summary>
		public static void EnableAll()
		{
			AllEnabled?.Invoke(TouchModeByUser, s_UserInteractionMode);
		}
	}
}
