namespace glitch.scene
{
    // The scene manager's enums as the native entry points take them (as their int value).

    public enum E_CULLING_TYPE
    {
    }
}
