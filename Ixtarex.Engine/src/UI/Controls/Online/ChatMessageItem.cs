/*
 * A movie clip that shows one chat message through three text fields. SenderName, Date and Message
 * are write-only and just store their values in private fields, and Resize is an empty virtual
 * hook that subclasses may override.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Controls.Online
{
    public class ChatMessageItem : MovieClip, IFastAccess
    {
        #region Components
        protected Textfield tfSender;

        protected Textfield tfDate;

        protected Textfield tfMessage;
        #endregion

        public string SenderName { set { this.senderName = value; } }
        private string senderName;

        public DateTime Date { set { this.date = value; } }
        private DateTime date;

        public string Message { set { this.message = value; } }
        private string message;

        protected virtual void Resize() { }
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// A level 1 call only records its token in the shared map; no token sets a member here.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                case 0:
            break;
                case 1: if (__FastAccessMap == null) { __FastAccessMap = new Dictionary<FastTokenKey, int>(); }; __FastAccessMap[new FastTokenKey(998258487, level)] = token; 
            switch(token)
			{
			}
                    break;
            }
        }
    }
}
