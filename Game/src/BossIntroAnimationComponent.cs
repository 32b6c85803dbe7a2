/*
 * Plays entry animations for a boss or a hero on top of MenuCharacterAnimationComponent, and
 * reports when a boss intro ends. PlayBossIntro stores the wave spawn descriptor and signals its
 * done output once the entry animation completes. PlayHeroIntro looks up the hero's config and
 * signals done right after starting the animation. OnDiscreteMorphemeEvent raises
 * BossIntroFinishedEvent with the stored descriptor when a laugh event arrives anywhere except a
 * multiplayer server.
 */
using Ixtarex.Sequences;
using System;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;

namespace Game
{
    [ScriptableAttribute]
    internal class BossIntroAnimationComponent: MenuCharacterAnimationComponent
    {
        private EventHandler<BossIntroFinishedEventArgs> bossIntroFinishedEvt;
        private string heroID;
        private GameObject bossGO;

        /// <summary>
        /// The descriptor of the boss whose intro plays, given to the finished event.
        /// </summary>
        private WaveSpawnDescriptor SpawnDescriptor { get; set; }

        /// <summary>
        /// The explicit accessors route subscriptions to the private delegate field, which
        /// OnDiscreteMorphemeEvent invokes directly.
        /// </summary>
        [ScriptableAttribute]
        public event EventHandler<BossIntroFinishedEventArgs> BossIntroFinishedEvent
        {
            add
            {
                bossIntroFinishedEvt += value;
            }
            remove
            {
                bossIntroFinishedEvt -= value;
            }
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        [ScriptableAttribute]
        public void PlayBossIntro( WaveSpawnDescriptor spawnDescriptor, int spawnAnimation, GameObject transform, bool delayAnimation, MethodBlock.EventOut done )
        {
            // A null descriptor finishes at once, so the calling sequence is never left waiting.
            if ( spawnDescriptor == null )
            {
                done.Trigger();
                return;
            }

            SpawnDescriptor = spawnDescriptor;
            // done fires from the completion callback, and only if this component's GameObject is
            // still set when the animation ends.
            PlayMorphemeAnimationAsync( spawnDescriptor.EntryAnimation.File, spawnDescriptor.EntryAnimation.Name, null, () =>
            {
                if ( GameObject != null )
                {
                    done.Trigger();
                }
            },  delayAnimation, skillEventName1, skillEventName2, skillEventName3, skillEventName4, stunnedSkillEventName);
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        [ScriptableAttribute]
        public void PlayHeroIntro( string heroID, int spawnAnimation, GameObject transform, bool delayAnimation, MethodBlock.EventOut done )
        {
            if ( heroID == null )
            {
                done.Trigger();
                return;
            }

            this.heroID = heroID;

            var cfg = CharacterConfigManagerComponent.Instance.GetCharConfigByID( heroID );
                        
            // The completion callback is empty, and done is triggered below without waiting for
            // the animation to finish.
            PlayMorphemeAnimationAsync( cfg.EntryAnimation.Graph, cfg.EntryAnimation.Animation, null, () =>
            {
            },  delayAnimation, skillEventName1, skillEventName2, skillEventName3, skillEventName4, stunnedSkillEventName);
            
            done.Trigger();
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        [ScriptableAttribute]
        public void StopBossIntro()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        [ScriptableAttribute]
        public void PlaySpawnAnimation( int spawnAnimation )
        {
            Log.Debug( "PlaySpawnAnimation called." );

            base.PlaySpawnAnimation( spawnAnimation );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void OnDiscreteMorphemeEvent( object sender, MorphemeEventArgs e )
        {
            // Multiplayer servers return here, so the finished event is raised only on other
            // roles.
            if ( new Util.ApplicationRole( World ).IsMultiplayerServer )
            {
                return;
            }

            // Either event name counts. The descriptor passed on is the one from the last
            // PlayBossIntro call, or null if that was never called.
            if ( e.EventName == "Laugh" || e.EventName == "Laughing" )
            {
                if ( bossIntroFinishedEvt != null )
                {
                    bossIntroFinishedEvt( this, new BossIntroFinishedEventArgs { SpawnDescriptor = SpawnDescriptor } );
                }
            }
        }
        
        public class BossIntroFinishedEventArgs: EventArgs
        {
            public WaveSpawnDescriptor SpawnDescriptor { get; set; }
        }
    }
}
