/*
 * Objective for a guild war that finishes when its spawner reports it is out of lives. At start it
 * requires the spawner and registers itself as the fight manager's enemy objective, which hooks
 * the manager to its completion. It then listens for the spawner's out-of-lives event and calls
 * Done from it. Completing this objective makes the fight manager end the fight with the player
 * faction as winner.
 */
namespace Game
{
    using System;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Diagnostics;
    using Ixtarex.Sequences;
    using System.Collections.Generic;
    using Ixtarex.Templates;

    [Scriptable]
    [Component("Gameplay/Objectives/GuildWar")]
    class GuildWarOutOfLivesObjectiveComponent : ObjectiveComponent, IFastAccess
    {
        //=========================================================================
        public GuildWarSpawnerComponent GuildWarSpawner { set { m_GuildWarSpawner = value; } }

        //=========================================================================
        public override void OnStart()
        {
            base.OnStart();
            // The spawner is a precondition: a missing one stops the start with an exception.
            if (m_GuildWarSpawner == null)
                throw new Exception("FootmanSpawner was not set.");

            // Must happen at start so the fight manager is subscribed before the spawner can run
            // out of lives.
            FightManager.EnemyFactionObjective = this;

            m_GuildWarSpawner.OutOfLivesEvent += new EventHandler(SpawnerOutOfLivesEvent);
        }


        //=========================================================================
        public override void OnStop()
        {
            // A new delegate instance still unsubscribes, because delegates compare equal by
            // target and method.
            m_GuildWarSpawner.OutOfLivesEvent -= new EventHandler(SpawnerOutOfLivesEvent);
            base.OnStop();
        }


        //=========================================================================
        void SpawnerOutOfLivesEvent(object sender, EventArgs e)
        {
            // Runs on every out-of-lives report from the spawner, with no condition of its own.
            Done(true);
        }


        //=========================================================================
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Token 0 at level 0 is the only value this component takes; a value that is not a
            // GuildWarSpawnerComponent becomes null.
            if (level == 0)
                switch (token)
                {
                    case 0:
                        {
                            GuildWarSpawner = (value as GuildWarSpawnerComponent);
                            return;
                        }
                }
        }


        private GuildWarSpawnerComponent m_GuildWarSpawner;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
} // Game
