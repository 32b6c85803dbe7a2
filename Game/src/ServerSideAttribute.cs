/*
 * Method-only attribute with a write-only Once flag, which can be set as a named argument.
 */
using System;

namespace Game
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerSideAttribute : Attribute
    {
        private bool m_once;

        public ServerSideAttribute()
        {

        }

        public bool Once { set { m_once = value; } }
    }
}
