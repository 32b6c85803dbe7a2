using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Marks a class as a Stats Type. 
    /// </summary>
    public class StatsAttribute : Attribute
    {
    }
}
