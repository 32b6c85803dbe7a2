namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// A SecureRequestInfo whose body and reply are of type T.
    /// </summary>
    public class SecureRequestInfo<T> : SecureRequestInfo
    {
        public static SecureRequestInfo<U> New<U>()
        {
            return new SecureRequestInfo<U>();
        }
    }
}
