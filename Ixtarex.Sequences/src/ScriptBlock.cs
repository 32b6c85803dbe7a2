/*
 * Script block base adding a context-taking Init, empty unless overridden.
 */
namespace Ixtarex.Sequences
{
    public abstract class ScriptBlock : Block
    {
        public virtual void Init(IScriptContext context)
        {
        }
    }
}
