/*
 * Skill effect that changes the game speed through a GameSpeedComponent on the same object. That
 * component is switched off at creation. StartWarpTimeSpeed switches it on with the configured
 * speed, and EndWarpTimeSpeed sets the override back to 1 on every GameSpeedComponent that
 * GetComponentsInChildren returns. While the warp holds, OnUpdate lifts and turns the object each
 * frame and EffectInProgress reports true.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    [Scriptable]
    [Component("Skills/TimeWarp", false)]
    class SkillTimeWarpComponent : SkillEffectComponent
    {
        enum TimeWarpState
        {
            None,
            FadeIn,
            FadeOut,
            Holding
        }

        float timeSpeedValue;
        public float TimeSpeedValue
        {
            // Zero or negative values become 1: 0.5 is kept, -2 becomes 1.
            set { timeSpeedValue = value > 0.0f ? value : 1.0f; }
        }

        float fadeIn;
        public float FadeInTimeInSeconds
        {
            // Negative fade times become 0.
            set { fadeIn = value > 0.0f ? value : 0.0f; }
        }

        float fadeOut;
        public float FadeOutTimeInSeconds
        {
            set { fadeOut = value > 0.0f ? value : 0.0f; }
        }

        TimeWarpState state;
        bool applyClamped;
        GameSpeedComponent gameSpeed;

        public override bool EffectInProgress
        {
            get { return state != TimeWarpState.None; }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            gameSpeed = GameObject.GetComponent<GameSpeedComponent>();
            if (gameSpeed != null)
                gameSpeed.Enabled = false;
            applyClamped = false; 
        }

        public override void OnUpdate()
        {
            if(state != TimeWarpState.None)
            {
                // Rises 0.1 * 65 = 6.5 units per unit of DeltaTime while the warp holds.
                GameObject.LocalPosition += World.DeltaTime * .1f * Vector3.Up * 65.0f;
                GameObject.LocalRotation *= Quaternion.FromAngleAxis(World.DeltaTime * 5.0f, Vector3.Up);
            }
        }
        
        [Scriptable]
        public void StartWarpTimeSpeed()
        {
            state = TimeWarpState.Holding;
            if (gameSpeed != null)
            {
                gameSpeed.Enabled = true;
                gameSpeed.OverrideSpeed = timeSpeedValue;
            }
        }

        [Scriptable]
        public void EndWarpTimeSpeed()
        {
            // The speed component stays enabled; only its override returns to 1.
            state = TimeWarpState.None;

            var gsl = GameObject.GetComponentsInChildren<GameSpeedComponent>();
            foreach (var gs in gsl)
                gs.OverrideSpeed = 1.0f;
        }
    }
}
