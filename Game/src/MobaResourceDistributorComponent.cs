/*
 * Hands out gold and XP to the players of a MOBA match. It tracks players through the creation and
 * destruction events, and on each update turns a faction player's MasterOfGuns XP into levels,
 * soft currency and gold. When a character dies, DetermineKiller works out the killer and
 * assistants from the damage history. BroadcastKillNotification then raises KillNotificationEvent
 * and pays champion and non-champion kill rewards, reading the first-blood flag before setting it.
 * Rewards are written only on a multiplayer server, without a multiplayer component, or outside a
 * server or client session; the amounts are logged whenever the role is not a multiplayer server.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Util;
using Game.Util;

namespace Game
{
using Ixtarex.Aspects;
using Ixtarex.Engine;
    
    class MOBAResourceDistributorComponent : Component, IFastAccess
    {
        /// <summary>
        /// Raised before any reward is paid, with the same assistants list the rewards use.
        /// </summary>
        public delegate void KillNotificationEventDelegate(CharacterComponent deadCharacter, CharacterComponent killerCharacter, List<CharacterComponent> assistants);
        public event KillNotificationEventDelegate KillNotificationEvent;

        private MOBADataComponent mobaData;
        private MultiplayerComponent multiplayer;
        private HudComponent hud;
        /// <summary>
        /// Filled and emptied by the player events. OnUpdate and the reward methods only touch
        /// players in this list.
        /// </summary>
        private List<PlayerComponent> players = new List<PlayerComponent>();
        /// <summary>
        /// Kept per component instance. It is set after every broadcast kill, champion or not, so
        /// the first-blood bonus is paid only if the first broadcast kill is a champion's.
        /// </summary>
        private bool firstBloodGiven;
        private ApplicationRole applicationRole;
        /// <summary>
        /// Static, shared by every instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        
        protected override void OnCreate()
        {
            mobaData = World.Root.GetComponent<MOBADataComponent>(true);
            multiplayer = World.Root.GetComponent<MultiplayerComponent>(true);
            hud = World.Root.GetComponent<HudComponent>(true);
            applicationRole = new ApplicationRole(World);
            
            // The same handlers are removed in OnDestroy.
            World.Root.AddHandler(CharacterComponent.CharacterDeathEvent, OnCharacterDead);
            World.Root.AddHandler(PlayerComponent.PlayerCreationEvent, OnPlayerCreated);
            World.Root.AddHandler(PlayerComponent.PlayerDestructionEvent, OnPlayerDestroyed);
        }

        public override void OnUpdate()
        {
            if (players == null)
            {
                return;
            }
            
            for (int i = 0; i < players.Count; i += 1)
            {
                PlayerComponent player = players[i];

                if (player.IsFactionPlayer == false)
                {
                    // Standard enemy AI, we don't give them presents
                    continue;
                }
                // MaxLevel comes from the BaseRespawnDelays entry and is 60 when that entry is
                // missing.
                if (player.Level >= mobaData.MaxLevel)
                {
                    continue;
                }
                // Negative gold or XP is replaced by the starting gold and zero XP.
                if (player.Gold < 0 || player.XP < 0)
                {
                    player.Gold = mobaData.Gold.StartingValue;
                    player.XP = 0;
                }

                bool changed = false; 
                int xp = player.MasterOfGuns.GetXP();
                // The per-level XP bonus setting is floored to an int and used here as the
                // percentage for passive income.
                int percentage = (int)System.Math.Floor(mobaData.ChampionsXPAndGoldGain.XPPercentageBonusPerLevelDelta);
                
                // Integer math except the final divide. With xp 720 and percentage 10: 720 × 10 /
                // 200 = 36, then (720 + 36) / 72 = 10.5, floored to 10. The result is added only
                // to the soft currency passed to MasterOfGuns; player.Gold itself does not change
                // here.
                int continuousIncrease = (int)System.Math.Floor((float)(xp + (xp * percentage / 200)) / 72);

                player.MasterOfGuns.SetPlayerSoftCurrency(player.Gold + continuousIncrease);

                if (player.XP != xp)
                {
                    // Our xp has increased due to regular xp gains
                    player.XP = xp;
                    changed = true;
                }

                // Resetting xp and recalculate the level. Also taking into account that with this approach you can actually
                // level up multiple times at once - this is intentional
                while (player.XP >= player.MasterOfGuns.GetRequiredXPForNextLevel())
                {
                    // Each level-up subtracts the requirement, which is read again on every
                    // iteration; it must be positive or the loop never ends. For example, XP 250
                    // with a requirement of 100 gives two levels and leaves 50. Each level adds
                    // half the starting gold by integer division, so 501 adds 250.
                    player.XP = player.XP - player.MasterOfGuns.GetRequiredXPForNextLevel();
                    player.Level = player.Level + 1;

                    player.Gold = player.Gold + mobaData.Gold.StartingValue / 2;
                    changed = true;
                }

                if (changed)
                {
                    // The results go back to MasterOfGuns only when something changed, and the HUD
                    // is refreshed only for the local player.
                    player.MasterOfGuns.SetPlayerXP(player.XP);
                    player.MasterOfGuns.SetPlayerLevel(player.Level);
                    player.MasterOfGuns.SetPlayerMOBASoftCurrency(player.Gold);

                    if (player.IsLocalPlayer)
                    {
                        HudComponent hudComponentProxy = World.Root.GetComponent<HudComponent>(true);
                        hudComponentProxy.UpdatePlayerCharacterInfo(player.CharacterObject);
                    }
                }
            }
        }

        protected override void OnDestroy()
        {
            World.Root.RemoveHandler(CharacterComponent.CharacterDeathEvent, OnCharacterDead);
            World.Root.RemoveHandler(PlayerComponent.PlayerCreationEvent, OnPlayerCreated);
            World.Root.RemoveHandler(PlayerComponent.PlayerDestructionEvent, OnPlayerDestroyed);
        }

        /// <summary>
        /// Deaths without a killer or a character are ignored. The rest go on only when Killer is
        /// not itself a CharacterComponent; the killer is then resolved from the attacker and the
        /// damage history.
        /// </summary>
        private void OnCharacterDead(IRoutedEventNode sender, CharacterDeathEventArgs e)
        {
            if (e.Killer == null || e.Character == null)
            {
                return;
            }

            CharacterComponent deadCharacter = e.Character;
            
            if (!(e.Killer is CharacterComponent))
            {
                DetermineKiller(deadCharacter, e.Killer, out CharacterComponent killer, out List<CharacterComponent> assistants);
                BroadcastKillNotification(deadCharacter, killer, assistants);
            }
        }
        
        /// <summary>
        /// The order matters: the champion reward reads firstBloodGiven before the last line sets
        /// it.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
        private void BroadcastKillNotification(CharacterComponent deadCharacter, CharacterComponent killerCharacter, List<CharacterComponent> assistants)
        {
            KillNotificationEvent?.Invoke(deadCharacter, killerCharacter, assistants);
            CalculateXPAndGoldGainForChampions(deadCharacter, killerCharacter, assistants);
            CalculateXPAndGoldGainForNonChampions(deadCharacter, killerCharacter);
            firstBloodGiven = true;
        }
        
        private void OnPlayerCreated(IRoutedEventNode sender, PlayerEventArgs e)
        {
            // Only the server, or a game with no network session, resets economy state. The
            // players, the new one with them, go back to starting gold and level 1 each time a
            // player is created.
            players.Add(e.Player);
            if (applicationRole.IsMultiplayerServer || multiplayer == null || !applicationRole.IsServerOrClientMultiplayer)
            {
                // Sets the MasterOfGuns soft currency and level for every listed player;
                // player.Gold is not touched.
                players.ForEach(x => x.MasterOfGuns.SetPlayerSoftCurrency(mobaData.Gold.StartingValue));
                
                players.ForEach(x => x.MasterOfGuns.SetPlayerLevel(1));
            }
        }

        private void OnPlayerDestroyed(IRoutedEventNode sender, PlayerEventArgs e)
        {
            // Removing a player that is not in the list does nothing.
            players.Remove(e.Player);
        }
        
        private void DetermineKiller(CharacterComponent deadCharacter, Ixtarex.Engine.GameObject lastHitter, out CharacterComponent killer, out List<CharacterComponent> assistants)
        {
            // A new list on each call; the caller passes it to the event and to the rewards.
            assistants = new List<CharacterComponent>();

            // Attacker wins when it is a CharacterComponent, otherwise the last hitter's
            // CharacterComponent is used. If both fail, killer stays null and the history walk
            // below may find one.
            killer = (deadCharacter.Attacker as CharacterComponent) ??
                lastHitter?.GetComponent<CharacterComponent>() ??
                null;

            CharacterComponent lastAlliedChampionHitter = null;
            // A character with no match player (a spawner's minion) is on its own faction.
            FactionComponent deadFaction = deadCharacter.Controller?.Faction ?? deadCharacter.Faction;
            
            // Walks the history from its last entry back to its first.
            for (int i = deadCharacter.DamageInfoHistory.Length - 1; i >= 0; --i)
            {
                DamageInfo damage = deadCharacter.DamageInfoHistory[i];

                // Runs only while no killer is known. The first enemy champion damager met (not
                // the dead character, not a Happy game type, another faction) becomes the killer.
                // An allied champion damager is remembered instead, and later allied entries in
                // the walk overwrite it.
                if (killer == null)
                {
                    // First, try to find the last enemy champion damager
                    if (damage.Instigator.Controller != null
                        && damage.Instigator.Controller.Character != null
                        && damage.Instigator.Controller.Character != deadCharacter
                        && damage.Instigator.Controller.Character.Controller != null
                        && damage.Instigator.Controller.Character.Controller.GameType != PlayerComponent.GameTypes.Happy
                        && damage.Instigator.Controller.Character.Controller.Faction != deadFaction)
                    {
                        killer = damage.Instigator.Controller.Character;
                    }
                    // If there wasn't an enemy champion damager find the closest allied champion damager
                    else if (damage.Instigator.Controller != null
                        && damage.Instigator.Controller.Character != null
                        && damage.Instigator.Controller.Character.Controller != null
                        && damage.Instigator.Controller.Character.Controller.GameType != PlayerComponent.GameTypes.Happy
                        && damage.Instigator.Controller.Character.Controller.Faction == deadFaction)
                    {
                        lastAlliedChampionHitter = damage.Instigator.Controller.Character;
                    }
                }

                // Only consider champions who dealt damage to the dead champion in the last 8 seconds
                if (deadCharacter.CurrentRoundTime - damage.When <= mobaData.AssistCreditDurationSecs)
                {
                    // An assist needs an enemy champion other than the killer, plus either a
                    // combat timestamp later than its controller's Timestamp or at least one kill.
                    // Each champion is added once.
                    if (damage.Instigator.Controller != null 
                        && damage.Instigator.Controller.Character != null 
                        && damage.Instigator.Controller.Character != deadCharacter
                        && damage.Instigator.Controller.Character.Controller != null
                        && damage.Instigator.Controller.Character.Controller.GameType != PlayerComponent.GameTypes.Happy
                        && damage.Instigator.Controller.Character.Controller.Faction != deadFaction
                        && damage.Instigator.Controller.Character != killer
                        && (damage.Instigator.Controller.Character.CombatXpTimeoutTimestamp > damage.Instigator.Controller.Timestamp || damage.Instigator.Controller.Kills > 0))
                    {
                        // This champion has the chance to receive an assist           
                        if (!assistants.Contains(damage.Instigator.Controller.Character))
                        {
                            assistants.Add(damage.Instigator.Controller.Character);
                        }
                    }
                }
            }
            
            // Without a killer, the allied hitter found above gets an assist. If there is none,
            // the damage history is logged and nobody gets killer credit.
            if (killer == null)
            {
                // If an allied champion killed an enemy champion and that enemy champion didn't hit them in the last 8 seconds
                if (lastAlliedChampionHitter != null)
                {
                    assistants.Add(lastAlliedChampionHitter);
                    Log.Warning($"WARNING: {deadCharacter} was killed by {killer} and they haven't damaged it in the last 8 seconds - Last allied champion damager found, awarding assist!");
                }
                else
                {
                    // When a champions dies and it didn't receive damage from anybody in the last 8 seconds then wtf happened?
                    Log.Warning($"WARNING: {deadCharacter} was killed by {killer} and they haven't damaged it in the last 8 seconds - Killer credit lost. Damage stack:");
                    for (int i = deadCharacter.DamageInfoHistory.Length - 1; i >= 0; --i)
                    {
                        DamageInfo damage = deadCharacter.DamageInfoHistory[i];
                        Log.Info($"{damage.Instigator}: {damage.When}, \n");
                    }
                }
            }
        }

        
        private void CalculateXPAndGoldGainForChampions(CharacterComponent deadCharacter, CharacterComponent killer, List<CharacterComponent> assistants)
        {
            CharacterComponent victim = deadCharacter;
            
            if (!victim.IsChampion)
            {
                // The character who died is not a hero - don't give any XP or gold for it
                return;
            }
            
            // All values are per player, even for the assistants
            int xpToGivePerPlayer = (int)System.Math.Floor(victim.Controller.Level * mobaData.ChampionsXPAndGoldGain.XPGainPercentageOfNextLevel / 100.0f * mobaData.Levels[victim.Controller.Level].XPForNextLevel);
            int killerGoldToGivePerPlayer = mobaData.ChampionsXPAndGoldGain.KillerGoldGain;
            // Assistants share one pool. 90 over three assistants gives 30 each, and 100 over
            // three gives 33 by integer division; with no assistants the divisor is 1.
            int assistantsGoldToGivePerPlayer = mobaData.ChampionsXPAndGoldGain.AssistantsGoldGain / (assistants.Count > 0 ? assistants.Count : 1);
            
            // Calculate rubber band value
            float maxPercentage = 200.0f;
            // The bonus is per level of difference and is clamped to zero or below, so it only
            // lowers the reward when the killer outranks the victim. With 10 per level, victim
            // level 3 and killer level 6, the bonus is −30, giving a multiplier of (200 − 30) /
            // 100 = 1.7. A killer with no match player (a minion) counts its own level.
            float percentageBonus = mobaData.ChampionsXPAndGoldGain.XPPercentageBonusPerLevelDelta * (victim.Controller.Level - (killer.Controller?.Level ?? killer.Level));

            if (percentageBonus > 0)
            {
                percentageBonus = 0;
            }

            float percentage = (maxPercentage + percentageBonus) / 100;
            if (percentage > maxPercentage / 100) // Max 200% boost
            {
                percentage = maxPercentage / 100;
            }

            // XPMinPercentageValue is a lower bound on the multiplier and is compared as a
            // fraction such as 1.7, not as a percentage.
            if (percentage < mobaData.ChampionsXPAndGoldGain.XPMinPercentageValue)
            {
                percentage = mobaData.ChampionsXPAndGoldGain.XPMinPercentageValue;
            }

            // The multiplier scales the XP and both gold amounts, each floored. The first-blood
            // bonuses added below are not scaled.
            xpToGivePerPlayer = (int)System.Math.Floor(xpToGivePerPlayer * percentage);
            killerGoldToGivePerPlayer = (int)System.Math.Floor(killerGoldToGivePerPlayer * percentage);
            assistantsGoldToGivePerPlayer = (int)System.Math.Floor(assistantsGoldToGivePerPlayer * percentage);
        
            PlayerComponent deadPlayer = victim.Controller;
            if (deadPlayer == null)
            {
                return;
            }
            
            // Added on top of the scaled gold while no kill has been broadcast yet.
            if (!firstBloodGiven)
            {
                killerGoldToGivePerPlayer += mobaData.ChampionsXPAndGoldGain.FirstBloodKillerGoldGain;
                assistantsGoldToGivePerPlayer += mobaData.ChampionsXPAndGoldGain.FirstBloodAssistantsGoldGain;
            }

       
            if (!applicationRole.IsMultiplayerServer)
            {
                Log.Info($"Distributing {killerGoldToGivePerPlayer} softCurrency to {killer}, {assistantsGoldToGivePerPlayer} softCurrency to each one of {assistants.Count} assistants and {xpToGivePerPlayer} xp to every player");
            }
            
            if (applicationRole.IsMultiplayerServer || multiplayer == null || !applicationRole.IsServerOrClientMultiplayer)
            {
                // Gold goes to the listed player who controls the killer and to each listed
                // assistant's controller; anyone not in the list gets nothing.
                int killerIndex = players.FindIndex(x => x == killer.Controller);
                if (killerIndex != -1)
                {
                    players[killerIndex].Gold = players[killerIndex].Gold + killerGoldToGivePerPlayer;
                }
                 
                assistants.ForEach(x =>
                {
                    int assistantIndex = players.FindIndex(y => y == x.Controller);
                    if (assistantIndex != -1)
                    {
                        players[assistantIndex].Gold = players[assistantIndex].Gold + assistantsGoldToGivePerPlayer;
                    }
                });
                    
                // Players sharing the victim's faction get the XP. Every other player gets a
                // minimap marker at the victim's FlashPoint when one is set and the victim is a
                // faction player.
                players.ForEach(x =>
                {
                    if (x.Faction == victim.Faction)
                    {
                        x.XP = x.XP + xpToGivePerPlayer;
                    }
                    else
                    {
                        if (deadPlayer != null && deadPlayer.FlashPoint != Vector3.Zero && deadPlayer.IsFactionPlayer)
                        {
                            x.AddMinimapMarkerToQueue(deadPlayer.FlashPoint, 30f, x.Faction, 9, MinimapMarkerTypes.DeadNPC);
                        }
                    }
                });
            }   
        }
        
        private void CalculateXPAndGoldGainForNonChampions(CharacterComponent deadCharacter, CharacterComponent killer)
        {
            if (deadCharacter.IsChampion || killer == null)
            {
                return;
            }
            
            // All-zero defaults apply when neither lookup matches, and the kill then gives
            // nothing.
            MOBADataComponent.XPAndGoldGain currentUnitXPAndGoldGain = new MOBADataComponent.XPAndGoldGain();
            
            // Looked up first by the runtime type name, then, for generator spawns, by the
            // generator type, which takes precedence when both match.
            if (mobaData.XPAndGoldGains.ContainsKey(deadCharacter.GetType().Name))
            {
                currentUnitXPAndGoldGain = mobaData.XPAndGoldGains[deadCharacter.GetType().Name];
            }
            {
                if ((int)deadCharacter.SpawnReason == (int)CharacterComponent.SpawnReasons.CHARACTER_SPAWNED_BY_GENERATOR)
                {
                    if (mobaData.XPAndGoldGains.ContainsKey(deadCharacter.OriginatorGeneratorType))
                    {
                        currentUnitXPAndGoldGain = mobaData.XPAndGoldGains[deadCharacter.OriginatorGeneratorType];
                    }
                }
            }

            int xpToGiveToAlliedChampions = 0;
            int goldToGivePerPlayer = 0;
            // Without a controlling player, the killer's side gets no XP or gold, and every listed
            // player falls into the else branch and gets GlobalXP.
            int xpToGiveToEnemyChampions = currentUnitXPAndGoldGain.GlobalXP;
            
            PlayerComponent pc = killer.Controller;
            if (pc != null)
            {
                xpToGiveToAlliedChampions = currentUnitXPAndGoldGain.PassiveXP;
                goldToGivePerPlayer = currentUnitXPAndGoldGain.LastHitGold;
                xpToGiveToEnemyChampions = currentUnitXPAndGoldGain.GlobalXP;
            }

            if (!applicationRole.IsMultiplayerServer)
            {
                Log.Info($"Distributing {goldToGivePerPlayer} soft currency to {killer}, {xpToGiveToAlliedChampions} xp to the allied team and {xpToGiveToEnemyChampions} xp to the other team!");
            }
            
            if (applicationRole.IsMultiplayerServer || multiplayer == null || !applicationRole.IsServerOrClientMultiplayer)
            {
                players.ForEach(x =>
                {
                    // The killer's faction gets PassiveXP, only the player equal to the
                    // controller's Player gets LastHitGold, and the other side gets GlobalXP.
                    if (pc != null && x.Faction == pc.Faction)
                    {
                        x.XP = x.XP + xpToGiveToAlliedChampions;
                        if (x == pc.Player)
                        {
                            x.Gold = x.Gold + goldToGivePerPlayer;
                        }
                    }
                    else
                    {
                        x.XP = x.XP + xpToGiveToEnemyChampions;
                    }
                });   
            }
        }


        /// <summary>
        /// Sets the fast access map value for token/level, used to cache property values.
        /// Do not call this function externally.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Unboxes the value to int, so a value of any other type throws; the map is static and
            // shared.
            __FastAccessMap[new FastTokenKey(token, level)] = (int)value;
        } 
    }
}
