/*
 * Sets up a Service subclass whose requests go to the CRM endpoint taken from the environment. It
 * also holds a dictionary field for Crm entries keyed by Credential.
 */
using System;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    /// ----------------------------------------------------------------
    /// Title: 
    ///   CrmService class
    /// ------------------------------------------------------------------
    public class CrmService : Service
    {
        // Credential based configurations are cached
        // inside CrmService class.
        private Dictionary<Credential, Crm> configurations;

        /// --------------------------------------------------------------
		/// Name:
		///    CrmService ()
		///
		/// Parameters:
		///   none
		/// 
		/// Returns:
		///   Nothing
		/// --------------------------------------------------------------
        public CrmService()
            : base ()
		{
            // If NP_CRM_SERVICE_URL is unset, GetEnvironmentVariable returns null and the
            // concatenation yields just "/api/v1", a relative path.
            this.url = System.Environment.GetEnvironmentVariable("NP_CRM_SERVICE_URL") + "/api/v1";
        }
    }
}
