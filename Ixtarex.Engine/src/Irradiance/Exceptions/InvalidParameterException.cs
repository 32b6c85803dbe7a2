using System;

namespace Ixtarex.Engine.Irradiance.Exceptions
{
    /// <summary>
    /// An argument outside what an irradiance point holds, such as an order it does not have.
    /// </summary>
    public class InvalidParameterException : Exception
    {
        public InvalidParameterException(string message) : base(message)
        {
        }
    }
}
