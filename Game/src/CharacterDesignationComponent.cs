using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Marks a placed character of the level with what it is (a champion, ...).
    /// </summary>
    [Scriptable]
    [Component("Gameplay/Character Designation", false)]
    class CharacterDesignationComponent : Component
    {
        public CharacterDesignation charDesignation { get; set; }

        public Vector3 Position { get { return GameObject.WorldPosition; } }
    }
}
