/*
 * Holds a reference to a game object that can be looked up again later. It is made from the live
 * object, from a world and a slash-separated path, or from a world and an id. Resolve prefers the
 * stored object while it is alive in the same world, then tries the path, then the id.
 */
using System;
using System.Linq;

namespace Ixtarex.Engine
{
    public struct UnresolvedGameObject : IUnresolvedReference
    {
        private World World;
        private int id;
        private GameObject GameObject;
        string path;

        /// <summary>
        /// The path separator. A resolvable path starts with the root's name followed by this
        /// character.
        /// </summary>
        static readonly char[] seps = new char[] { '/' };

        internal string Path
        {
            get { return this.path; }
            private set { this.path = value; }
        }

        internal int Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// The world the reference was made in.
        /// </summary>
        internal World ReferenceWorld
        {
            get { return this.World; }
        }

        public UnresolvedGameObject(GameObject go)
            : this()
        {
            this.World = go.World;
            this.id = go.Id;
            this.Path = go.Path;
            this.GameObject = go;
        }

        public UnresolvedGameObject(World world, string path)
            : this()
        {
            this.World = world;
            this.id = 0;
            this.Path = path;
            this.GameObject = null;
        }

        public UnresolvedGameObject(World world, int id)
            : this()
        {
            this.World = world;
            this.id = id;
            this.Path = String.Empty;
            this.GameObject = null;
        }

        /// <summary>
        /// Enough to attempt a lookup: a world plus either a path or a nonzero id. The id-only
        /// constructor passes this check, while Valid rejects it.
        /// </summary>
        public bool CanResolve
        {
            get
            {
                return this.World != null &&
                (!String.IsNullOrEmpty(this.Path) || this.id != 0);
            }
        }

        public bool Valid
        {
            get
            {
                return (this.World != null && !String.IsNullOrEmpty(this.Path));
            }
        }
    
        /// <summary>
        /// The object referred to: the one it was made from while that one is alive in the world,
        /// else the object at the path (from the world's root), else the object of the id; null
        /// when none is found.
        /// </summary>
        public GameObject Resolve()
        {
            if (!this.CanResolve)
                return null;
            if (this.GameObject != null && !this.GameObject.Destroyed && this.GameObject.World == this.World)
                return this.GameObject;

            GameObject root = this.World.Root;
            if (!String.IsNullOrEmpty(this.Path))
            {
                if (this.Path == root.Name)
                    return root;
                // Example: with the root named Scene, the path Scene/Player/Gun looks up
                // Player/Gun under the root. A path that begins with any other name gives null.
                if (this.Path.StartsWith(root.Name + seps[0]))
                    return root.Find(this.Path.Substring(root.Name.Length + 1));
                return null;
            }
            // Copied to a local because a lambda in a struct member cannot capture this. The id
            // lookup runs only for a reference with no path.
            int id = this.id;
            return root.AllChildren.FirstOrDefault(child => child.Id == id);
        }
    }
}
