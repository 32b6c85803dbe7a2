using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// The layers an object's characters belong to (the stored mask), those they target, and those
    /// they pass through: the stored layers they don't target.
    /// </summary>
    public class LayerMaskComponent : Component
    {
        public int StoredLayerMask { get; set; }

        public int TargetMask { get; private set; }

        public int PassThroughMask { get; private set; }

        public void SetTargetMask(int mask)
        {
            TargetMask = mask;
        }

        public void CreatePassThroughMask()
        {
            PassThroughMask = StoredLayerMask & ~TargetMask;
        }
    }
}
