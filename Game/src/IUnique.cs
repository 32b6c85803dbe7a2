namespace Game
{
    /// <summary>
    /// An object known by an id unique among its kind (an inventory instance's UniqueID).
    /// </summary>
    public interface IUnique
    {
        int UniqueID { get; }
    }
}
