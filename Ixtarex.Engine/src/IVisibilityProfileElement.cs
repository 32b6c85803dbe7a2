namespace Ixtarex.Engine
{
    /// <summary>
    /// A drawn element as a visibility floor reads its profile: its render data, its view bounds in
    /// the world and its transform.
    /// </summary>
    public interface IVisibilityProfileElement
    {
        VisibilityRenderData RenderData { get; }

        AxisBox3 WorldViewBox { get; }

        /// <summary>
        /// The centre of the view box.
        /// </summary>
        Vector3 WorldViewCenter { get; }

        /// <summary>
        /// Half the view box's size along each axis.
        /// </summary>
        Vector3 WorldViewRadius { get; }

        Transform Transform { get; }
    }

    /// <summary>
    /// What an element is drawn from, as a visibility profile reads it: the profile range set on
    /// it ((0, 0) when unset) and its mesh asset (null when it has none).
    /// </summary>
    public class VisibilityRenderData
    {
        public Range<int> ProfileRange;
        public MeshAsset MeshAsset;
    }

    /// <summary>
    /// The mesh data a mesh is loaded from, by its data id.
    /// </summary>
    public class MeshAsset
    {
        public string DataID;
    }
}
