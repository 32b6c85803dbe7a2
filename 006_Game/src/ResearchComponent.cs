using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Newtonsoft.Json;
using Ixtarex.Util;
using File = System.IO.File;

namespace Game
{
    /// <summary>
    /// Holds research buildings and rebuilds them when the user table refreshes.
    /// </summary>
    [IxtarexAspects]
    [Component("Meta/Research")]
    public class ResearchComponent : TableComponent, IFastAccess
    {
        /// <summary>
        /// Starts as an empty dictionary, not null, so lookups before the first refresh find
        /// nothing instead of failing.
        /// </summary>
        private Dictionary<string, Building> _Buildings = new Dictionary<string, Building>();
        public Dictionary<string, Building> Buildings
        {
            get { return _Buildings; }
            set { _Buildings = value; }
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap = null;
        void IFastAccess.SetFastValue( int token, int level, object value ) { }

        /// <summary>
        /// Runs after the user table is refreshed.
        /// </summary>
        protected override void OnTableRefreshed()
        {
        }
    }
}
