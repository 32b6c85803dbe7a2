/*
 * A token naming a variable. ExpressionBlock checks its Name against script variables and
 * parameter ports.
 */
namespace Ixtarex.Sequences
{
    public class VariableToken : Token
    {
        private string value;

        public VariableToken(string name)
        {
            this.Name = name;
        }

        public string Name
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
