/*
 * Carries an id and a Volatile flag that only the class itself can set.
 */
namespace Ixtarex.Sequences
{
    public class SerialHints
    {
        private string id;

        private bool isVolatile;

        public SerialHints(string id)
        {
        }

        public string Id { set { } }
        public bool Volatile { get; private set; }
    }
}
