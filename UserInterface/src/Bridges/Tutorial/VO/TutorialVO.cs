using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Tutorial.VO
{
    /// <summary>
    /// Tutorial data for the UI; outside code can only write its values.
    /// </summary>
    public class TutorialVO : VariableObject
    {
        /** Private vars **/

        private string _id;
        private bool _isSideStep;
        private string _debugName;
        private string _tutorialDefName;
        private string _icon;
        private string _description;

        private string _failureId;
        private string _nextId;

        private List<StepVO> _steps;

        private int _trackingId;

        private bool _unskillable;

        /** Public vars **/

        /** Properties **/
        public string Id
        {
            set { _id = value; }
        }

        public bool IsSideStep
        {
            set { _isSideStep = value; }
        }

        public string DebugName
        {
            set { _debugName = value; }
        }

        public string TutorialDefName
        {
            set { _tutorialDefName = value; }
        }

        public string Icon
        {
            set { _icon = value; }
        }

        public string Description
        {
            set { _description = value; }
        }

        public string FailureId
        {
            set { _failureId = value; }
        }

        public string NextId
        {
            set { _nextId = value; }
        }

        public List<StepVO> Steps
        {
            set { _steps = value; }
        }

        public List<StepVO> steps
        {
            get { return _steps; }
        }

        /// <summary>
        /// The tutorial's id as a number (a scenario id); 0 when the id is not a number.
        /// </summary>
        public int scenarioId
        {
            get
            {
                int id;
                return int.TryParse(_id, out id) ? id : 0;
            }
        }

        /// <summary>
        /// A tutorial that gives no skip command can't be skipped.
        /// </summary>
        public bool unskillable
        {
            get { return _unskillable; }
        }

        /// <summary>
        /// The definition the tutorial runs, which is the tutorial bridge's sub-state while it runs.
        /// </summary>
        public string tutorialState
        {
            get { return _tutorialDefName; }
        }

        public bool interruptable { get; set; }

        /// <summary>
        /// The character the tutorial is played with (compared with CachedStates.NormalPlayerId).
        /// </summary>
        public int characterId { get; set; }

        public TutorialMode TutorialMode { get; set; }

        public int TrackingId
        {
            set { _trackingId = value; }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TutorialVO(TutorialData data = null)
        {
            // Null data logs an error and leaves every field at its default, with no step list.
            if (data != null)
            {
                Id = data.Id;
                IsSideStep = data.isSideStep;
                DebugName = data.DebugName;
                TutorialDefName = data.TutorialDefName;
                Icon = data.Icon;
                Description = data.Description;
                FailureId = data.FailureId;
                NextId = data.NextId;
                TrackingId = data.TrackID;
                _unskillable = string.IsNullOrEmpty(data.SkipCommand);
                Steps = new List<StepVO>();

                // StepIndex is the position in data.TutorialDef.TutorialDataList, starting at 0, so three steps get 0,
                // 1 and 2. TutorialID uses the Id set above.
                var stepIndex = 0;
                foreach (var stepData in data.TutorialDef.TutorialDataList)
                {
                    _steps.Add(new StepVO(stepData)
                    {
                        StepIndex = stepIndex,
                        TutorialID = _id
                    });
                    stepIndex += 1;
                }
            }
            else
            {
                Ixtarex.Log.Error("Variable object can't be created from a null tutorial", "TUTORIAL",
                    "jdoe");
            }
        }
    }
}
