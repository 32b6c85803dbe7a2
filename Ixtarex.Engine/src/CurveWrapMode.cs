namespace Ixtarex.Engine
{
    /// <summary>
    /// What a curve gives outside its keys: Clamp holds the end key's value, Loop repeats the keys.
    /// </summary>
    public enum CurveWrapMode
    {
        Clamp,
        Loop
    }
}
