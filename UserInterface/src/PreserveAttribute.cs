using System;

namespace UserInterface
{
    /// <summary>
    /// Marks a member that the linker must keep although nothing calls it directly (the loader
    /// reaches it by reflection).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
    }
}
