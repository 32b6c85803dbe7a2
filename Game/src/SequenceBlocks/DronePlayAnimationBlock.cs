/*
 * Registers a "Play Drone Animation" block under Skills. It inherits the skill animation block's
 * file, group and name properties, and adds a connection field that InstanceConnection exposes
 * with a private setter.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Util;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Play Drone Animation", "Skills")]
    public class DronePlayAnimationBlock : SkillPlayAnimationBlock
    {        
        Connection instanceConnection;

        public DronePlayAnimationBlock()
        {   

        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            
        }

        public Connection InstanceConnection
        {
            get
            {
                return instanceConnection;
            }
            private set
            {
                instanceConnection = value;
            }
        }
    }
}
