namespace Ixtarex.Engine
{
    /// <summary>
    /// What the engine calls on a game object that it does not expose to game code: adding and
    /// removing a component on the object's own list.
    /// </summary>
    public interface IEngineFriendObject
    {
        void AttachComponent(Component component);

        void DetachComponent(Component component);
    }
}
