/*
 * Engine component that receives the HUD's controls (joystick, skill buttons, screen touches and a
 * camera drag zone) and relates them to HudGamepad input sources. The constructor builds
 * hudButtonMap, which sends each of the 14 HudSkillButtonId values to the InputSource of the same
 * name. UpdateSkillButton uses that map when a button is released: if the button is enabled and
 * maps to one of the six skill sources, the followed main character starts the skill at the
 * matching HUD position. Nested event-argument types carry a switched-to character's spawn info or
 * a touch's screen position and pressed flag. A static name table indexes the methods and events
 * for IFastAccess.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Logs;

using Newtonsoft.Json.Linq;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game
{
	[KeepInHeadlessMode(false)]
	[Component("UI/Hud Gamepad", false)]
	public class HudGamepadComponent : Component, IFastAccess
	{
		//Joystick + buton skill
		public enum HudSkillButtonId
		{
			/// <summary>
			/// UpdateSkillButton reaches InputSource through hudButtonMap, not through these
			/// numbers, so FirstSkillJoystick = 0 and FirstSkill = 8 need not agree.
			/// </summary>
			FirstSkillJoystick = 0,
			SecondSkillJoystick = 1,
			ThirdSkillJoystick = 2,
			FourthSkillJoystick = 3,
			FifthSkillJoystick = 4,
			AutoAttackSkillJoystick = 5,
			/// <summary>
			/// The MOBA, zone, cancel, lock, pause and auto-mode ids map to sources after
			/// AutoAttackSkill, so releasing them never starts a skill in UpdateSkillButton.
			/// </summary>
			MOBAAutoAttackMinion = 6,
			MOBAAutoAttackTower = 7,
			InCancelZone = 8,
			CancelSkill = 9,
			InLockZone = 10,
			LockSkill = 11,
			Pause = 12,
			AutoMode = 13
		}

		/// <summary>
		/// The getters return the backing fields and the setters are internal, so only code in this
		/// assembly can assign HeroID and Targetable.
		/// </summary>
		public class DirectTargetingCharacter
		{
			string _HeroID;
			public string HeroID
			{
				get
				{
					return _HeroID;
				}
				[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] internal set
				{
				}
			}


			bool _Targetable;
			public bool Targetable
			{
				[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] get
				{
					return _Targetable;
				}
				[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] internal set
				{
				}
			}
		}

		//-----------------------------------------------------------------------------------------
		public class SwitchCharacterEventArgs : EventArgs
		{
			/// <summary>
			/// Holds the spawn info passed to the constructor, whatever its Id-style name suggests;
			/// it is readonly, so each event's value is fixed once created.
			/// </summary>
			public readonly CharacterSpawnInfo newCharacterId;
			//-----------------------------------------------------------------------------------------
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
			public SwitchCharacterEventArgs(CharacterSpawnInfo id)
			{
				newCharacterId = id;
			}
		}

		//-----------------------------------------------------------------------------------------
		public class ScreenTouchEventArgs : EventArgs
		{
			/// <summary>
			/// Both fields are readonly and set in the constructor, which takes the screen position
			/// first and then pressed, the reverse of the field order.
			/// </summary>
			public readonly bool pressed;
			public readonly Vector2 screenPosition;
			//-----------------------------------------------------------------------------------------
			public ScreenTouchEventArgs(Vector2 screenPosition, bool pressed)
			{
				this.pressed = pressed;
				this.screenPosition = screenPosition;
			}
		}

		//-----------------------------------------------------------------------------------------
		public event EventHandler<SwitchCharacterEventArgs> SwitchCharacterEvent
		{
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] add {}
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] remove {}
		}

		public event EventHandler<ScreenTouchEventArgs> OnScreenTouch
		{
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] add {}
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] remove {}
		}

		public event EventHandler<ScreenTouchEventArgs> OnMOBACameraDragZoneTouch
		{
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] add {}
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] remove {}
		}

		public event EventHandler OnPlayerMoveStarted
		{
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] add {}
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] remove {}
		}
		//-----------------------------------------------------------------------------------------
		private readonly Dictionary<HudSkillButtonId, HudGamepad.InputSource> hudButtonMap;
		/// <summary>
		/// Starts null, so the component holds no gamepad until one is assigned.
		/// </summary>
		private HudGamepad hudGamepad = null;
		private bool _isInCancelZone = false;
		private bool _isInLockZone = false;
		private GamepadSettings settings;
		//-----------------------------------------------------------------------------------------
		public bool IsInCancelZone
		{
			// Write-only property: callers can set the cancel-zone state but cannot read it back
			// through this property.
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] set {}
		}

		public bool IsInLockZone
		{
			// Write-only like IsInCancelZone; callers can set the lock-zone state but cannot read
			// it back.
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] set {}
		}
			
		bool _isMovingSkill = false;
		bool _isMoving = false;

		public GamepadSettings Settings
		{
			// Write-only; no getter exposes the settings.
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] set
			{
			}
		}
		//-----------------------------------------------------------------------------------------
		[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
		}

		//-----------------------------------------------------------------------------------------
		[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateJoystickButton(Vector2 ratio, bool isPressed)
		{

		}

		[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateMove(Vector2 ratio)
		{

		}

		//-----------------------------------------------------------------------------------------
		[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateSkillButton(HudSkillButtonId buttonId, Vector2 ratio, bool isPressed, bool isDisabled)
		{
			// A skill button let go while enabled starts the main character's skill of that HUD
			// place (the skill inputs follow the skill positions from FirstSkill on).
			HudGamepad.InputSource input;
			// Returns early unless all of these hold: the button was released, it is enabled, its
			// id is in hudButtonMap, and the mapped source lies in FirstSkill..AutoAttackSkill (8
			// to 13). The || chain short-circuits, so the map is queried only for enabled
			// releases, and input is compared only after a successful lookup. For example,
			// ThirdSkillJoystick maps to ThirdSkill (10) and passes, giving position 10 - 8 = 2,
			// while MOBAAutoAttackMinion maps to 14 and returns.
			if (isPressed || isDisabled || !hudButtonMap.TryGetValue(buttonId, out input) || input < HudGamepad.InputSource.FirstSkill || input > HudGamepad.InputSource.AutoAttackSkill)
				return;
			// The null-conditional access makes a missing manager instance end the same way as a
			// manager with no followed character: no skill starts.
			CharacterComponent character = MainCharacterManagerComponent.Instance?.CharacterFollowed;
			if (character != null)
				character.StartSkill((SkillComponent.SkillHudPositionId)(input - HudGamepad.InputSource.FirstSkill));
		}

		//-----------------------------------------------------------------------------------------
		[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
		public void OnSwitchCharacter(CharacterSpawnInfo characterId)
		{

		}

		//-----------------------------------------------------------------------------------------
		[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
		public void GameButton(HudSkillButtonId buttonId, bool pressed)
		{

		}

		//-----------------------------------------------------------------------------------------
		[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
		public void ScreenTouch(Vector2 screenPosition, bool pressed)
		{

		}

		//-----------------------------------------------------------------------------------------
		[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
		public void MOBACameraDragZone(Vector2 screenPosition, bool pressed)
		{

		}

		//-----------------------------------------------------------------------------------------
		[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
		}

		//-----------------------------------------------------------------------------------------
		[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
		private void ReleaseSkillJoystick()
		{

		}


		private bool IsMovingSkill
		{
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] get { return _isMovingSkill; }
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] set
			{
			}
		}

		private bool IsMoving
		{
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] get { return _isMoving; }
			[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)] set
			{
			}
		}

		[NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDirectTargetingCharacter(DirectTargetingCharacter targetCharacter)
		{

		}

		/// <summary>
		/// Values run 0 to 11 in declaration order, with the eight methods first and the four
		/// events after them. Each group (OnStart and OnStop, the other public methods, and the
		/// events) shares one second key value. The collection initializer calls Add, so a
		/// duplicate key would throw during static initialization.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey,int> {
            {new FastTokenKey("OnStart",0), 0},
            {new FastTokenKey("UpdateJoystickButton",-1), 1},
            {new FastTokenKey("UpdateSkillButton",-1), 2},
            {new FastTokenKey("OnSwitchCharacter",-1), 3},
            {new FastTokenKey("GameButton",-1), 4},
            {new FastTokenKey("ScreenTouch",-1), 5},
            {new FastTokenKey("MOBACameraDragZone",-1), 6},
            {new FastTokenKey("OnStop",0), 7},
            {new FastTokenKey("SwitchCharacterEvent",-10031), 8},
            {new FastTokenKey("OnScreenTouch",-10031), 9},
            {new FastTokenKey("OnMOBACameraDragZoneTouch",-10031), 10},
            {new FastTokenKey("OnPlayerMoveStarted",-10031), 11},
        };

        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

		/// <summary>
		/// Every HudSkillButtonId member gets an entry, so TryGetValue in UpdateSkillButton fails
		/// only for a value cast from an integer outside 0 to 13. The move, skill-stick,
		/// MovingSkill and Moving sources have no button id and are never reached through this map.
		/// </summary>
		public HudGamepadComponent()
            : base()
        {
			// Each HUD button feeds the gamepad input of its own name.
			hudButtonMap = new Dictionary<HudSkillButtonId, HudGamepad.InputSource>
			{
				{ HudSkillButtonId.FirstSkillJoystick, HudGamepad.InputSource.FirstSkill },
				{ HudSkillButtonId.SecondSkillJoystick, HudGamepad.InputSource.SecondSkill },
				{ HudSkillButtonId.ThirdSkillJoystick, HudGamepad.InputSource.ThirdSkill },
				{ HudSkillButtonId.FourthSkillJoystick, HudGamepad.InputSource.FourthSkill },
				{ HudSkillButtonId.FifthSkillJoystick, HudGamepad.InputSource.FifthSkill },
				{ HudSkillButtonId.AutoAttackSkillJoystick, HudGamepad.InputSource.AutoAttackSkill },
				{ HudSkillButtonId.MOBAAutoAttackMinion, HudGamepad.InputSource.MOBAAutoAttackMinion },
				{ HudSkillButtonId.MOBAAutoAttackTower, HudGamepad.InputSource.MOBAAutoAttackTower },
				{ HudSkillButtonId.InCancelZone, HudGamepad.InputSource.InCancelZone },
				{ HudSkillButtonId.CancelSkill, HudGamepad.InputSource.CancelSkill },
				{ HudSkillButtonId.InLockZone, HudGamepad.InputSource.InLockZone },
				{ HudSkillButtonId.LockSkill, HudGamepad.InputSource.LockSkill },
				{ HudSkillButtonId.Pause, HudGamepad.InputSource.Pause },
				{ HudSkillButtonId.AutoMode, HudGamepad.InputSource.AutoMode },
			};
        }
        private System.EventHandler<SwitchCharacterEventArgs> SwitchCharacterEvent_backing;
        private System.EventHandler<ScreenTouchEventArgs> OnScreenTouch_backing;
        private System.EventHandler<ScreenTouchEventArgs> OnMOBACameraDragZoneTouch_backing;
        private System.EventHandler OnPlayerMoveStarted_backing;
    }
}
