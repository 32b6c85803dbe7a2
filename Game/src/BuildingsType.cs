using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// The research buildings of one type, in the table's order; the first is the type's
    /// headquarter, whose level the others' levels require.
    /// </summary>
    public class BuildingsType
    {
        public List<Building> Buildings { get; } = new List<Building>();

        public int HeadquaterCurrentLevel { get; set; }
    }
}
