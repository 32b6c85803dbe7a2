using System;

namespace Game
{
    /// <summary>
    /// Marks a property whose setter the game's data fills from outside (the analytics' settings):
    /// the name it is set by, the category it is listed under, and what it sets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FastSetterAttribute : Attribute
    {
        public string Name { get; private set; }
        public string Category { get; private set; }
        public string Description { get; private set; }

        public FastSetterAttribute(string name, string category, string description)
        {
            Name = name;
            Category = category;
            Description = description;
        }
    }
}
