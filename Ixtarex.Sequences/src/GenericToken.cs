/*
 * A token that carries only a name, set once in its constructor and read-only from outside.
 */
namespace Ixtarex.Sequences
{
    public class GenericToken : Token
    {
        private string name;

        public GenericToken(string name)
        {
            this.Name = name;
        }

        public string Name { get { return name; } private set { name = value; } }
    }
}
