/*
 * Stateless static helpers: a public method taking a domain and a user, and a private one taking a
 * URL, an argument and an operation name.
 */
namespace Game
{
    public static class UrlFixer
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void RemoveAddress(string domain, string user)
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void URLACL(string url, string arg, string operation)
        {
        }
    }
}
