/*
 * Keeps a stack of skill components and listens to the world's exception events for its lifetime.
 * OnCreate creates the stack and subscribes to World.ExceptionOccurred. When World.Synchronization
 * exists, it also subscribes to SynchronizationException. OnStop removes the same handlers under
 * the same null check. UpdateSkillTargetSelectorComponent reads the top skill without popping it.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game
{
    class SkillStackComponent : Component
    {
        Stack<SkillComponent> skillStack;

        protected override void OnCreate()
        {
            skillStack = new Stack<SkillComponent>();

            // Unsubscribing in OnStop means the world's events stop calling into this component
            // once it is stopped.
            World.ExceptionOccurred += this.ExceptionOccurred;
            if (World.Synchronization != null) World.Synchronization.SynchronizationException += SynchronizationExceptionOccured;
        }
        public override void OnStop()
        {
            World.ExceptionOccurred -= this.ExceptionOccurred;
            if (World.Synchronization != null) World.Synchronization.SynchronizationException -= SynchronizationExceptionOccured;
        }

        protected override void OnDestroy()
        {

        }

        public void PushSkill(SkillComponent skill, String eventName)
        {

        }

        public void PopSkill()
        {

        }

        /// <summary>
        /// The target selector of the skill on top of the stack selects for that skill.
        /// </summary>
        public void UpdateSkillTargetSelectorComponent()
        {
            // The null check covers calls made before OnCreate creates the stack. The empty check
            // matters because Stack.Peek throws InvalidOperationException on an empty stack.
            if (skillStack == null || skillStack.Count == 0)
            {
                return;
            }

            SkillComponent skill = skillStack.Peek();
            // The selector is looked up on the top skill's own game object; if it has none,
            // nothing changes.
            BaseTargetSelectorComponent selector = skill.GameObject.GetComponent<BaseTargetSelectorComponent>();
            if (selector != null)
            {
                selector.Owner = skill;
            }
        }

        private void LogSkill()
        {
        }

        private void ExceptionOccurred(object sender, World.ExceptionOccurredArgs e)
        {

        }

        /// <summary>
        /// This event passes the raw exception rather than an ExceptionOccurredArgs, so it needs its
        /// own handler.
        /// </summary>
        private void SynchronizationExceptionOccured(Exception obj)
        {

        }
    }
}
