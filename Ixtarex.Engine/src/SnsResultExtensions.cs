using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// SnsResult made from a request's status (the result itself or its native number).
    /// </summary>
    public static class SnsResultExtensions
    {
        extension(SnsResult)
        {
            public static SnsResult Create(object status)
            {
                return (SnsResult)Convert.ToInt32(status);
            }
        }
    }
}
