namespace Ixtarex.Engine.UI.VFX
{
    /// <summary>
    /// Effect instance handed out and taken back through ReleaseInstance on VFXManager and VFXPool.
    /// It shows the game object of its effect file (a template of the data paths), whose animator
    /// plays the effect; an effect file that isn't there is a blank object.
    /// </summary>
    public class VFX : Ixtarex.Engine.UI.Flash.Media.WorldObject, Ixtarex.Aspects.IFastAccess
    {
        private string filename;
        /// <summary>
        /// Static, so one fast-access token map is shared by every VFX instance.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The effect's object, under the given parent of the world.
        /// </summary>
        internal VFX(string filename, Ixtarex.Engine.GameObject parent)
        {
            Filename = filename;
            string file = Ixtarex.Engine.GameApplication.FindDataFile(filename);
            if (file != null)
            {
                using (System.IO.Stream stream = System.IO.File.OpenRead(file))
                {
                    EffectObject = parent.World.Instantiate(Ixtarex.Engine.World.ReadTemplate(stream, filename), parent);
                }
            }
            else
            {
                EffectObject = new Ixtarex.Engine.GameObject(filename);
                EffectObject.Parent = parent;
            }
            GameObject = EffectObject;
            AnimatorComponent = (Ixtarex.Engine.EmbeddedAnimatorComponent)EffectObject.FindComponent(c => c is Ixtarex.Engine.EmbeddedAnimatorComponent);
        }

        public bool Loop
        {
            set
            {
                if (AnimatorComponent != null)
                {
                    AnimatorComponent.Loop = value;
                }
            }
        }
        /// <summary>
        /// Where the effect's animation is.
        /// </summary>
        public float Time
        {
            set
            {
                if (AnimatorComponent != null)
                {
                    AnimatorComponent.Time = value;
                }
            }
        }
        public Ixtarex.Engine.EmbeddedAnimatorComponent AnimatorComponent
        { get; }
        public string Filename
        { get { return filename; } protected set { filename = value; } }

        internal Ixtarex.Engine.GameObject EffectObject
        { get; }

        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
