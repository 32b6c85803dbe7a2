namespace Ixtarex.Engine
{
    using System.Collections.Generic;
    using Ixtarex.Aspects;

    /// <summary>
    /// Component with no behaviour of its own; OnCreate is overridden to do nothing.
    /// </summary>
    public class CrmBaseComponent : UserComponentBase, IFastAccess
    {
        #region Overrides

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        /// <summary>
        /// What gives the CRM components the player's standard CRM data: the running game's CRM.
        /// </summary>
        public static ICrmStandardDataProvider GetProvider()
        {
            return CRMComponent.Instance?.Provider;
        }

        /// <summary>
        /// The running game's CRM.
        /// </summary>
        protected static CRMComponent CrmInstance
        {
            get { return CRMComponent.Instance; }
        }

        /// <summary>
        /// The name of the template the CRM gives this component its data under: by default its
        /// type's.
        /// </summary>
        protected internal virtual string CrmTemplateID
        {
            get { return GetType().Name; }
        }

        #endregion
        #region FAST ACCESS
        /// <summary>
        /// Hides the base map with `new`, so this class keeps its own map.
        /// </summary>
        private static new Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            base.SetFastValue(token, level, value);
        }
        #endregion
    }
}
