using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

using Ixtarex.Util;


namespace Ixtarex.OnlinePlatform {
    /// <summary>
    /// Provides asynchronous methods to call the data service api::
    /// https://<service_cloud_domain>/data/ <version>/
    /// </summary>
    public static class StorageApi {
        /// <summary>
        /// Specifies the visibility to ascribe to a row.
        /// </summary>
        public enum Visibility {
            /// <summary>
            /// Members take implicit values starting at 0, so inserting one shifts the numbers of
            /// every member after it.
            /// </summary>
            Private,
            Public,
            PublicWrite,
            Restricted,
            PrivateRestricted,
            Hidden,
            Protected
        }

        /// <summary>
        /// Specifies how to modify the value to be set to a column in a table.
        /// </summary>
        public enum Operation {
            /// <summary>
            /// Sets the value to the column.
            /// </summary>
            Set,
            /// <summary>
            /// Add a integer value to the column.
            /// If the column does not exist, it will be automatically set to 0.
            /// If the values are not compatible, then the column will have the latest provided value.
            /// </summary>
            Add,
            /// <summary>
            /// Add a number value to the column.
            /// If the column does not exist, it will be automatically set to 0.
            /// </summary>
            Increment,
            /// <summary>
            /// Append a string value to the column.
            /// If the column does not exist, it will be automatically set to null.
            /// If the values are not compatible, then the column will have the latest provided value.
            /// </summary>
            Append,
            /// <summary>
            /// Sets the value if the column does not exist yet, or if the existing value is null.
            /// </summary>
            Merge,
            /// <summary>
            /// These three operations are also sent by the names listed in OperationName.
            /// </summary>
            BatchSet,
            Delete,
            BatchDelete,
            updateVisibility
        }

        /// <summary>
        /// Maps each Visibility to its wire name. Every enum member needs an entry here, because
        /// the dictionary indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        static readonly Dictionary<Visibility, string> VisibilityName = new Dictionary<Visibility, string>{
            { Visibility.Private, "private" },
            { Visibility.Public, "public" },
            { Visibility.Hidden, "hidden"},
            { Visibility.PublicWrite, "public_write"},
            { Visibility.Restricted, "restricted" },
            { Visibility.PrivateRestricted, "private_restricted"}
        };

        /// <summary>
        /// Maps each Operation to its wire name. A new Operation member needs an entry here too.
        /// Batch names have no separator: BatchSet becomes "batchset" and BatchDelete becomes
        /// "batchdelete".
        /// </summary>
        static readonly Dictionary<Operation, string> OperationName = new Dictionary<Operation, string>{
            { Operation.Add, "add" },
            { Operation.Increment, "increment" },
            { Operation.Set, "set" },
            { Operation.Append, "append" },
            { Operation.Merge, "merge" },
            { Operation.BatchSet, "batchset" },
            { Operation.Delete, "delete" },
            { Operation.BatchDelete, "batchdelete" }
        };
    }
}
