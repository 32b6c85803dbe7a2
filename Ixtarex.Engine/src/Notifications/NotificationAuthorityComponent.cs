/*
 * Holds where a schedule data table lives on disk and loads that file into a typed table, with the
 * two path parts settable by integer token through IFastAccess. Load joins DatabasePath and
 * TableName into one path, reads the whole file as text and hands it to Table.LoadFromData, so
 * both values must be set before it runs. The concrete component fixes the row type to
 * ScheduleDataTableItem and re-implements the same token setter.
 */
using System;
using Ixtarex.Aspects;
using static Ixtarex.Engine.Math;

namespace Ixtarex.Engine.Notifications {
    public class BaseNotificationAuthorityComponent<TConfig> : MessagingBaseComponent, IFastAccess where TConfig : ScheduleDataTableItem {
        public delegate void OnReadyDelegate(BaseNotificationAuthorityComponent<TConfig> sender);

        public event OnReadyDelegate OnReady;

        public string DatabasePath { get; set; } = "Data/Tables";
        public string TableName { get; set; } = "ScheduleDataTable";

        /// <summary>
        /// Being async void, callers cannot await it, and a failed read or parse is not thrown back
        /// to any caller; with the defaults it reads Data/Tables joined with ScheduleDataTable.
        /// </summary>
        private async void Load() {
            var text = await System.IO.File.ReadAllTextAsync(System.IO.Path.Combine(DatabasePath, TableName));
            Table.LoadFromData(text);
        }

        public ScheduleDataTableController<TConfig> Controller { get; private set; } = new ScheduleDataTableController<TConfig>();
        public ScheduleDataTable<TConfig> Table { get; } = new ScheduleDataTable<TConfig>();

        /// <summary>
        /// Only level 0 is handled: token 0 sets DatabasePath, token 1 sets TableName, and any
        /// other token is ignored; a value that is not a string throws on the cast.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) {
            if(level != 0)
                return;
            switch(token) {
                case 0: DatabasePath = (string)value; break;
                case 1: TableName = (string)value; break;
            }
        }
    }

    [ComponentAttribute("Online Platform/Social/Notification", false)]
    public class NotificationAuthorityComponent : BaseNotificationAuthorityComponent<ScheduleDataTableItem>, IFastAccess {
        void IFastAccess.SetFastValue(int token, int level, object value) {
            if(level != 0)
                return;
            switch(token) {
                case 0: DatabasePath = (string)value; break;
                case 1: TableName = (string)value; break;
            }
        }
    }
}
