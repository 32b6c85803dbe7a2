/*
 * Describes box-shaped navigation volumes, each with a center, size, rotation and area ID, and a
 * component that holds a list of them. Whether area IDs may be changed is a flag that only
 * subclasses can set. OnVolumeAdded is an empty virtual hook for subclasses.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Component(@"AI/Navigation/Negative NavMesh Volume", addToGameObject:false)]
    public class NavMeshVolumeComponent : Component, IFastAccess
    {
        /// <summary>
        /// Starts as an empty list. The public setter can replace it with any list, including null.
        /// </summary>
        List<NavMeshVolume> Volumes_ = new List<NavMeshVolume>();
        [Browsable(false)]
        public List<NavMeshVolume> Volumes { [MethodImpl(MethodImplOptions.NoInlining)] get { return Volumes_; } [MethodImpl(MethodImplOptions.NoInlining)] set { Volumes_ = value; } }

        /// <summary>
        /// False unless a subclass sets it. Browsable(false) hides it from property grids, and
        /// TemplateIgnore marks it for the template system.
        /// </summary>
        bool isCanModifiedAreaID = false;
        [Browsable(false)]
        [TemplateIgnore(true)]
        public bool CanModifyAreaID { [MethodImpl(MethodImplOptions.NoInlining)] get { return isCanModifiedAreaID; } [MethodImpl(MethodImplOptions.NoInlining)] protected set { isCanModifiedAreaID = value; } }

        /// <summary>
        /// The base body is empty, so subclasses are free to override it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnVolumeAdded(NavMeshVolume volume)
        {
        }

        static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        #pragma warning disable 0169
        /// <summary>
        /// The explicit implementation has an empty body, so fast-access writes to this component
        /// change nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        { }
        #pragma warning restore 0169
    }

    /// <summary>
    /// Plain data with no checks: any size, including zero or negative, and any area ID are stored
    /// as given.
    /// </summary>
    public class NavMeshVolume
    {
        int _AreaID;
        Vector3 _Center;
        Vector3 _Size;
        Angle _Rotation;
        public Vector3 Center { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Center; } [MethodImpl(MethodImplOptions.NoInlining)] set { _Center = value; } }
        public Vector3 Size { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Size; } [MethodImpl(MethodImplOptions.NoInlining)] set { _Size = value; } }
        public Angle Rotation { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Rotation; } [MethodImpl(MethodImplOptions.NoInlining)] set { _Rotation = value; } }
        /// <summary>
        /// Defaults to 0 when never set.
        /// </summary>
        public int AreaID { [MethodImpl(MethodImplOptions.NoInlining)] get { return _AreaID; } [MethodImpl(MethodImplOptions.NoInlining)] set { _AreaID = value; } }
    }
}
