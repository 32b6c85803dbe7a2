namespace Ixtarex.Engine
{
    public partial class MeshComponent : IVisibilityProfileElement
    {
        /// <summary>
        /// The minimum through maximum mesh pixels wide/high to hide when forced, as a visibility
        /// floor copies it; (0, 0) leaves the floor to the mesh's view bounds.
        /// </summary>
        public Range<int> ProfileRange { get; set; }

        /// <summary>
        /// The mesh's profile range and its mesh asset (none while the mesh has no data id).
        /// </summary>
        public VisibilityRenderData RenderData
        {
            get
            {
                string dataID = DataID;
                return new VisibilityRenderData { ProfileRange = ProfileRange, MeshAsset = string.IsNullOrEmpty(dataID) ? null : new MeshAsset { DataID = dataID } };
            }
        }

        AxisBox3 IVisibilityProfileElement.WorldViewBox
        {
            get { return WorldBoundingBox; }
        }

        Vector3 IVisibilityProfileElement.WorldViewCenter
        {
            get { AxisBox3 box = WorldBoundingBox; return (box.Min + box.Max) * 0.5f; }
        }

        Vector3 IVisibilityProfileElement.WorldViewRadius
        {
            get { AxisBox3 box = WorldBoundingBox; return (box.Max - box.Min) * 0.5f; }
        }

        Transform IVisibilityProfileElement.Transform
        {
            get { return Transformation; }
        }
    }
}
