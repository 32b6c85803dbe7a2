namespace Ixtarex.Engine
{
    /// <summary>
    /// The calls the engine makes on a component, one for each of Component.Events.
    /// </summary>
    public enum ComponentEventType
    {
        Create,
        Start,
        PostStart,
        Activate,
        Deactivate,
        Update,
        EditorUpdate,
        ConstantUpdate,
        PhysicsUpdate,
        PostUpdate,
        BeforeRender,
        Render,
        Before3DRender,
        After3DRender,
        Stop,
        Destroy,
    }
}
