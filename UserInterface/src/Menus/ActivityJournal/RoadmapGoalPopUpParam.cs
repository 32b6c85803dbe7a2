/*
 * Declares a parameter object for a roadmap goal pop-up that bundles the selected GoalData, a
 * MilestoneTab, a default RoadmapGoalPopUpState, and set-only milestone and phase indices. It also
 * declares GoalCheckBox, a small sprite whose only public input is a set-only bool Value. The
 * check box implements IFastAccess explicitly with a static token map.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Util;
using Newtonsoft.Json;
using System.Collections.Generic;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using UserInterface.Managers;
using Game;
using System.Security.Cryptography;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal
{
    public class RoadmapGoalPopUpParam
    {
        public GoalData SelectedGoalData;
        public MilestoneTab MilestoneData;
        public RoadmapGoalPopUpState DefaultState;
        /// <summary>
        /// Unlike the nullable indices in RoadmapParam, these are plain ints, so an index that is
        /// never set holds 0, not null.
        /// </summary>
        private int _milestoneIndex;
        private int _phaseIndex;
        public int MilestoneIndex
        {
            set
            {
                
            }
        }
        public int PhaseIndex
        {
            set
            {
                
            }
        }
    }

    class GoalCheckBox: Sprite, IFastAccess
    {
        public bool Value
        {
            set
            {

            }
        }

        public GoalCheckBox()
        {

        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }

        /// <summary>
        /// Static, so it is shared by every GoalCheckBox instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
