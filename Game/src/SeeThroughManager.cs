/*
 * Defines a tag that marks objects for see-through rendering, and a manager that keeps a private
 * list of those tags. Tags enter and leave the list only through AddSeeThrough and
 * RemoveSeeThrough.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Game
{
    [Ixtarex.Engine.ComponentAttribute( "Graphics/TagSeeThrough", false )]
    public class TagSeeThrough : TagComponent
    {
        public bool inFrontOfPlayer = false;

        [MethodImpl( MethodImplOptions.NoInlining )]
        protected override void OnCreate()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override void OnStart()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override void OnStop()
        {
        }
    }

    [Ixtarex.Engine.ComponentAttribute( "Graphics/SeeThroughManager", false )]
    public class SeeThroughManager : Component
    {
        private List<TagSeeThrough> tags = new List<TagSeeThrough>();
        private MainCharacterManagerComponent mainCharacterManager;

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void AddSeeThrough( TagSeeThrough tag )
        {
            // Duplicates are not checked, so adding the same tag twice stores it twice.
            tags.Add( tag );
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void RemoveSeeThrough( TagSeeThrough tag )
        {
            // Removes only the first matching entry; removing a tag that is not in the list does
            // nothing.
            tags.Remove( tag );
        }
    }
}
