/*
 * A camera follow component whose settings sit in private fields: a bone name and whether that
 * bone is static, separate position and rotation smoothing, rotation offsets, snap flags and a
 * look-at target. Tools write these settings by integer token through IFastAccess.SetFastValue,
 * which routes each token to one property setter. The engine reaches the component through its
 * OnStart and OnRender overrides. Scripts can call the four Scriptable methods to turn snapping
 * and look-at on or off at run time.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
namespace Game
{
    /// <summary>
    /// Use ONLY on cameras to follow an object with an inertial movement.
    /// </summary>
    [Scriptable, KeepInHeadlessMode(false), Component("Util/Inertial Follow", false)]
    internal class InertialFollowComponent : Component, IFastAccess
    {
        /// <summary>
        /// Static, so a single token map is shared by every instance of this class rather than held
        /// per component.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// The bone is kept by name as a string, while followBone is the field typed to hold a
        /// GameObject.
        /// </summary>
        private string followBoneName;
        private bool isStaticFollowBone;
        private GameObject followBone;
        /// <summary>
        /// Position and rotation have separate smoothing values, so each can be tuned on its own.
        /// </summary>
        private float positionSmooth;
        private float rotationSmooth;
        private bool useRotationOffset;
        private bool isSnap;
        private bool smooth;
        /// <summary>
        /// This holds the game object to look at.
        /// </summary>
        private GameObject lookAt;
        /// <summary>
        /// These properties declare only a setter and no getter, so outside code and the
        /// fast-access path can assign them but cannot read them back through the property.
        /// </summary>
        public string FollowBoneName { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        public bool StaticFollowBone { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        public float PositionSmoothValue { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        public float RotationSmoothValue { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        public bool UseRotationOffset { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        /// <summary>
        /// RotationOffset and LookAtRotationOffset are two independent quaternion settings, each
        /// written by its own token.
        /// </summary>
        public Quaternion RotationOffset { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        public Quaternion LookAtRotationOffset { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        public bool SnapByDefault { [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set {; } }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnRender(RenderInfo renderInfo)
        {
        }
        [Scriptable, global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartSnap()
        {
        }
        [Scriptable, global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StopSnap()
        {
        }
        /// <summary>
        /// The target arrives as a parameter, and lookAt is the field typed to hold such a
        /// GameObject.
        /// </summary>
        [Scriptable, global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartLookAt(GameObject lookAtTarget)
        {
        }
        [Scriptable, global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StopLookAt()
        {
        }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public InertialFollowComponent()
        {
        }
        /// <summary>
        /// Dispatch is a chain of token comparisons in which the first match picks one setter and
        /// skips the rest. An unknown token or a negative level changes nothing. The test level
        /// &lt;= int.MaxValue holds for every int, so only level &gt;= 0 decides anything.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            {
                // Each branch casts value to the exact property type. A string cast lets null
                // through. For bool, float or Quaternion, a null throws NullReferenceException and
                // a differently typed box throws InvalidCastException; for example, a boxed double
                // 0.5 sent for PositionSmoothValue fails because unboxing needs an exact float.
                if (token == 93490875 && level >= 0 && level <= int.MaxValue) this.FollowBoneName = (((string)(value)));
                else if (token == 290335640 && level >= 0 && level <= int.MaxValue) this.StaticFollowBone = (((bool)(value)));
                else if (token == 284046456 && level >= 0 && level <= int.MaxValue) this.PositionSmoothValue = (((float)(value)));
                else if (token == -128089228 && level >= 0 && level <= int.MaxValue) this.RotationSmoothValue = (((float)(value)));
                else if (token == -852648616 && level >= 0 && level <= int.MaxValue) this.UseRotationOffset = (((bool)(value)));
                else if (token == -394488161 && level >= 0 && level <= int.MaxValue) this.RotationOffset = (((Quaternion)(value)));
                else if (token == -353125602 && level >= 0 && level <= int.MaxValue) this.LookAtRotationOffset = (((Quaternion)(value)));
                else if (token == -1552330583 && level >= 0 && level <= int.MaxValue) this.SnapByDefault = (((bool)(value)));
            }
        }
    }
}
