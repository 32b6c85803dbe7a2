/*
 * Manages the tactical view: Enable raises an enter event, and leaving removes the tactical
 * control mode, resets a shader parameter on the level's rim-light materials and raises a disabled
 * event. Leaving happens through ExitTacticalMode or CancelTacticalHold, at the end of a fight, at
 * fight start when the component is flagged as paused, or when the static TacticalMode debug
 * switch is turned off. Each of these paths performs the leaving steps only while that static
 * switch is on. The component hooks the fight manager on its own object at start, and it pauses or
 * resumes play by toggling the game input manager's input.
 */
namespace Game
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Diagnostics;
    using Ixtarex.Aspects;

    [Component("Gameplay/TacticalMode")]
    public class TacticalModeComponent : Component, IFastAccess
    {
        /// <summary>
        /// Per-component flag; ExitTacticalMode acts only while it is true, and fast-access token 0
        /// can set it.
        /// </summary>
        bool m_IsTacticalModeEnabled = false;
        public bool IsTacticalModeEnabled { set { m_IsTacticalModeEnabled = value; } }
        /// <summary>
        /// Read only when the fight starts, to decide whether the leaving steps run then.
        /// </summary>
        bool m_IsPaused = false;
        public bool IsPaused { set { m_IsPaused = value; } }

        /// <summary>
        /// Cone marker orientation from the aim input, set by the skill targeting.
        /// </summary>
        public float ConesFloatingConeOrientationFloat { get; set; }

        public event EventHandler TacticalModeDisabledEvent;
        public event EventHandler TacticalModeEnterEvent;

        /// <summary>
        /// A touch of the screen while the tactical view is held in touch control.
        /// </summary>
        public event Action TouchControlInTacticalMode;

        /// <summary>
        /// Whether the level's control mode manager drives the tactical view by touch.
        /// </summary>
        public bool inTouchControlMode { get { return controlModeManager != null && controlModeManager.TouchControlMode; } }
        string previousTechniqueMap;
        /// <summary>
        /// Filled on the first exit and reused after, so materials created later are not included.
        /// </summary>
        MaterialComponent[] materials;
        MainCharacterManagerComponent mainCharacterManagerCmp;
        ControlModeManager controlModeManager;
        GameInputManagerComponent gameInputManager;
        GridComponent grid;
        FightManagerComponent fightManager;
        /// <summary>
        /// Static, so every TacticalModeComponent shares one switch, set through the TacticalMode
        /// property.
        /// </summary>
        static bool s_TacticalMode;
        static string TechniqueName;

        public override void OnStart()
        {
            // Both components come from this component's own object; the subscriptions below need
            // the fight manager to be there.
            fightManager = GameObject.GetComponent<FightManagerComponent>();
            mainCharacterManagerCmp = GameObject.GetComponent<MainCharacterManagerComponent>();

            // The level's grid, input manager and control mode manager (null when the level has
            // none).
            grid = World.Root.GetComponent<GridComponent>(true);
            // Input pausing and resuming go through this manager.
            gameInputManager = World.Root.GetComponent<GameInputManagerComponent>(true);

            // The leaving steps remove the tactical control mode through this manager, so they
            // need one in the level.
            controlModeManager = World.Root.GetComponent<ControlModeManager>(true);

            fightManager.FightOverEvent += OnFightOver;
            fightManager.FightStartEvent += OnFightStart;
        }

        public override void OnStop()
        {
            // Unsubscribes before leaving the mode, so no fight event can reach a stopped
            // component.
            fightManager.FightOverEvent -= OnFightOver;
            fightManager.FightStartEvent -= OnFightStart;
            ExitTacticalMode();
        }

        public void ExitTacticalMode()
        {
            // Needs both the shared switch and this component's own flag; otherwise nothing
            // changes and no event is raised.
            if (!s_TacticalMode || m_IsTacticalModeEnabled == false)
            {
                return;
            }
            controlModeManager.Remove(ControlModeManager.ControlMode.TacticalMode);

            if (materials == null)
            {
                // Only materials whose technique is exactly "RimLightDM" are collected.
                materials = World.Root.GetComponentsInChildren<MaterialComponent>().Where(e => e.Technique == "RimLightDM").ToArray();
            }

            foreach (MaterialComponent material in materials)
            {
                Material currentMaterial = material.Material;
                // Setting Global_TacModeValue to 0 takes the tactical look off each collected
                // material.
                currentMaterial.SetParameter("Global_TacModeValue", 0);

                if (material.Technique.StartsWith("RealTimeReflection"))
                {
                    ((Texture)currentMaterial.GetValue("Reflections_RTR")).Dispose();
                }
            }

            // Cleared before the event, so handlers see the mode as off.
            m_IsTacticalModeEnabled = false;

            TacticalModeDisabledEvent?.Invoke(this, null);
        }

        /// <summary>
        /// The character enters tactical mode: its enter event is raised.
        /// </summary>
        public void Enable()
        {
            // Does not check the static switch and changes no control mode; it only sets the flag
            // and raises the enter event.
            m_IsTacticalModeEnabled = true;
            TacticalModeEnterEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Ends the hold of the tactical view: the input plays again. Released over a character
        /// (keepTacticalMode), the view stays; otherwise the tactical mode is left as well.
        /// </summary>
        public void CancelTacticalHold(bool keepTacticalMode = false)
        {
            // Returns at once when the mode is not enabled, leaving input as it was.
            if (!m_IsTacticalModeEnabled)
                return;
            // Input plays again before any exit, so the exit's handlers already find input on.
            PlayInTacticalMode();
            if (!keepTacticalMode)
                ExitTacticalMode();
        }

        public void PlayInTacticalMode()
        {
            // Resuming and pausing only switch the game input manager's input; both need one in
            // the level.
            gameInputManager.EnableInput = true;
        }

        public void PauseInTacticalMode()
        {
            gameInputManager.EnableInput = false;
        }

        private void OnFightStart(object sender, EventArgs e)
        {
            NotifyComponents();
        }

        void NotifyComponents()
        {
            // Runs only for a component flagged as paused, once per fight start.
            if (m_IsPaused == true)
            {
                // The enter event fires even when the switch is off. When the switch is on, the
                // leaving steps follow at once without the own-flag check that ExitTacticalMode
                // makes.
                TacticalModeEnterEvent?.Invoke(this, null);
                if (s_TacticalMode)
                {
                    controlModeManager.Remove(ControlModeManager.ControlMode.TacticalMode);

                    if (materials == null)
                    {
                        materials = World.Root.GetComponentsInChildren<MaterialComponent>().Where(e => e.Technique == "RimLightDM").ToArray();
                    }

                    foreach (MaterialComponent material in materials)
                    {
                        Material currentMaterial = material.Material;
                        currentMaterial.SetParameter("Global_TacModeValue", 0);

                        if (material.Technique.StartsWith("RealTimeReflection"))
                        {
                            ((Texture)currentMaterial.GetValue("Reflections_RTR")).Dispose();
                        }
                    }

                    m_IsTacticalModeEnabled = false;

                    TacticalModeDisabledEvent?.Invoke(this, null);
                }
            }
        }

        void OnFightOver(object sender, FightOverEventArgs e)
        {
            // Checks only the shared switch, not this component's flag, so the leaving steps and
            // the disabled event run at every fight end while the switch is on.
            if (s_TacticalMode)
            {
                controlModeManager.Remove(ControlModeManager.ControlMode.TacticalMode);

                if (materials == null)
                {
                    materials = World.Root.GetComponentsInChildren<MaterialComponent>().Where(f => f.Technique == "RimLightDM").ToArray();
                }

                foreach (MaterialComponent material in materials)
                {
                    Material currentMaterial = material.Material;
                    currentMaterial.SetParameter("Global_TacModeValue", 0);

                    if (material.Technique.StartsWith("RealTimeReflection"))
                    {
                        ((Texture)currentMaterial.GetValue("Reflections_RTR")).Dispose();
                    }
                }
                m_IsTacticalModeEnabled = false;

                TacticalModeDisabledEvent?.Invoke(this, null);
            }
        }


        [Debug("AI")]
        public static bool TacticalMode
        {
           set
            {
                // Takes the running MainCharacterManagerComponent's object and expects a
                // TacticalModeComponent on that same object.
                GameObject mainCharacterManagerGo = MainCharacterManagerComponent.Instance.GameObject;
                // The component is looked up on the main character manager's object, so the switch
                // needs one there.
                TacticalModeComponent tacticalModeCmp = mainCharacterManagerGo.GetComponent<TacticalModeComponent>();
                if (!value)
                {
                    // Runs while the switch still holds its old value; switched off from on, the
                    // exit goes through.
                    tacticalModeCmp.ExitTacticalMode();
                }
                else
                {
                    // Turning the switch on does not enter the mode; it clears this component's
                    // flag, so the mode waits for Enable.
                    tacticalModeCmp.m_IsTacticalModeEnabled = false;
                }

                // Stored last, because ExitTacticalMode returns early once the switch reads off.
                s_TacticalMode = value;
            }
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Level 0 only; tokens 0 and 1 match the map below, and other tokens do nothing.
            if (level == 0)
                switch (token)
                {
                    case 0:
                        {
                            IsTacticalModeEnabled = Convert.ToBoolean(value);
                            return;
                        }
                    case 1:
                        {
                            IsPaused = Convert.ToBoolean(value);
                            return;
                        }
                }
        }

        /// <summary>
        /// Maps the property names to the tokens the setter switches on.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>() {
            { new FastTokenKey(1737342469, "IsTacticalModeEnabled"), 0 },
            { new FastTokenKey(-835467487, "IsPaused"), 1 },
        };
    }
}
