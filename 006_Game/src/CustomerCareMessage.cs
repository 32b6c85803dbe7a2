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
            set
            {
                messagecontent = value;
            }
        }

        private int person;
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
            set
            {
                time = value;
            }
        }



        public CustomerCareMessage()
        {

        }
    }
}
