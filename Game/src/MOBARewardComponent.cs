using System;
using System.Linq;
using System.Threading;
using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
#if SERVER
using GameServer.Singletons;
#endif

namespace Game
{
    class MOBARewardComponent : Component
    {
        private MOBADataComponent mobaData;
        private FightManagerComponent fightManager;

        /// <summary>
        /// The players of the match.
        /// </summary>
        private System.Collections.Generic.List<PlayerComponent> LocalPlayer => (MultiplayerComponent.Get()?.Players ?? Enumerable.Empty<PlayerComponent>()).ToList();

        protected override void OnCreate()
        {
            fightManager = GameObject.FindComponent<FightManagerComponent>(true);

            fightManager.FightOverEvent += MOBAGameFinished;
        }

        public override void OnStart()
        {
            mobaData = GameObject.FindComponent<MOBADataComponent>(true);
        }

        public override void OnStop()
        {
            if(fightManager != null)
                fightManager.FightOverEvent -= MOBAGameFinished;
        }

        private async void MOBAGameFinished(object sender, FightOverEventArgs e)
        {
            try
            {
                var cts = new CancellationTokenSource();
                cts.CancelAfter(24 * 60 * 1000);
                var ct = cts.Token;

                for (int i = 0; i < LocalPlayer.Count; i++)
                {
#if SERVER
                    if (World.LocalPlayer[i].FindComponent<OnlinePlayerComponent>() == null)
                        continue;
#endif
                    var playerComponent = LocalPlayer[i];


                    if (!mobaData.GetPostGameAction(playerComponent, out var postGameAction))
                    {
                        continue;
                    }

                    int postGameActionSteps = postGameAction.GetValue();

                    for (int j = 0; j < postGameActionSteps; j++)
                    {
                        if(ct.IsCancellationRequested)
                            break;

                        await playerComponent.SendMessageAsync(PlayerComponent.MessageType.PostGameAction, ct);
                    }
                }

                var playersByFaction = LocalPlayer.GroupBy(x => x.Faction)
                    .Select(x => x.OrderByDescending(y => y.EloScore).ThenByDescending(y => y.Level).First());


                foreach (PlayerComponent x in playersByFaction)
                {
                    if (!mobaData.TeamMVPAction.TryGetValue(x, out var mvpAction))
                        continue;

                    int mvpActionSteps = mvpAction.GetValue();

                    for (int j = 0; j < mvpActionSteps; j++)
                    {
                        if (ct.IsCancellationRequested)
                            break;

                        await x.SendMessageAsync(PlayerComponent.MessageType.PostGameAction, ct);
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, exception: ex);
                throw;
            }
        }
    }
}
