/*
 * A behaviour-tree action that wakes its owner character once the character followed by the
 * world's MainCharacterManagerComponent comes within OnPlayerRange. Init caches the owner's
 * blackboard and character and subscribes to the manager's character changes, which keep the
 * followed character current; OnStop drops that subscription. Each Run succeeds at once if the
 * blackboard already holds a Player. Otherwise it measures the distance, and on waking stores the
 * followed character under Player.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Aspects;

namespace Ixtarex.Sequences
{
    [SequenceBlock("WakeUp", "Behaviour Tree/Actions/AI")]
    class BT_Action_WakeUp : BT_ActionBlock
    {
        /// <summary>
        /// Wake distance compared with Vector3.Distance in Run; the test is inclusive, so with 5 a
        /// followed character exactly 5 units away wakes the owner.
        /// </summary>
        float onPlayerRange;
        float patrolDistance;
        bool onAnyPlayerAction;

        /// <summary>
        /// The owner's blackboard; its Player key doubles as the awake mark that lets Run succeed
        /// without a distance check.
        /// </summary>
        Game.BlackBoardComponent BB = null;
        Game.CharacterComponent character = null;
        Game.MainCharacterManagerComponent mainCharacterManager = null;
        /// <summary>
        /// The character whose distance is measured; while it is null, Run fails unless the
        /// blackboard already holds a Player.
        /// </summary>
        Game.CharacterComponent currentCharacterFollowed = null;
        Game.BuffComponent buffCmp = null;

        [BlockProperty]
        public float OnPlayerRange { 
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { onPlayerRange = value; }
        }  

        [BlockProperty]
        public float PatrolDistance { 
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        } 

        [BlockProperty]
        public bool OnAnyPlayerAction { 
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BT_Action_WakeUp()
        {

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            // Both components are looked up on the script owner by type name; the owner needs a
            // CharacterComponent, since the manager search reads its World.
            BB = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.BlackBoardComponent).Name) as Game.BlackBoardComponent);
            character = (context.GetScriptOwner().GetGameObjectComponent(typeof(Game.CharacterComponent).Name) as Game.CharacterComponent);
            // Searched among the children of the world root; if none is found the block never
            // subscribes and has no character to follow.
            mainCharacterManager = Game.Helpers.GetComponentInChildren<Game.MainCharacterManagerComponent>(character.World.Root);
            if (mainCharacterManager != null)
            {
                currentCharacterFollowed = mainCharacterManager.CharacterFollowed;
                // Keeps currentCharacterFollowed in step with the manager; OnStop removes this
                // handler.
                mainCharacterManager.CharacterChangedEvent += MainCharacterChanged;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnStop(IScriptContext context)
        {
            // Same null check as Init, so a block whose Init found no manager stops without
            // touching the event.
            if (mainCharacterManager != null)
                mainCharacterManager.CharacterChangedEvent -= MainCharacterChanged;
        }

        /// <summary>
        /// Succeeds once the character is awake: the player's character came within OnPlayerRange
        /// of it (the player it woke for stays known on the blackboard); fails while it sleeps.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // The blackboard check comes first, so once Player is set every later Run succeeds
            // even if the followed character walks out of range.
            if (BB.IsSet(Game.BlackBoardComponent.Keys.Player))
                result.Return(RunResult.Success);
            else if (currentCharacterFollowed != null && Vector3.Distance(currentCharacterFollowed.Position, character.Position) <= onPlayerRange)
                WakeUp(ref result);
            else
                result.Return(RunResult.Failure);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WakeUp(ref RunResult result)
        {
            // Player is written before the wake call, so the next Run takes the first branch
            // instead of waking the character again.
            BB.Set(Game.BlackBoardComponent.Keys.Player, currentCharacterFollowed);
            character.WakeUp(null);
            result.Return(RunResult.Success);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MainCharacterChanged(System.Object sender, Game.MainCharacterChangedEventArgs e)
        {
            // If the event carries null, Run fails until the blackboard holds a Player.
            currentCharacterFollowed = e.CharacterFollowed;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MainCharacterSlaveAdded(System.Object sender, Game.SlaveChangedEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MainCharacterSlaveRemoved(System.Object sender, Game.SlaveChangedEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MainCharacterMoveInputChanged(System.Object sender, System.EventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MainCharacterAnySkillStarted(System.Object sender, Game.SkillComponent e)
        {
        }
    }
}
