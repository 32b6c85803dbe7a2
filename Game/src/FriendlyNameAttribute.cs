using System;

namespace Game
{
    /// <summary>
    /// The name under which a data class or one of its values is shown to the designers.
    /// </summary>
    public class FriendlyNameAttribute : Attribute
    {
        public string Name { get; private set; }

        public FriendlyNameAttribute(string name)
        {
            Name = name;
        }
    }
}
