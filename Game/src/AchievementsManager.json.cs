/*
 * Carries three values for an achievement event: FedID, AchiName and an AchievementType. Each
 * value is written through a set-only property into a private field, so the class exposes no
 * getters.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Newtonsoft.Json;

namespace Game
{
    public class AchievementsEventArgs
    {
        public string FedID { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                fedId = value;
            } }

        public string AchiName { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                achiName = value;
            } }

        public AchievementType Type { [MethodImpl(MethodImplOptions.NoInlining)]set
            {
                type = value;
            } }

        string fedId;
        string achiName;
        AchievementType type;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AchievementsEventArgs(string fedID, string name, AchievementType type)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AchievementsEventArgs()
        {

        }
    }
}
