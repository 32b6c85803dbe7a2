namespace Ixtarex.Engine
{
    /// <summary>
    /// What the engine calls on a component that it does not expose to game code: joining and
    /// leaving the world of its game object, and its object's lock changing.
    /// </summary>
    public interface IEngineFriendComponent
    {
        void Attach();

        void Detach();

        void OnLockedChanged();
    }
}
