using System;
using System.Text;

namespace Ixtarex.Engine.LocalAnubis
{
    /// <summary>
    /// Draws random strings, such as the codes rooms are joined by.
    /// </summary>
    public class RandomGenerator
    {
        private readonly Random random = new Random();

        /// <summary>
        /// A string of the given length, each character drawn from the alphabet.
        /// </summary>
        public string RandomString(int length, string alphabet)
        {
            var builder = new StringBuilder(length);
            for (int i = 0; i < length; i++)
            {
                builder.Append(alphabet[random.Next(alphabet.Length)]);
            }
            return builder.ToString();
        }
    }
}
