using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Base of the components whose object's template is pre-pooled: ObjectPrePoolComponent adds
    /// the templates of an object's components of this kind to those it pools.
    /// </summary>
    abstract class PrePoolableComponent : Component
    {
    }
}
