using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A failure the CRM reports; a CRM request's result carries it as it is.
    /// </summary>
    public class CRMException : Exception
    {
        public CRMException(string message)
            : base(message)
        {
        }
    }
}
