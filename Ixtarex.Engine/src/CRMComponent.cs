/*
 * Holds the CRM component's two pointcut queues and the argument types its events carry.
 * TriggerPointCut parks triggers in delayedPointcuts while no CRM data is set, and SetCrmData
 * replays them through CheckPointcut. CheckPointcut then either raises PointcutActionTriggered
 * right away or, while ShouldQueueActions is set, stores the matches in pendingActions until
 * TriggerQueuedActions runs them. CrmDataSetArgs pairs the previous and new CRM data.
 * TriggeredAction wraps one matched action, and PointCutResultData reports whether a checked
 * pointcut matched anything.
 */
namespace Ixtarex.Engine
{
	using Ixtarex.OnlinePlatform;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Newtonsoft.Json.Linq;

    public partial class CRMComponent : CrmBaseComponent, IPointCut
    {
        public CancellationTokenSource PopUpCancellationTokenSource;
        public CancellationToken PopUpCancellationToken;

		/// <summary>
		/// The constructor sets this from ++nextInstanceId, so the first component gets 1. It is
		/// the key in instancesIdMap, and OnDestroy or CloseHandle removes it.
		/// </summary>
		private int instanceId = 0;

        /// <summary>
        /// One matched pointcut held back while ShouldQueueActions is set: the actions
        /// CheckPointcut found, with the pointcut they answer.
        /// </summary>
        class PendingActions
        {
            readonly List<TriggeredAction> triggeredActions;
            readonly PointCutData pointCutData;

            public List<TriggeredAction> TriggeredActions
            {
                get { return triggeredActions; }
            }

            public PointCutData PointCutData
            {
                get { return pointCutData; }
            }

            public PendingActions(List<TriggeredAction> triggeredActions, PointCutData pointCutData)
            {
                this.triggeredActions = triggeredActions;
                this.pointCutData = pointCutData;
            }
        }

		List<PointCutAction> pointCutActions;

        /// <summary>
        /// Triggers that arrived while crmConfig was null. TryTriggerPendingPointcuts copies and
        /// clears this list before checking each one, so it empties once data is set.
        /// </summary>
        List<PointCutTrigger> delayedPointcuts = new List<PointCutTrigger>();
        /// <summary>
        /// Filled only by CheckPointcut under ShouldQueueActions. TriggerQueuedActions replays and
        /// empties it, and ClearPendingActions drops it without raising anything.
        /// </summary>
        List<PendingActions> pendingActions = new List<PendingActions>();

#region Class definitions tha need to be outside the generic instance
#region CrmDataSetArgs Class
        /// <summary>
        /// OldData is the crmConfig that SetCrmData replaced, so it is null on the first load.
        /// </summary>
        public class CrmDataSetArgs
        {
            private readonly StandardCrm.Data oldData;
            private readonly StandardCrm.Data newData;

            public StandardCrm.Data OldData
            {
                get { return oldData; }
            }

            public StandardCrm.Data NewData
            {
                get { return newData; }
            }

            /// <summary>
            /// The new CRM data as the server sent it (JSON); null without data.
            /// </summary>
            public JToken CrmData
            {
                // Parsed again on each read, so every get returns a fresh token that handlers may
                // change freely; malformed JSON makes JToken.Parse throw here.
                get { return newData == null || string.IsNullOrEmpty(newData.JsonConfigStr) ? null : JToken.Parse(newData.JsonConfigStr); }
            }

            public CrmDataSetArgs(StandardCrm.Data oldData, StandardCrm.Data newData)
            {
                this.oldData = oldData;
                this.newData = newData;
            }
        }
#endregion

#region TriggeredAction Class
        public class TriggeredAction
        {
            bool handled;
            int conditionIndex;
            PointCutAction action;

            public PointCutActionConditions Condition
            {
                get
                {
                    // CheckPointcut always builds with index 0, so its actions report their first
                    // condition.
                    return (Action != null ? Action.Conditions[conditionIndex] : null);
                }
            }
            public bool Handled
            {
                set { handled = value; }
            }
            public int ConditionIndex
            {
                get { return conditionIndex; }
                private set { conditionIndex = value; }
            }

            public PointCutAction Action
            {
                get { return action; }
                private set { action = value; }
            }

            /// <summary>
            /// Leaves Action null, which makes Condition null and RewardContent "{}".
            /// </summary>
            public TriggeredAction()
            {
            }

            public TriggeredAction(PointCutAction action, int conditionIndex)
            {
                this.conditionIndex = conditionIndex;
                this.Action = action;
            }

            /// <summary>
            /// The action's reward as JSON: an object of item and quantity, from its Item and its
            /// Rewards (empty when it gives none).
            /// </summary>
            public string RewardContent
            {
                get
                {
                    // With Item "gems", Quantity 5 and Items holding coins 100, the result is
                    // {"gems":5,"coins":100}. An item repeated in Items overwrites the earlier
                    // quantity, so the last one wins.
                    var content = new JObject();
                    if (Action != null && Action.Item != null)
                        content[Action.Item] = Action.Quantity;
                    if (Action != null && Action.Items != null)
                        foreach (var reward in Action.Items)
                            if (reward.Item != null)
                                content[reward.Item] = reward.Quantity;
                    return content.ToString(Newtonsoft.Json.Formatting.None);
                }
            }
        }
#endregion

#region PointcutActionTriggeredArgs Class
        public class PointcutActionTriggeredArgs
        {
            List<TriggeredAction> actions;
            PointCutData pointcut;

            public List<TriggeredAction> Actions
            {
                get { return actions; }
                private set { actions = value; }
            }

            public PointCutData Pointcut
            {
                get { return pointcut; }
                private set { pointcut = value; }
            }

            /// <summary>
            /// The location of the pointcut that triggered the actions.
            /// </summary>
            public string location
            {
                // Null when the args were built without a pointcut.
                get { return pointcut?.Location; }
            }

            public PointcutActionTriggeredArgs()
            {
            }

            public PointcutActionTriggeredArgs(List<TriggeredAction> actions, PointCutData pointcut)
            {
                this.actions = actions;
                this.pointcut = pointcut;
            }

            /// <summary>
            /// The action that was triggered: the first of Actions.
            /// </summary>
            public TriggeredAction TriggeredAction
            {
                // Null when Actions is null or empty; otherwise only the first action, so readers
                // of this property miss the others.
                get { return actions != null && actions.Count > 0 ? actions[0] : null; }
            }
        }
#endregion

#region PointCutResultData Class
        /// <summary>
        /// Result is true only when at least one client-allowed action matched and AllowPointcuts
        /// held. It is raised for every checked pointcut, whether its actions were triggered or
        /// queued.
        /// </summary>
        public class PointCutResultData : EventArgs
        {
            private readonly PointCutData data;
            private readonly bool result;

            public PointCutData Data 
            { 
                get { return data; } 
            }

            public bool Result
            { 
                get { return result; } 
            }

            public PointCutResultData(PointCutData data, bool result)
            {
                this.data = data;
                this.result = result;
            }
        }
#endregion
#endregion
	}
}
