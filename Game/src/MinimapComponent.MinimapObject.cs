/*
 * Defines the value the minimap keeps for each entry: a position and a rotation, plus either a
 * character or an icon. Each constructor fills one of the two references and sets the other to
 * null, so code reading an entry can tell which kind it is by which reference is set.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game
{
    [KeepInHeadlessMode(false)]
    public partial class MinimapComponent : Component, IFastAccess
    {
        /// <summary>
        /// A minimap object contains a character or an icon (e.g. a waypoint icon)
        /// </summary>
        public partial struct MinimapObject
        {
            public CharacterComponent Character;

            public IMinimapIcon Icon;

            public Vector2 Position;

            public Angle Rotation;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MinimapObject(CharacterComponent character, Vector2 position, Angle rotation)
            {
                Character = character;
                Position = position;
                Rotation = rotation;

                // A struct constructor must assign every field, so the reference this overload
                // does not use is explicitly set to null.
                Icon = null;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public MinimapObject(IMinimapIcon icon, Vector2 position, Angle rotation)
            {
                Character = null;
                Position = position;
                Rotation = rotation;

                Icon = icon;
            }
        }
    }
}
