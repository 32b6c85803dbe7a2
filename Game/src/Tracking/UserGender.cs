namespace Game.Tracking
{
    /// <summary>
    /// Fixed non-zero values, so a cast from int must use these exact numbers.
    /// </summary>
    public enum UserGender
    {
        MALE = 212301,
        FEMALE = 212302,
        NOT_SHARED = 214607
    }
}
