using System;

namespace Ixtarex.Aspects
{
    /// <summary>
    /// Marks a class whose fast access (its __FastAccessMap and SetFastValue) the weaver provides.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FastAccessProviderAttribute : Attribute
    {
    }
}
