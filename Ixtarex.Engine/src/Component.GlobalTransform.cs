namespace Ixtarex.Engine
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Ixtarex.Templates;

    public abstract partial class Component
    {
        /// <summary>
        /// Places the component's object in the world by a transform (row vectors, the
        /// translation in the last row): its world position and rotation, and its scale (the
        /// lengths of the matrix's first three rows).
        /// </summary>
        [Browsable(false), TemplateIgnore]
        protected Matrix4 GlobalTransform
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                Vector3 right = new Vector3(value.M11, value.M12, value.M13);
                Vector3 up = new Vector3(value.M21, value.M22, value.M23);
                Vector3 front = new Vector3(value.M31, value.M32, value.M33);
                this.GameObject.WorldPosition = value.Translation;
                this.GameObject.WorldRotation = Quaternion.LookAt(front, up);
                this.GameObject.LocalScale = new Vector3(right.Length, up.Length, front.Length);
            }
        }

        /// <summary>
        /// Where the component's object is in the world (its WorldPosition).
        /// </summary>
        [Browsable(false), TemplateIgnore]
        protected internal Vector3 GlobalPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GameObject.WorldPosition; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.GameObject.WorldPosition = value; }
        }

        /// <summary>
        /// How the component's object is turned in the world (its WorldRotation).
        /// </summary>
        [Browsable(false), TemplateIgnore]
        protected internal Quaternion GlobalRotation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.GameObject.WorldRotation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.GameObject.WorldRotation = value; }
        }

        /// <summary>
        /// Brings the component's object's world transform up to date with its local one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateAbsoluteTransform()
        {
            this.GameObject.UpdateWorldTransform();
        }
    }
}
