/*
 * Updates behaviour-tree roots from one place. Callers add and remove roots through RegisterAI and
 * UnRegisterAI, and each OnUpdate calls UpdateAI on the roots in registration order. OnStop
 * empties the list.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Collections;
using Ixtarex.Sequences;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Game
{
    class AIRootManagerComponent : Component
    {
        List<BT_Root> aiRoots = new List<BT_Root>();

        public override void OnUpdate()
        {
            for (int i = 0; i < aiRoots.Count; ++i)
            {
                aiRoots[i].UpdateAI();
            }
        }

        public override void OnStop()
        {
            aiRoots.Clear();
        }

        public void RegisterAI(BT_Root aiRoot)
        {
            // Duplicates are allowed: a root added twice is updated twice per frame, and each
            // UnRegisterAI removes only one entry.
            aiRoots.Add(aiRoot);
        }

        public void UnRegisterAI(BT_Root aiRoot)
        {
            aiRoots.Remove(aiRoot);
        }

        /// <summary>
        /// Calls to these two methods are compiled out unless AI_PROFILING is defined.
        /// CallerMemberName fills eventName with the calling member's name.
        /// </summary>
        [Conditional("AI_PROFILING")]
        public static void PushAIEvent([CallerMemberName]string eventName = null)
        {
        }
        [Conditional("AI_PROFILING")]
        public static void PopAIEvent()
        {
        }
    }
}
