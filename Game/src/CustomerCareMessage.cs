/*
 * Holds one customer-care message as plain fields behind properties: content, time and emitter can
 * be read and written, while Person is write-only. No property checks or converts its value.
 */
using System;

namespace Game
{
    /// <summary>
    /// Set-only properties; values are stored as given, with no checks.
    /// </summary>
    public class CustomerCareMessage
    {
        private string messagecontent;
        public string MessageContent
        {
            get
            {
                return messagecontent;
            }
            set
            {
                messagecontent = value;
            }
        }

        private int person;
        /// <summary>
        /// Nothing in this class reads person back.
        /// </summary>
        public int Person
        {
            set
            {
                person = value;
            }
        }

        private DateTime time;
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

        /// <summary>
        /// Who wrote the message.
        /// </summary>
        private string emitter;
        public string Emitter
        {
            get
            {
                return emitter;
            }
            set
            {
                emitter = value;
            }
        }



        /// <summary>
        /// Leaves every field at its default: null strings, 0 for person and DateTime.MinValue for
        /// time.
        /// </summary>
        public CustomerCareMessage()
        {

        }
    }
}
